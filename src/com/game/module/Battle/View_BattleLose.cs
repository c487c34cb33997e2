/*
 * Result panel for a lost battle on the battle layer; its close button just closes the view.
 */
using UnityEngine.UI;
using wage;

public class View_BattleLose : ViewBase
{
	public Button Button_close { get; set; }

	protected override void initialize()
	{
		_LayerID = PanelLayer.Battle;
		uiPath = "UIRes/Battle/View_BattleLose";
	}

	protected override void onCreate()
	{
		Button_close.onClick.AddListener(closeView);
	}
}
