/*
 * Makes a one-shot effect remove itself: when its AnimationEvent component fires the action, the
 * whole GameObject is destroyed.
 */
using UnityEngine;

public class BattleEffect : MonoBehaviour
{
	private void Awake()
	{
		AnimationEvent animEvt = base.gameObject.GetComponent<AnimationEvent>();
		if (animEvt != null)
		{
			animEvt.action = playEnd;
		}
	}

	private void playEnd(int type)
	{
		Object.Destroy(base.gameObject);
	}
}
