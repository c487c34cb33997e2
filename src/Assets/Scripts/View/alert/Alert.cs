/*
 * Static entry points that open each alert panel and fill it. Most methods call core.openView<T>()
 * and then get the same panel back through core.View.getView<T>() to pass it data with setData.
 * The open call must come first so that getView finds the panel. AddFriend and TechResetPoint only
 * open their panel. unLockSkill also records each skill id it receives in View_TechPage2.newTag.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using wage;
using System;

public class Alert
{
    /// <summary>
    /// Reads FrameCore.instance on every access, so each call uses whatever frame core is current
    /// at that moment.
    /// </summary>
    static FrameCore core {
        get {
            return FrameCore.instance;
        }
    }

    public static void showTextAlert(string title = "", string txt = "", Action callBack = null, string okLabel = "确定")
    {
        // Opened before getView so the lookup below finds this panel.
        core.openView<Alert_showTxt>();
        core.View.getView<Alert_showTxt>().setData(title, txt,callBack, okLabel);
    }

    public static void newItem(VO vo, string title = "")
    {
        core.openView<Alert_NewItem>();
        core.View.getView<Alert_NewItem>().setData(vo, title);
    }    

    // 交易
    public static void Exchange(string title, string msg, int iconType, int count, Action callBack = null)
    {
        core.openView<Alert_Exchange>();
        core.View.getView<Alert_Exchange>().setData(title, msg, iconType, count, callBack);
    }
    // 出售
    public static void SellItem(Action<int, int> callBack, string title, int type)
    {
        core.openView<Alert_SellItem>();
        core.View.getView<Alert_SellItem>().setData(callBack, title, type);
    }

    // 从好友那购买
    public static void BuyFriendHero(HeroVO vo,string friendName,int price, int priceType)
    {
        core.openView<Alert_BuyFriendHero>();
        core.View.getView<Alert_BuyFriendHero>().setData(vo, friendName, price, priceType);
    }

    /// <summary>
    /// Opens without data; Alert_AddFriend clears its own input field in onOpen.
    /// </summary>
    public static void AddFriend()
    {
        core.openView<Alert_AddFriend>();
    }

    // 推衍
    public static void TuiYi(Action callBack)
    {
        core.openView<Alert_TuiYi>();
        core.View.getView<Alert_TuiYi>().setData(callBack);
    }

    public static void TuiYiResult(HeroVO hero, JsonData value)
    {
        core.openView<Alert_TuiYiReSult>();
        core.View.getView<Alert_TuiYiReSult>().setData(hero, value);
    }

    // 分解
    public static void EesolveEquip(EquipmentVO equip, Action callBack)
    {
        core.openView<Alert_EesolveEquip>();
        core.View.getView<Alert_EesolveEquip>().setData(equip, callBack);
    }


    // 道术 ==================================
    // 选择道术
    public static void ChangeLeaderSkill(ScienceSkillVO skillvo)
    {
        core.openView<Alert_SelectLeaderSkill>();
        core.View.getView<Alert_SelectLeaderSkill>().setData(skillvo);
    }
    // 道术升级=
    public static void TechLevel(ScienceNodeVO vo, Action callBack)
    {
        core.openView<Alert_TechLevel>();
        core.View.getView<Alert_TechLevel>().setData(vo, callBack);
    }
    // 道术升级==, 不要货币校验。
    public static void TechLevel2(ScienceNodeVO vo, Action callBack)
    {
        core.openView<Alert_TechLevel2>();
        core.View.getView<Alert_TechLevel2>().setData(vo, callBack);
    }
    // 道术 刷新 
    public static void TechResearch(int price1,int price2)
    {
        core.openView<Alert_TechResearch>();
        core.View.getView<Alert_TechResearch>().setData(price1, price2);
    }

    public static void TechResetPoint()
    {
        core.openView<Alert_TechResetPoint>();
    }

    /// <summary>
    /// Expects a JSON array of skill ids. An empty array still opens the panel, with an empty list.
    /// </summary>
    public static void unLockSkill(JsonData value)
    {
        List<int> skills = new List<int>();
        for (int i = 0; i < value.Count; i++)
        {
            // Each element is converted to text and parsed, so values such as 12 or "12" both give
            // 12. Anything that does not parse throws before the panel opens.
            skills.Add(int.Parse(value[i].ToString()));

            // Adds the id just parsed to the shared newTag collection, so each unlocked skill can
            // be tagged in the tech page.
            View_TechPage2.newTag.Add(skills[skills.Count - 1]);
        }

        core.openView<Alert_unLockSkill>();
        core.View.getView<Alert_unLockSkill>().setData(skills);
    }
}
