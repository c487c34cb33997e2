/*
 * Holds one profession entry: an ID, a name and base BArmor and BMR values, as plain APIBase
 * properties.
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

public class HeroProfessionAPI : APIBase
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
    public int BArmor
    {
        get;
        set;
    }
    public int BMR
    {
        get;
        set;
    }
}
