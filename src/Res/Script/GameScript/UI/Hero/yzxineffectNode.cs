/*
 * Destroys itself when its AnimationEvent component fires, runs action once, and then clears it so
 * it cannot run again.
 */
using UnityEngine;
using System;

public class yzxineffectNode : MonoBehaviour
{
    public Action action;

    void Awake()
    {
        AnimationEvent e = gameObject.GetComponent<AnimationEvent>();
        if (e != null)
        {
            e.action = playEnd;
        }
    }

    void playEnd(int type)
    {
        Destroy(gameObject);
        if (action != null) { action(); }

        action = null;
    }
}
