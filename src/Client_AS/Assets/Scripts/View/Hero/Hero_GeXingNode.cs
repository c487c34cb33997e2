/*
 * Shows up to three names, one for each id in a row, hides the unused text fields and reports a
 * fixed row height of 25.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Hero_GeXingNode:MonoBehaviour
{

	

	public Image Image_Back{get;set;}
	public Text Text_value1{get;set;}
	public Text Text_value2{get;set;}
	public Text Text_value3{get;set;}

	public int setData(List<int> list)
	{
		for (int i = 0; i < 3; i++) {
			// The field is found by property name through reflection, so renaming Text_value1 to
			// Text_value3 breaks this lookup.
			Text text = GetType ().GetProperty ("Text_value"+(i+1).ToString ()).GetValue (this, null)as Text;
			if(list.Count>i)
			{
				// Each id is resolved to a config entry whose Name is displayed.
				GeXingAPI gx = Config.instance.getApiNode("c0288872b021349bfa13a0f87ff9c1d7",list[i])as GeXingAPI;
				text.text = gx.Name;
				text.gameObject.SetActive(true);
			}else
			{
				text.gameObject.SetActive(false);
			}
		}
		return 25;
	}
}
