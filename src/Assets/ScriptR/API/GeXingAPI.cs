/*
 * Holds one GeXing entry: an ID, a name and an Effect string, with no logic.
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

public class GeXingAPI : APIBase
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
    public string Effect
    {
        get;
        set;
    }
}
