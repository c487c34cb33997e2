/*
 * Shows a material tooltip. setData looks up the material config by id, fills in the name,
 * description and icon, and then positions the tip node.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class Tip_Material : ViewBase
{
	public Tip_Material()
		:base()
	{
	}
	#region 自动生成
	public Canvas TipNode  { get; set; }
	public Image Image_Icon  { get; set; }
	public Text titles  { get; set; }
	public Text Text_desc  { get; set; }
	#endregion

	protected override void initialize ()
	{
		_LayerID = PanelLayer.Tip;//面板基本层级
        uiPath = "Public/Tips/Tip_Material";
	}

	/// <summary>
	/// id may be any object whose ToString gives an integer; anything else makes int.Parse throw.
	/// </summary>
	public void setData(object id)
	{
		var vo = Config.instance.getApiNode("11b1cc6ad60c6f3662aee3ab5f942d1a", int.Parse(id.ToString())) as MaterialAPI;
		titles.text = vo.Name;
		Text_desc.text = vo.Desc;

		Image_Icon.sprite = Assets.getMateriaSprite(int.Parse(id.ToString()));

		Unit.setPosition(TipNode.transform, transform, 10, 10);
	}
}
