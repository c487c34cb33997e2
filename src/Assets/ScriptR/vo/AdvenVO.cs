/*
 * Holds one record with IDs, a win count, flags and event timing built from JSON. EventTime is a
 * float while the other numbers are int. createVO caches the class's runtime type in the static
 * field on the first call and passes it with the JSON to VO.update for every new instance.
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

public class AdvenVO : VO
{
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
    public int WinCount
    {
        get;
        set;
    }
    public bool hasxx
    {
        get;
        set;
    }
    public int IsNew
    {
        get;
        set;
    }
    public float EventTime
    {
        get;
        set;
    }
    public int EventAllTime
    {
        get;
        set;
    }
    public int EventCount
    {
        get;
        set;
    }
    public static AdvenVO createVO(JsonData value)
    {
        AdvenVO t = new AdvenVO();
        if (type == null)
        {
            type = t.GetType();
        }
        VO.update(t, value, type);
        return t;
    }
}
