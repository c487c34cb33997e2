/*
 * A line effect: prefabs with an AnimationEvent are type 1 and destroy themselves at the end, then
 * run action, while prefabs without one are type 2.
 */
using UnityEngine;
using wage;
using System;

public class Fromation_HeroLineEffect : MonoBehaviour {
    public Action action;
    public bool isdelete = false;
    public int effecttype = 1;
    void Awake() {
        AnimationEvent animEvt = gameObject.GetComponent<AnimationEvent>();
        if (animEvt != null) {
            this.effecttype = 1;
            animEvt.action = playEnd;
        }
        else {
            effecttype = 2;
        }
    }

    private void playEnd(int type) {
        // After removeEffect, isdelete is set, so a late end event neither destroys again nor runs
        // action.
        if (isdelete) { return; }
        GameObject.Destroy(this.gameObject);
        if (action != null) { action(); }
        action = null;
    }

}
