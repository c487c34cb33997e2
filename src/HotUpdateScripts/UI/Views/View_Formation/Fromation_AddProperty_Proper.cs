/*
 * Holds one bonus row; setValue writes its value text and getValue reads the same text back, which
 * Fromation_AddProperty uses to fill its values list.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class Fromation_AddProperty_Property : MonoBehaviour
{
	[AutoFind]
	public Image Image_icon { get; set;}
	[AutoFind]
	public Text Text_title { get; set;}
	[AutoFind]
	public Text Text_value2 { get; set;}
	void Awake ()
	{
		ViewMapping.mapping(this,gameObject);
	}
	public void setValue(string value){
		Text_value2.text = value;
	}
	public string getValue(){
		return Text_value2.text;
	}
}
