/*
 * Holds one currency config entry: an ID, a name, a description and a FIELD string, as plain
 * APIBase properties with no logic.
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

public class CurrencyAPI : APIBase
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
    public string Desc
    {
        get;
        set;
    }
    public string FIELD
    {
        get;
        set;
    }
}
