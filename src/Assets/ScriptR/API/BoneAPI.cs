/*
 * Describes one bone-animation asset entry. Main and Create read ProjectName, skeName and texName
 * to build download paths under BoneRes and to register the loaded data in the DragonBones factory
 * under ProjectName.
 */
using System.Collections.Generic;
using System.Linq;

using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DragonBones;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using wage;

public class BoneAPI : APIBase
{
    public int ID
    {
        get;
        set;
    }
    public string skeName
    {
        get;
        set;
    }
    public string texName
    {
        get;
        set;
    }
    public string ProjectName
    {
        get;
        set;
    }
    public string ArmatureName
    {
        get;
        set;
    }
    public string Action_Normal
    {
        get;
        set;
    }
    public string Action_Move
    {
        get;
        set;
    }
    public string Action_Attack
    {
        get;
        set;
    }
    public string SlotList
    {
        get;
        set;
    }
    public string ActionList
    {
        get;
        set;
    }
    public List<List<string>> Action
    {
        get;
        set;
    }
    /// <summary>
    /// Null or empty input gives an empty list. Otherwise the text is split on '|', empty segments
    /// are dropped and each remaining segment is split on '&amp;'. For example, "a&amp;b||c" gives
    /// [[a,b],[c]], while empty items inside a segment are kept, so "a&amp;&amp;b" gives [a,"",b].
    /// </summary>
    public static List<List<string>> createActionList(string value)
    {
        List<List<string>> list = new List<List<string>>();
        if (string.IsNullOrEmpty(value)) {
            return list;
        }
        string[] strlist = value.Split('|');
        for (int i = 0; i < strlist.Length; i++)
        {
            if (!string.IsNullOrEmpty(strlist[i]))
            {
                List<string> itemlist = strlist[i].Split('&').ToList();
                list.Add(itemlist);
            }
        }
        return list;
    }
}
