/*
 * Holds one timed-action config entry: an ID, a name, an integer time and two effect strings, kept
 * as plain APIBase properties with no logic.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DragonBones;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using wage;

public class ActionTimeAPI : APIBase
{
    public int ID
    {
        get;
        set;
    }
    public string name
    {
        get;
        set;
    }
    public int time
    {
        get;
        set;
    }
    public string effect
    {
        get;
        set;
    }
    public string endeffect
    {
        get;
        set;
    }
}
