/*
 * Mirrors the left banner for a right-to-left super skill. useSuperSkill skins the hero portrait,
 * offsets it by the caster's size, shows the canvas, resets a 1000-unit timer and starts six
 * RightSkillLine streaks. Each advanceTime call drifts the skill name left and moves the lines.
 * The call after the timer falls below zero hides the canvas and stops them. A RightSkillLine
 * moves its image left at a random speed and, once x reaches -360, restarts it at its own width
 * with a new random height and speed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中角色由右往左使用绝招
/// </summary>
public class Canvas_BattleRightSkill : MonoBehaviour
{
    public Canvas Canvas_skill { get; set; }
    public Canvas Canvas_line { get; set; }
    public Canvas Canvas_hero { get; set; }

    public Text Text_skillname { get; set; }
    public Image Image_line1 { get; set; }
    public Image Image_line2 { get; set; }
    public Image Image_line3 { get; set; }
    public Image Image_line4 { get; set; }
    public Image Image_line5 { get; set; }
    public Image Image_line6 { get; set; }

    private View_BattleRole hero;
    private List<RightSkillLine> linelist = new List<RightSkillLine>();
    int playtime = 1000;//播放时间

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        this.hero = Canvas_hero.gameObject.AddComponent<View_BattleRole>();

        this.linelist.Add(new RightSkillLine(Image_line1.GetComponent<RectTransform>()));
        this.linelist.Add(new RightSkillLine(Image_line2.GetComponent<RectTransform>()));
        this.linelist.Add(new RightSkillLine(Image_line3.GetComponent<RectTransform>()));
        this.linelist.Add(new RightSkillLine(Image_line4.GetComponent<RectTransform>()));
        this.linelist.Add(new RightSkillLine(Image_line5.GetComponent<RectTransform>()));
        this.linelist.Add(new RightSkillLine(Image_line6.GetComponent<RectTransform>()));
    }

    public void useSuperSkill(BattleRole roledata, string skillname, Vector2 position)
    {
        hero.setSkin(roledata.icon, 1, 1);
        // Flipped when the caster's camp is 2, the opposite of the left banner.
        hero.GetComponent<RectTransform>().localScale = new Vector3(roledata.camp == 2 ? -1 : 1, 1, 1);
        int offx = 0;
        int offy = 0;
        int posy = 126;//技能的y坐标
        // Size picks the skill canvas offset and the portrait offset, e.g. size 2 puts the
        // portrait at (x+243, -74) and the canvas at y-175; any other size leaves offx and offy at
        // 0 and posy at 126.
        switch (roledata.size)
        {
            case 1:
                posy = 126;
                offx = 216;
                offy = 71;
                break;
            case 2:
                posy = 175;
                offx = 243;
                offy = 74;
                break;
            case 3:
                posy = 320;
                offx = 216;
                offy = 71;
                break;
        }
        Canvas_hero.GetComponent<RectTransform>().anchoredPosition = new Vector2(position.x + offx, -offy);
        Canvas_skill.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, position.y - posy);
        Text_skillname.GetComponent<RectTransform>().anchoredPosition = new Vector2(position.x - 186, -28);
        Text_skillname.text = skillname;
        this.playtime = 1000;
        this.gameObject.SetActive(true);
        for (int i = 0; i < linelist.Count; i++)
        {
            linelist[i].play();
        }
    }

    public void advanceTime(int time)
    {
        // As in the left banner, the check comes before the subtraction, so hiding lands one call
        // after playtime goes negative.
        if (this.playtime < 0)
        {
            this.gameObject.SetActive(false);
            for (int i = 0; i < linelist.Count; i++)
            {
                linelist[i].stop();
            }
            return;
        }
        this.playtime -= time;
        for (int i = 0; i < linelist.Count; i++)
        {
            linelist[i].advanceTime(time);
        }
        RectTransform rect = Text_skillname.GetComponent<RectTransform>();
        // Name drifts 0.03 units left per time unit.
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + time * -0.03f, rect.anchoredPosition.y);
    }
}

public class RightSkillLine
{
    public RectTransform line;
    public float linew;
    public bool moving = false;
    public float movespeed = 0.15f;
    static float w = 360;
    static float minh = -78;
    static float maxh = -10;

    public RightSkillLine(RectTransform line)
    {
        this.line = line;
        this.linew = line.sizeDelta.x;
        resetSpeed();
    }

    public void play()
    {
        this.moving = true;
    }

    public void stop()
    {
        this.moving = false;
    }

    public void advanceTime(int time)
    {
        if (!moving)
        {
            return;
        }
        this.line.anchoredPosition = new Vector2(line.anchoredPosition.x - time * movespeed, line.anchoredPosition.y);
        // Wraps once the line's anchor reaches 360 units left of origin.
        if (this.line.anchoredPosition.x <= -w)
        {
            resetPosition();
            resetSpeed();
        }
    }

    private void resetSpeed()
    {
        movespeed = UnityEngine.Random.Range(0.4f, 0.7f);
    }

    private void resetPosition()
    {
        // Restarts at x equal to the line's width, e.g. a 120-wide image restarts at x 120, with y
        // drawn from -78 to -10.
        line.anchoredPosition = new Vector2(linew, UnityEngine.Random.Range(minh, maxh));
    }
}
