/*
 * Shows floating toast messages and in-battle text popups that rise, fade and are then recycled.
 * addMsg and addBattleText each take an instance from their pool, or create a prefab when none
 * fits, place it under this view and add it to an active list. advanceTime is driven with elapsed
 * milliseconds. It raises and fades each active item, and once the item has climbed far enough it
 * hands the object to UIRoot's cache and returns it to the matching pool.
 */
using wage;
using System.Collections.Generic;
using System;
using UnityEngine;

public class View_Message : ViewBase
{
    /// <summary>
    /// Active message nodes, moved to poolList for reuse by addMsg once they finish.
    /// </summary>
    List<View_MsgNode> msgList = new List<View_MsgNode>();
    List<View_MsgNode> poolList = new List<View_MsgNode>();


    /// <summary>
    /// Battle texts currently animating; skillNamePool holds finished ones, which are reused only
    /// by matching type.
    /// </summary>
    public List<BattleText> skillNameList = new List<BattleText>();
    public List<BattleText> skillNamePool = new List<BattleText>();
    public View_Message()
    {

    }
    protected override void initialize()
    {
        _keepOut = false;
        _LayerID = PanelLayer.Mesg;
        uiPath = "UIRes/Msg/MsgView";
    }

    public void addMsg(string msg)
    {
        View_MsgNode node;
        // The oldest pooled node is reused first; a new prefab is created only when the pool is
        // empty.
        if (poolList.Count > 0)
        {
            node = poolList[0];
            poolList.RemoveAt(0);
        }
        else {
            node = Unit.CreatePrefab<View_MsgNode>("UIRes/Msg/MsgNode");
        }
        node.transform.SetParent(transform);
        // Starts at y -150; advanceTime retires it at -100, which at 30 units per second takes
        // about 1.7 seconds.
        node.transform.localPosition = new Vector3(0, -150, 0);
        node.msg.text = msg;
        msgList.Add(node);

        Color color;
        // A default Color is all zeros, so setting only alpha to 1 gives an opaque black tint
        // before fading starts.
        color = new Color();
        color.a = 1;
        node.GetComponent<Renderer>().material.color = color;

        Debug.Log(msg);
    }

    public void addBattleText(string value, Vector3 ver, int type, Color textcolor)   //1 技能名字  2 被动技能名字  3 文字警示  4. 数字变化
    {
        
        BattleText node = null;

        //不同的有不同的尺寸
        if (skillNamePool.Count > 0)
        {
            // Only a pooled text of the same type is reused, because each type is built from its
            // own prefab and size.
            for (int i = 0; i < skillNamePool.Count; i++)
            {
                if (skillNamePool[i].type == type)
                {
                    node = skillNamePool[i];
                    skillNamePool.RemoveAt(i);
                    break;
                }
            }
        }

        if (node == null)
        {
            // The default prefab and size apply to any type other than 1 to 4; type 3 uses the
            // default prefab with a slightly different size.
            Vector2 size = new Vector2(80, 22);
            string s = "UIRes/Msg/BattleText";
            switch (type)
            {
                case 1:
                    s = "UIRes/Msg/BattleSkillText1";
                    break;
                case 2:
                    s = "UIRes/Msg/BattleSkillText2";
                    break;
                case 3:
                    s = "UIRes/Msg/BattleText";
                    size = new Vector2(82, 20);
                    break;
                case 4:
                    s = "UIRes/Msg/BattleBloodNum";
                    break;
            }
            node = Unit.CreatePrefab<BattleText>(s);
            node.type = type;
            node.GetComponent<RectTransform>().sizeDelta = size;
        }
        node.transform.SetParent(transform);
        node.transform.localPosition = new Vector3(ver.x,  ver.y, ver.z);
        // advanceTime retires this text once it has risen 40 units above its oldVec.y.
        node.setData(value, ver, textcolor);
        skillNameList.Add(node);
    }

    //实际是时间管理
    public override void advanceTime(int time)
    {
        // After RemoveAt(i), stepping i back keeps the item that shifted into slot i from being
        // skipped.
        for (int i = 0; i < msgList.Count; i++)
        {
            if (msgList[i].transform.localPosition.y >= -100)
            {
                UIRoot.instance.addToCache(msgList[i].gameObject);
                poolList.Add(msgList[i]);
                msgList.RemoveAt(i);
                i--;
            }
            else
            {
                Color color = msgList[i].GetComponent<Renderer>().material.color;
                // time is in milliseconds, so alpha falls by 1 per second of elapsed time while
                // the node rises 30 units per second.
                color.a -= (float)(Convert.ToDouble(time) / 1000);
                msgList[i].GetComponent<Renderer>().material.color = color;
                msgList[i].transform.localPosition = new Vector3(msgList[i].transform.localPosition.x, msgList[i].transform.localPosition.y + ((float)(Convert.ToDouble(time) / 1000)) * 30, 0);
            }
        }
        for (int i = 0; i < skillNameList.Count; i++)
        {
            // A text is retired once it is 40 units above oldVec.y, which at 40 units per second
            // takes about one second.
            if (skillNameList[i].transform.localPosition.y >= skillNameList[i].oldVec.y + 40)
            {
                UIRoot.instance.addToCache(skillNameList[i].gameObject);
                skillNamePool.Add(skillNameList[i]);
                skillNameList.RemoveAt(i);
                i--;
            }
            else {
                Color color = skillNameList[i].GetComponent<Renderer>().material.color;
                color.a -= (float)(Convert.ToDouble(time) / 1000);
                skillNameList[i].GetComponent<Renderer>().material.color = color;
                skillNameList[i].transform.localPosition = new Vector3(skillNameList[i].transform.localPosition.x, skillNameList[i].transform.localPosition.y + ((float)(Convert.ToDouble(time) / 1000)) * 40, 0);
            }
        }
    }
}
