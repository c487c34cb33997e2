/*
 * Holds one equipment-skin entry: an ID, an integer Type, a skin name and a set of integer stat
 * values. These are the base stats BATK through BATKAdd plus Crit and three resistances. The class
 * is a plain APIBase property bag: it computes nothing, so any stat combining is done by callers.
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
using wage;

public class EquipSkinAPI : APIBase
{
    public int ID
    {
        get;
        set;
    }
    public int Type
    {
        get;
        set;
    }
    public string SkinName
    {
        get;
        set;
    }
    public int BATK
    {
        get;
        set;
    }
    public int BHP
    {
        get;
        set;
    }
    public int BPower
    {
        get;
        set;
    }
    public int BWill
    {
        get;
        set;
    }
    public int BKeen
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
    public int BATKAdd
    {
        get;
        set;
    }
    public int Crit
    {
        get;
        set;
    }
    public int IceResist
    {
        get;
        set;
    }
    public int BurnResist
    {
        get;
        set;
    }
    public int ParalyzeResist
    {
        get;
        set;
    }
}
