using UnityEngine;

public class BattleEffect : MonoBehaviour
{
	private void Awake()
	{
		AnimationEvent component = base.gameObject.GetComponent<AnimationEvent>();
		if (component != null)
		{
			component.action = playEnd;
		}
	}

	private void playEnd(int type)
	{
		Object.Destroy(base.gameObject);
	}
}
