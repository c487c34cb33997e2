/*
 * Shows one battle character as a pooled bone role. setSkin first returns any previous role to the
 * pool, then takes a new one for the bone ID at the head of the icon string and applies the
 * remaining slot skins to it. playAction stores a single completion callback and plays a named
 * animation once. Either the armature's COMPLETE event or a missing animation clears that callback
 * and runs it. destroy unhooks the listener and pools the role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;

/// <summary>
/// 战斗中的龙骨角色
/// </summary>
public class View_BattleRole : MonoBehaviour
{
	private RectTransform RoleSP;

	private BoneRole role;

	private int boneid;

	private Action playEnd;//动作播放完成的回调

	//换装，icon为"龙骨ID|插槽1|插槽2..."，fz朝向，scale缩放
	public void setSkin(string icon, int fz, int scale)
	{
		destroy();
		if (string.IsNullOrEmpty(icon))
		{
			return;
		}
		List<string> skins = icon.Split('|').ToList();
		boneid = int.Parse(skins[0]);
		RoleSP = BoneRes.getRole(boneid, fz);
		role = RoleSP.GetComponent<BoneRole>();
		skins.RemoveAt(0);
		role.setSkin(skins);
		RoleSP.SetParent(base.transform);
		// The X scale carries fz, so fz -1 mirrors the role: for example, fz -1 with scale 2 gives
		// (-400, 400, 1).
		RoleSP.localScale = new Vector3(fz * 200 * scale, 200 * scale, 1f);
		RoleSP.localPosition = Vector3.zero;
		if (role.armature != null)
		{
			role.armature.AddEventListener(EventObject.COMPLETE, actionComplete);
		}
	}

	//播放动作，播完后回到待机并回调
	public void playAction(string name, Action done = null)
	{
		playEnd = done;
		if (role != null && role.armature != null && role.armature.animation.HasAnimation(name))
		{
			role.armature.animation.Play(name, 1);
		}
		else
		{
			callEnd();
		}
	}

	//播放特效：0受击，其它为buff特效（脚下）
	public void playEffect(int type)
	{
		BattleEffect effect = Unit.CreateSimplePrefab<BattleEffect>("Public/effect/BE_role" + type);
		if (effect != null)
		{
			effect.transform.SetParent(base.transform);
			effect.transform.localPosition = new Vector3(0f, (type == 0) ? 30f : 0f, 0f);
			effect.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	private void actionComplete(string type, EventObject evt)
	{
		role.ChangeAction(role.api.Action_Normal);
		callEnd();
	}

	private void callEnd()
	{
		// playEnd is cleared before the call, so a callback that starts another action keeps the
		// new callback it registers.
		Action action = playEnd;
		playEnd = null;
		if (action != null)
		{
			action();
		}
	}

	//角色还回对象池
	public void destroy()
	{
		if (RoleSP != null)
		{
			if (role.armature != null)
			{
				role.armature.RemoveEventListener(EventObject.COMPLETE, actionComplete);
			}
			BoneRes.saveRole(boneid, RoleSP);
		}
		RoleSP = null;
		role = null;
		playEnd = null;
	}
}
