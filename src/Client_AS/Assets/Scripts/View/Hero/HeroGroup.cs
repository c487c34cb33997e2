/*
 * Shows a hero as a DragonBones role taken from a pool by bone ID, dressed from a skin string and
 * a weapon name, with four colour arrows read from the HeroVO. The role object is kept while the
 * bone ID stays the same and returned to the pool when it changes or is cleared. A COMPLETE
 * listener on the armature runs the queued next action after the current one, as set up by
 * playAction. The arrows show only when a hero VO is set and showColor is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DragonBones;

/// <summary>
/// 英雄显示：龙骨角色（皮肤、武器、动作）和四个颜色箭头
/// </summary>
public class HeroGroup : MonoBehaviour
{
	public Image Image_arrows1{get;set;}
	public Image Image_arrows2{get;set;}
	public Image Image_arrows3{get;set;}
	public Image Image_arrows4{get;set;}

	//角色龙骨
	public RectTransform RoleSP;
	/// <summary>
	/// Null after clearRole until the next setRole fetches a role from the pool.
	/// </summary>
	public BoneRole role;

	private HeroVO vo;
	/// <summary>
	/// The bone ID the current role was taken for; clearRole needs it to return the role to the
	/// right pool.
	/// </summary>
	private int boneId;
	//当前动作播完后播放的动作
	private string nextAction;

	void Awake()
	{
		ViewMapping.mapping(this, gameObject);
	}

	/// <summary>
	/// 显示英雄，showColor是否显示颜色箭头，vo为空时清空
	/// </summary>
	public void setData(HeroVO vo, bool showColor)
	{
		if (vo == null)
		{
			// Passes 0 to setSkinID, which clears the role and the arrows when the config has no
			// skin for that ID.
			setSkinID(0);
			return;
		}
		// vo is set before setArrows, which shows arrows only while vo is not null.
		this.vo = vo;
		setRole(vo.Skin, BoneRole.getWeaponName(vo.EquipmentList));
		setArrows(showColor);
	}

	/// <summary>
	/// 按皮肤表ID显示，没有对应皮肤时清空
	/// </summary>
	public void setSkinID(int id, bool showColor = true)
	{
		SkinAPI api = Config.instance.getApiNode("38d278fdf2c2b4d66e3400fd2a28cf8b", id) as SkinAPI;
		if (api != null)
		{
			setSkin(api.Skin, showColor);
			return;
		}
		// With no skin entry, vo is cleared so that setArrows hides the arrows.
		vo = null;
		clearRole();
		setArrows(false);
	}

	/// <summary>
	/// 按皮肤字符串显示："龙骨ID|插槽1|插槽2|..."，没有英雄数据时不显示箭头
	/// </summary>
	public void setSkin(string skin, bool showColor = true)
	{
		// A raw skin string has no hero behind it, so the arrows stay hidden whatever showColor
		// is.
		vo = null;
		setRole(skin, string.Empty);
		setArrows(showColor);
	}

	/// <summary>
	/// 播放动作，播完后播放next（为空时停在该动作）
	/// </summary>
	public void playAction(string action, string next)
	{
		// next is stored before the action starts so the COMPLETE handler can find it; an empty
		// next leaves the role on this action.
		nextAction = next;
		role.ChangeAction(action);
	}

	void setRole(string skin, string weapon)
	{
		// For "5|a|b" the bone ID is 5 and slots "a" and "b" go to setSkin after the ID is
		// removed.
		List<string> skins = skin.Split('|').ToList();
		int id = int.Parse(skins[0]);
		// A role of a different bone ID goes back to the pool first; with the same ID the role is
		// reused and only reskinned.
		if (RoleSP != null && boneId != id)
		{
			clearRole();
		}
		if (RoleSP == null)
		{
			RoleSP = BoneRes.getRole(id, 1);
			role = RoleSP.GetComponent<BoneRole>();
			boneId = id;
			if (role.armature != null)
			{
				// The listener is added once per fetched role and removed in clearRole before the
				// role returns to the pool, so a pooled role carries no handler from this node.
				role.armature.AddEventListener(EventObject.COMPLETE, actionComplete);
			}
		}
		skins.RemoveAt(0);
		role.setSkin(skins, weapon);
		RoleSP.SetParent(transform);
		RoleSP.localPosition = Vector3.zero;
		// The scale is reset each time because a pooled role may come back with another parent's
		// values.
		RoleSP.localScale = new Vector3(200, 200, 1);
	}

	//角色放回对象池
	void clearRole()
	{
		if (RoleSP == null)
		{
			return;
		}
		if (role.armature != null)
		{
			role.armature.RemoveEventListener(EventObject.COMPLETE, actionComplete);
		}
		BoneRes.saveRole(boneId, RoleSP);
		RoleSP = null;
		role = null;
		// A queued action is dropped so it cannot play on the next role.
		nextAction = null;
	}

	void actionComplete(string type, EventObject evt)
	{
		if (!string.IsNullOrEmpty(nextAction))
		{
			string action = nextAction;
			// nextAction is cleared before the change, so the follow-up plays once and the role
			// then stays on it.
			nextAction = null;
			role.ChangeAction(action);
		}
	}

	void setArrows(bool show)
	{
		// Arrows need a hero VO; without one they are hidden even when show is true.
		show = show && vo != null;
		//加在未激活的物体上时Awake还没调用
		if (Image_arrows1 == null) ViewMapping.mapping(this, gameObject);
		Image_arrows1.gameObject.SetActive(show);
		Image_arrows2.gameObject.SetActive(show);
		Image_arrows3.gameObject.SetActive(show);
		Image_arrows4.gameObject.SetActive(show);
		if (show)
		{
			Image_arrows1.sprite = getArrowsSprite(vo.Color1);
			Image_arrows2.sprite = getArrowsSprite(vo.Color2);
			Image_arrows3.sprite = getArrowsSprite(vo.Color3);
			Image_arrows4.sprite = getArrowsSprite(vo.Color4);
		}
	}

	Sprite getArrowsSprite(int key)
	{
		Sprite sprite = null;
		// Colour keys 1 to 4 map to blue, green, red and yellow; any other key gives a null
		// sprite.
		switch (key)
		{
			case 1:
				sprite = Assets.getSprite("assets/resources/uires/hero/blue.png");
				break;
			case 2:
				sprite = Assets.getSprite("assets/resources/uires/hero/green.png");
				break;
			case 3:
				sprite = Assets.getSprite("assets/resources/uires/hero/red.png");
				break;
			case 4:
				sprite = Assets.getSprite("assets/resources/uires/hero/yellow.png");
				break;
		}
		return sprite;
	}
}
