/*
 * Holds one enchantment-name entry: an ID, two name strings and an icon string, kept as plain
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

public class EnchantmentNameAPI : APIBase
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
    public string Name2
    {
        get;
        set;
    }
    public string Icon
    {
        get;
        set;
    }
}
