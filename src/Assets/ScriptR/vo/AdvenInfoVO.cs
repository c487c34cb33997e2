/*
 * Holds one record of recommendation, difficulty, products, players, win count and materials,
 * built from JSON by createVO. Like the other VOs, createVO caches the runtime type once and
 * passes it to VO.update together with the JSON.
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

public class AdvenInfoVO : VO
{
    public static Type type;
    public int AdvenId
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
    public string Products
    {
        get;
        set;
    }
    public string Players
    {
        get;
        set;
    }
    public int WinCount
    {
        get;
        set;
    }
    public JsonData MaterialList
    {
        get;
        set;
    }
    public static AdvenInfoVO createVO(JsonData value)
    {
        AdvenInfoVO t = new AdvenInfoVO();
        if (type == null)
        {
            type = t.GetType();
        }
        // MaterialList is kept as the raw JsonData node and set before VO.update runs; when the
        // key is absent it stays null.
        if (Unit.hasKey(value, "MaterialList")) {
            t.MaterialList = value["MaterialList"];
        }
        VO.update(t, value, type);
        return t;
    }
}
