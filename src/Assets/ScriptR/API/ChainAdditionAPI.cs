/*
 * Holds one chain-bonus row: a level, a chain count and the HP, Armor and MR values for it, as
 * plain APIBase properties with no logic.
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

public class ChainAdditionAPI : APIBase
{
    public int LV
    {
        get;
        set;
    }
    public int ChainCount
    {
        get;
        set;
    }
    public int HP
    {
        get;
        set;
    }
    public int Armor
    {
        get;
        set;
    }
    public int MR
    {
        get;
        set;
    }
}
