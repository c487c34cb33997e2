/*
 * Holds one event entry: an ID and three strings, Name, Recommend and Difficulty, as plain APIBase
 * properties with no logic.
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

public class EventAPI : APIBase
{
    public int ID
    {
        get;
        set;
    }
    public string Name
    {
        get;
        set;
    }
    public string Recommend
    {
        get;
        set;
    }
    public string Difficulty
    {
        get;
        set;
    }
}
