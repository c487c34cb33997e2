/*
 * Ends a one-shot UI effect when its animation fires an event. Awake hands playEnd to an
 * AnimationEvent component's action, and the int code then picks between destroying the object,
 * dispatching a framework event, or both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using wage;

public class TrainEffect : MonoBehaviour
{


    void Awake()
    {
        AnimationEvent animationEvent = this.gameObject.GetComponent<AnimationEvent>();
        if (animationEvent != null)
        {
            animationEvent.action = new Action<int>(playEnd);
        }
    }

    private void playEnd(int type)
    {
        switch (type)
        {
            // Codes other than 0, 1 and 2 do nothing.
            case 0:
                Destroy(this.gameObject);
                break;
            case 1:
                FrameCore.instance.dispatchEvent("TrainEffectPlayComplete", null);
                break;
            case 2:
                FrameCore.instance.dispatchEvent("TrainEffectPlayEnd", null);
                Destroy(this.gameObject);
                break;
        }

    }
}
