/*
 * Holds one action config entry: an integer ID, five action strings (Normal, Move, Attack, Skill,
 * Slay) and an AttackType number. The class is a plain APIBase subclass with no logic of its own,
 * so callers only read and write these properties.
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

public class ActionAPI : APIBase
{
    public int ID
    {
        get;
        set;
    }
    public string Normal
    {
        get;
        set;
    }
    public string Move
    {
        get;
        set;
    }
    public string Attack
    {
        get;
        set;
    }
    public string Skill
    {
        get;
        set;
    }
    public string Slay
    {
        get;
        set;
    }
    private int _AttackType;
    public int AttackType
    {
        get
        {
            return 1;
        }
        set
        {
            _AttackType = value;
        }
    }
}
