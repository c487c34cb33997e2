/*
 * Drives one combatant in the battle view. formatData binds a BattleRole, sets facing and empties
 * the bar, and later calls animate the node, move it with DOTween and post floating texts through
 * FrameCore's message layer. playAction turns an action code into an id through config tables and
 * plays it on the View_BattleRole. Buff icons sit in bufflist in display order: addBuff appends
 * and spawns an effect, removeBuff starts removal of the first match, and removeBuffEnd lays out
 * the row again when a removal animation ends. position must be set beforehand, since lunges and
 * hit recoils return to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using wage;
/// <summary>
/// 战斗中的1个角色
/// </summary>
public class BattleNode : MonoBehaviour
{
    /// <summary>
    /// Full bar width in units, set to 31 in formatData.
    /// </summary>
    private int nodeW;
    private View_BattleRole hero;

    public static Color skillcolor = new Color(1, 1, 1);//技能的颜色
    public static Color addcolor = new Color(0, 1, 0);//增加buff的颜色
    public static Color removecolor = new Color(1, 0, 0);//减少buff的颜色

    public int camp = 1;//1左边2右边
    private List<BattleBuffIcon> bufflist = new List<BattleBuffIcon>();

    public Image Image_BloodBack { get; set; }
    public Image Image_BloodBar { get; set; }
    public Canvas Canvas_Hero { get; set; }
    public Canvas Canvas_BuffIcon { get; set; }
    public Canvas Canvas_BuffEffect { get; set; }
    public Canvas RoleMove { get; set; }

    public BattleRole roledata;
    public Vector2 position;
    public float movetime;

    public int playtype = 2;//1主角2对方

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        hero = Canvas_Hero.gameObject.AddComponent<View_BattleRole>();
    }

    /// <summary>
    /// Only type 1 shows the bar background and bar; any other value hides both.
    /// </summary>
    public void setPlayType(int type)
    {
        playtype = type;
        if (type == 1)
        {
            this.Image_BloodBack.gameObject.SetActive(true);
            this.Image_BloodBar.gameObject.SetActive(true);
        }
        else
        {
            this.Image_BloodBack.gameObject.SetActive(false);
            this.Image_BloodBar.gameObject.SetActive(false);
        }
    }

    public void formatData(BattleRole roledata, int camp = 1)
    {
        this.roledata = roledata;
        this.camp = camp;
        RoleMove.gameObject.SetActive(false);
        // RoleMove faces right for camp 1 and is mirrored otherwise.
        RoleMove.transform.localScale = new Vector3(camp == 1 ? 1 : -1, 1, 1);
        nodeW = 31;
        Image_BloodBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 2);
        hero.setSkin(roledata.icon, 1, 1);
        // Portrait is mirrored when the role's own camp equals the side it is placed on.
        hero.GetComponent<RectTransform>().localScale = new Vector3(roledata.camp == camp ? -1 : 1, 1, 1);
    }
    //改变血条
    public void changeBloodBar(int value, int mtime = 0)
    {
        // Adds value to ActionBar and caps it at MaxActionBar; a negative stays stored but draws
        // empty, e.g. 45 of 100 gives ceil(0.45*31) = 14 units.
        roledata.ActionBar += value;
        if (roledata.ActionBar > roledata.MaxActionBar)
        {
            roledata.ActionBar = roledata.MaxActionBar;
        }
        double blood = roledata.ActionBar;
        if (blood < 0)
        {
            blood = 0;
        }
        int w = (int)Math.Ceiling(((blood / roledata.MaxActionBar) * nodeW));
        // mtime 0 sets the width at once; otherwise it tweens over mtime milliseconds.
        if (mtime == 0)
        {
            Image_BloodBar.GetComponent<RectTransform>().sizeDelta = new Vector2(w, 2);
        }
        else
        {
            DOTween.To(() => { return Image_BloodBar.GetComponent<RectTransform>().sizeDelta; }, delegate (Vector2 v) { Image_BloodBar.GetComponent<RectTransform>().sizeDelta = v; }, new Vector2(w, 2), mtime / 1000f);
        }
    }

    /// <summary>
    /// 播放动作
    /// </summary>
    /// <param name="action">1一般动作，2跑动，3攻击，4被击中，5施法，6 7出生</param>
    public ActionTimeAPI playAction(int action, int skillid = 0)
    {
        ActionTimeAPI timeapi = null;
        // With no explicit id the role's action table supplies one; codes 4 and 5 both read Skill,
        // while 6, 7 or unknown codes leave it 0, so nothing plays.
        if (skillid == 0)
        {
            ActionAPI api = Config.instance.getApiNode("b5eddc5699897389de8c08deb0a10802", roledata.action) as ActionAPI;
            switch (action)
            {
                case 1:
                    //一般动作
                    skillid = System.Convert.ToInt32(api.Normal);
                    break;
                case 2:
                    //跑动
                    skillid = System.Convert.ToInt32(api.Move);
                    break;
                case 3:
                    //攻击
                    skillid = System.Convert.ToInt32(api.Attack);
                    break;
                case 4:
                    //被击中
                    skillid = System.Convert.ToInt32(api.Skill);
                    break;
                case 5:
                    //施法
                    skillid = System.Convert.ToInt32(api.Skill);
                    break;
            }
        }
        if (skillid > 0)
        {
            timeapi = Config.instance.getApiNode("4ae50557409d93f51baba001d7ee434c", skillid) as ActionTimeAPI;
            if (timeapi != null)
            {
                // Attack tweens 20 units toward the other side while the animation plays, and the
                // animation's completion callback tweens back to position.
                if (action == 3)
                {
                    hero.playAction(timeapi.name, delegate ()
                    {
                        MoveRole(position);
                    });
                    MoveRole(new Vector2(camp == 1 ? position.x + 20 : position.x - 20, position.y));
                }
                else if (action == 6 || action == 7)
                {//和谐待机
                    // Codes 6 and 7 start after WaitPlayAction's random delay.
                    StartCoroutine(WaitPlayAction(timeapi.name));
                }
                else
                {
                    hero.playAction(timeapi.name);
                }
            }
        }
        // RoleMove shows only for code 2 and is hidden by any other call.
        RoleMove.gameObject.SetActive(action == 2);
        return timeapi;
    }


    public IEnumerator WaitPlayAction(string name)
    {
        // Random.value lies in [0,1], so the delay is 0 to 0.5 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.value * 0.5f);
        hero.playAction(name);
    }

    private void MoveRole(Vector2 p)
    {
        // 0.1-second tween of the node's own anchored position; resetPoint does the same toward
        // position over 0.15 seconds.
        DOTween.To(() => { return transform.GetComponent<RectTransform>().anchoredPosition; }, delegate (Vector2 v) { transform.GetComponent<RectTransform>().anchoredPosition = v; }, p, 0.1f);
    }

    private void resetPoint()
    {
        DOTween.To(() => { return transform.GetComponent<RectTransform>().anchoredPosition; }, delegate (Vector2 v) { transform.GetComponent<RectTransform>().anchoredPosition = v; }, position, 0.15f);
    }
    //使用技能
    public void playSkill(int skillid)
    {
        SkillAPI api = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", skillid) as SkillAPI;
        if (api == null)
        {
            return;
        }
        FrameCore.instance.Msg.addBattleText(api.Name, getPosition(), camp, BattleNode.skillcolor);
    }

    public void addBuff(int bufftype)
    {
        Debug.Log("addbuff-------------------->" + bufftype);
        // Type 0 posts only a text, with type 3, and adds no icon.
        if (bufftype == 0)
        {//增加眩晕
            FrameCore.instance.Msg.addBattleText("抵抗", getPosition(), 3, BattleNode.addcolor);
        }
        else
        {//增加buff图标，以及特效
             // The prefab path ends in the buff type, e.g. type 2 loads Image_BattleEffect2; the
             // effect destroys itself when its animation ends.
             BattleBuffEffect beffect = Unit.CreateSimplePrefab<BattleBuffEffect>("UIRes/Battle/Image_BattleEffect" + bufftype);
            beffect.transform.SetParent(Canvas_BuffEffect.transform);
            beffect.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            beffect.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            BattleBuffIcon bufficon = Unit.CreateSimplePrefab<BattleBuffIcon>("UIRes/Battle/Image_battleBuff");
            bufficon.transform.SetParent(Canvas_BuffIcon.transform);
            bufficon.format(bufftype);
            // Slot is the count before adding, so the first icon gets slot 0.
            bufficon.formatPosition(bufflist.Count);
            bufficon.playAction(1);
            // Runs when the icon's removal animation ends, after it has already left bufflist.
            bufficon.removeicon = removeBuffEnd;
            bufflist.Add(bufficon);
            //播放受击特效--底部特效
            hero.playEffect(bufftype);
        }
    }

    public void removeBuff(int bufftype)
    {
        Debug.Log("removebuff------->" + bufftype);
        // Only the first icon of this type is removed, it stays on screen until its animation
        // ends, and nothing happens when none match.
        for (int i = 0; i < bufflist.Count; i++)
        {
            if (bufflist[i].bufftype == bufftype)
            {
                bufflist[i].playAction(2);
                bufflist.RemoveAt(i);
                break;
            }
        }
    }

    public void removeBuffEnd()
    {
        for (int i = 0; i < bufflist.Count; i++)
        {
            // Slots are rebuilt from each icon's list index.
            bufflist[i].formatPosition(i);
        }
    }

    public void AttributeChange(int type, int value)
    {
        string Text = string.Empty;
        // Unknown types give an empty label, so only the signed number shows.
        switch (type)
        {
            case 1:
                Text = "力量";
                break;
            case 2:
                Text = "意志";
                break;
            case 3:
                Text = "敏锐";
                break;
            case 4:
                Text = "冰冻抗性";
                break;
            case 5:
                Text = "灼烧抗性";
                break;
            case 6:
                Text = "麻痹抗性";
                break;
            case 7:
                Text = "暴击率";
                break;
        }
        // Positive values gain a '+'; zero or negative print as they are and use the remove color,
        // e.g. type 1 with -5 shows the label then -5.
        if (value > 0)
        {
            Text = Text + "+" + value;
        }
        else
        {
            Text = Text + value;
        }
        FrameCore.instance.Msg.addBattleText(Text, getPosition(), 3, value > 0 ? BattleNode.addcolor : BattleNode.removecolor);
    }
    //被击中后回到原来的位置，击中事件来的时候，
    public void hit()
    {
        //受伤
        hero.playEffect(0);
        // Forces animation id 10 for the hit instead of using the action table.
        playAction(4, 10);
        int offw = UnityEngine.Random.Range(15, 30);
        // Recoils 15 to 29 units away from the other side over 0.15 seconds, then resetPoint
        // returns to position.
        DOTween.To(() => { return transform.GetComponent<RectTransform>().anchoredPosition; }, delegate (Vector2 v) { transform.GetComponent<RectTransform>().anchoredPosition = v; }, new Vector2(camp == 1 ? position.x - offw : position.x + offw, position.y), 0.15f).onComplete = resetPoint;
    }

    public void playSkillList(List<int> skilllist)
    {
        Vector3 position = this.getPosition();
        for (int i = 0; i < skilllist.Count; i++)
        {
            SkillAPI api = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", skilllist[i]) as SkillAPI;
            if (api == null)
            {
                // An unknown skill id stops the whole list, so later skills get no text.
                return;
            }
            // Each text after the first sits 30 units below the previous one.
            position.y -= i == 0 ? 0 : 30;
            FrameCore.instance.Msg.addBattleText(api.Name, position, camp, BattleNode.skillcolor);

        }

    }

    private Vector3 getPosition()
    {
        Vector3 ver = this.transform.localPosition;
        ver.y += 20;
        // x offset by size is -13 for 1, 15 for 2 and 43 for any other, and camp 2 adds 184, e.g.
        // size 2 in camp 2 gives x+204 and y-128.
        ver.x += roledata.size == 1 ? -13 : roledata.size == 2 ? 15 : 43;
        if (camp == 2)
        {
            ver.x += 184;
        }
        ver.x += 5;
        ver.y -= 148;
        return ver;
    }

    public void destroy()
    {
        // Releases the view role before destroying the object.
        roledata = null;
        if (hero != null)
        {
            hero.destroy();
        }
        hero = null;
        Destroy(this.gameObject);
    }
}
