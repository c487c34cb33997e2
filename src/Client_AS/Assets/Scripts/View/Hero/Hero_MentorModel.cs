/*
 * Shows up to three heroes in three fixed slots and sets a constant size of 262 by 115. On every
 * call all slots are hidden, then one slot is filled and shown per list entry. A list of two
 * leaves slot three hidden, and entries past the third are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero_MentorModel:MonoBehaviour
{
	public Canvas Canvas_hero1{get;set;}
	public Canvas Canvas_hero2{get;set;}
	public Canvas Canvas_hero3{get;set;}
	
	private HeroGroup hero1;
	private HeroGroup hero2;
	private HeroGroup hero3;
	public void setData(List<HeroVO> value)
	{
		// hero1 being null marks that the three HeroGroup components have not yet been added.
		if (hero1 == null) {
			hero1 = Canvas_hero1.gameObject.AddComponent<HeroGroup>();
			hero2 = Canvas_hero2.gameObject.AddComponent<HeroGroup>();
			hero3 = Canvas_hero3.gameObject.AddComponent<HeroGroup>();
		}
		hero1.gameObject.SetActive(false);
		hero2.gameObject.SetActive(false);
		hero3.gameObject.SetActive(false);
		if(value.Count>0)
		{
			hero1.setData (value[0],false);
			hero1.gameObject.SetActive(true);
		}
		if(value.Count>1)
		{
			hero2.setData (value[1],false);
			hero2.gameObject.SetActive(true);
		}
		if(value.Count>2)
		{
			hero3.setData (value[2],false);
			hero3.gameObject.SetActive(true);
		}
		
		transform.GetComponent<RectTransform>().sizeDelta = new Vector2(262,115);
	}
}
