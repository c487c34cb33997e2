/*
 * Shows the chain bonus for a line count: a 17-segment bar, an arrow snapped to a threshold, a
 * level label and three bonus values taken from config. Awake maps the view fields and attaches
 * the bar and the three property components, so setLineCount relies on Awake having run. The tip
 * button opens Alert_AddPropertyTip with the level parsed back out of the label.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class Fromation_AddProperty : MonoBehaviour
{
	private Fromation_AddProperty_Bar bar;
	private Fromation_AddProperty_Property property1;
	private Fromation_AddProperty_Property property2;
	private Fromation_AddProperty_Property property3;
	private List<string> values;
	[AutoFind]
	public Image Image_arrows { get; set;}
	[AutoFind]
	public Canvas Canvas_bar { get; set;}
	[AutoFind]
	public Button Button_tip { get; set;}
	[AutoFind]
	public Text Text_lv { get; set;}
	[AutoFind]
	public Canvas Canvas_addproperty1 { get; set;}
	[AutoFind]
	public Canvas Canvas_addproperty2 { get; set;}
	[AutoFind]
	public Canvas Canvas_addproperty3 { get; set;}
	void Awake (){
		ViewMapping.mapping(this,gameObject);
		Button_tip.onClick.AddListener(ShowProperty);
		bar = Canvas_bar.gameObject.AddComponent<Fromation_AddProperty_Bar>();
		property1 = Canvas_addproperty1.gameObject.AddComponent<Fromation_AddProperty_Property>();
		property2 = Canvas_addproperty2.gameObject.AddComponent<Fromation_AddProperty_Property>(); 
		property3 = Canvas_addproperty3.gameObject.AddComponent<Fromation_AddProperty_Property>();
	}
    private void ShowProperty()
    {
		FrameCore.instance.openView<Alert_AddPropertyTip>();
		// setLineCount writes Text_lv as "Lv" plus a number, so Substring(2) leaves just the
		// number; "Lv3" gives 3.
		FrameCore.instance.View.getView<Alert_AddPropertyTip>().setIndexLv(int.Parse(Text_lv.text.Substring(2)));
    }

	public void setLineCount(int value,bool tween = false){
		bar.setCount(value,tween);
		// Snaps value down to the nearest of 0, 1, 2, 4, 7, 9, 12, 14 or 17; for example, 10 gives
		// 9, which puts the arrow at local x 27 + 9*16 = 171.
		int arrowX = 0;
		if (value >= 1){
			arrowX = 1;
		}
		if(value >= 2){
			arrowX = 2;
		}
		if(value >= 4){
			arrowX = 4;
		}
		if(value >= 7){
			arrowX = 7;
		}
		if(value >= 9){
			arrowX = 9;
		}
		if(value >= 12){
			arrowX = 12;
		}
		if(value >= 14){
			arrowX = 14;
		}
		if(value >= 17){
			arrowX = 17;
		}
		Image_arrows.transform.position = transform.TransformPoint(new Vector3(27 + arrowX * 16,-36,0));
		List<APIBase> apilist = Config.instance.getApiList("2a0c868c92faa4e7dd0b373fd3a8c0c1");
		ChainAdditionAPI api = null;
		// Walks from the end and takes the first entry whose ChainCount is at most value; if none
		// matches, api stays null and every bonus shows +0.
		for(int i = apilist.Count - 1; i >= 0 ; i--){
			if(value >= (apilist[i] as ChainAdditionAPI).ChainCount){
				api = apilist[i] as ChainAdditionAPI;
				break;
			}
		}
		if (api == null){
			Text_lv.text = "Lv0";
			property1.setValue("+0");
			property2.setValue("+0");
			property3.setValue("+0");
		}else{
			Text_lv.text = "Lv" + api.LV;
			property1.setValue("+" + api.HP+"%");
			property2.setValue("+" + api.Armor);
			property3.setValue("+" + api.MR);
		}
		// Read back from the property texts so getValues matches what is shown; it stays null
		// until setLineCount has run.
		values = new List<string>{
			property1.getValue(),
			property2.getValue(),
			property3.getValue()
		};
	}

	public List<string> getValues(){
		return values;
	}
}
