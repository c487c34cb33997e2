/*
 * Opening step that tweens every role from where it stands to its position, playing action 2 while
 * running and action 1 on arrival.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 开场：双方角色从两侧跑进阵位
/// </summary>
public class View_BattleStepRoleMove : View_BattleStep
{
	private const float speed = 400f;//每秒跑动的像素

	public View_BattleStepRoleMove(View_Battle vb)
		: base(vb)
	{
	}

	protected override void onPlay()
	{
		for (int i = 0; i < vb.rolelist.Count; i++)
		{
			BattleNode role = vb.rolelist[i];
			RectTransform rect = role.GetComponent<RectTransform>();
			// Only the x distance sets the time: a role 600 px away runs for 1.5 s, and endtime
			// becomes 1500 ms if no role runs longer.
			role.movetime = Math.Abs(rect.anchoredPosition.x - role.position.x) / speed;
			role.playAction(2);
			DOTween.To(() => rect.anchoredPosition, delegate(Vector2 v)
			{
				rect.anchoredPosition = v;
			}, role.position, role.movetime).onComplete = delegate
			{
				role.playAction(1);
			};
			endtime = Math.Max(endtime, (int)(role.movetime * 1000f));
		}
	}
}
