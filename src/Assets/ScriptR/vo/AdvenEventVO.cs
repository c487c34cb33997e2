/*
 * Holds one event record built from JSON. createVO makes an instance and stores its runtime type
 * in the static type field on the first call, reusing it afterwards. It then passes the instance,
 * the JSON and that type to VO.update.
 */
using System;

using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DragonBones;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class AdvenEventVO : VO
{
    /// <summary>
    /// Shared by all instances and null until the first createVO call.
    /// </summary>
    public static Type type;
    public int Id
    {
        get;
        set;
    }
    public int CId
    {
        get;
        set;
    }
    public int AdvenId
    {
        get;
        set;
    }
    public string Skin
    {
        get;
        set;
    }
    public int FId
    {
        get;
        set;
    }
    public int BattleTime
    {
        get;
        set;
    }
    public int IsNew
    {
        get;
        set;
    }
    public static AdvenEventVO createVO(JsonData value)
    {
        AdvenEventVO t = new AdvenEventVO();
        if (type == null)
        {
            type = t.GetType();
        }
        VO.update(t, value, type);
        return t;
    }
}
