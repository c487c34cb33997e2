/*
 * Holds one equipment config entry: an ID, level, type and name, then the same base stat fields
 * BATK through BATKAdd used by EquipSkinAPI. It also has the FmLVMin/FmLVMax range, FmCount and
 * Iron values. Everything is a plain APIBase property with no checks, so nothing here enforces
 * FmLVMin ≤ FmLVMax.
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

public class EquipmentAPI : APIBase
{
    public int ID
    {
        get;
        set;
    }
    public int LV
    {
        get;
        set;
    }
    public int Type
    {
        get;
        set;
    }
    public string Name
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
    public int FmLVMax
    {
        get;
        set;
    }
    public int FmLVMin
    {
        get;
        set;
    }
    public int FmCount
    {
        get;
        set;
    }
    public int Iron
    {
        get;
        set;
    }
}
