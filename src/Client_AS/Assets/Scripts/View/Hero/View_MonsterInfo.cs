/*
 * A popup describing one monster. onOpen reads the static vo, looks up its config entry, fills the
 * name and both attribute panels, and places a skinned BoneRole figure in Canvas_herogroup. vo
 * must be assigned before the view opens. The role object is kept between openings and exchanged
 * through BoneRes only when the base skin id changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class View_MonsterInfo:ViewBase
{
	public Image Image_back{get;set;}
	public RectTransform RoleSP;
	public Text Text_name{get;set;}
	public Canvas Canvas_herogroup{get;set;}
	public Canvas HeroAttribute{get;set;}
	public Canvas HeroAttribute2{get;set;}
	public Button Button_close{get;set;}

	private BoneRole role;
	private HeroAttribute Attribute;
	private HeroAttribute2 Attribute2;
	public static MonsterVO vo;
	private MonsterAPI api;
	private int oldSkin = 0;
	public View_MonsterInfo()
	{
	}

	protected override void initialize()
	{
		_LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/formation/View_MonsterInfo";
	}
	protected override void onCreate()
	{
		Attribute = HeroAttribute.gameObject.AddComponent<HeroAttribute>();
		Attribute2 = HeroAttribute2.gameObject.AddComponent<HeroAttribute2>();

		Button_close.onClick.AddListener(closeView);
	
	}
	protected override void onOpen()
	{
		api = Config.instance.getApiNode("654ef68db181f24cc103a3b6ce0c6364", vo.CId)as MonsterAPI;
		Text_name.text = api.Name;
		Attribute.setMonsterData(api);
		// Skill ids are stored separated by '|'. Swapping in commas and adding brackets turns 3|7
		// into [3,7], and a null field becomes [].
		Attribute2.setMonsterData(api.Skill == null ? "[]" : '[' + api.Skill.Replace('|', ',') + ']');
		SkinAPI skin = Config.instance.getApiNode("38d278fdf2c2b4d66e3400fd2a28cf8b", api.Skin)as SkinAPI;
		// The first part of the skin string is the role id and the rest are skin parts. For
		// example, 12|a|b gives role 12 and parts a and b.
		List<string> listSkin = skin.Skin.Split('|').ToList ();
		// The first open fetches a role. Later opens return the old role to BoneRes and fetch a
		// new one only when the id differs; otherwise the current RoleSP is reused.
		if(RoleSP == null)
		{
			RoleSP = BoneRes.getRole(int.Parse(listSkin [0]), 1);		
		}
		else if(oldSkin != int.Parse(listSkin [0]))
		{				
			BoneRes.saveRole(oldSkin, RoleSP);//保存上一个
			RoleSP = BoneRes.getRole(int.Parse(listSkin [0]), 1);		
		}
		// Remembered so the next open can compare ids and return the correct role to BoneRes.
		oldSkin = int.Parse(listSkin [0]);
		
		role = RoleSP.GetComponent<BoneRole>();
		role.setSkin(listSkin.Skip(1).ToList(), string.Empty);
		// Parent, position and scale are reapplied on every open, because the role may have just
		// been fetched.
		RoleSP.SetParent(Canvas_herogroup.transform);
		RoleSP.localPosition = new Vector3(40,-65,0);
		RoleSP.localScale = new Vector3(200,200,1);
	}

}
