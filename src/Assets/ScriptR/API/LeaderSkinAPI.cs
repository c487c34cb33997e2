/*
 * Holds a leader skin entry keyed by ID. Create offers every entry as a body option and entries
 * with a non-empty Leg as foot options, joining Body and Leg into the hero skin string.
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

public class LeaderSkinAPI : APIBase
{
    public int ID
    {
        get;
        set;
    }
    public string Body
    {
        get;
        set;
    }
    public string Leg
    {
        get;
        set;
    }
}
