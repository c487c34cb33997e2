/*
 * Destroys its own game object when the AnimationEvent component on it reports the end of its
 * animation.
 */
using UnityEngine;
/// <summary>
/// 战斗中的buff图标特效
/// </summary>
public class BattleBuffEffect : MonoBehaviour
{

    void Awake()
    {
        AnimationEvent evt = this.gameObject.GetComponent<AnimationEvent>();
        if (evt != null)
        {
            evt.action = playEnd;
        }
    }

    private void playEnd(int type)
    {
        Destroy(this.gameObject);
    }
}
