/*
 * Plays the reveal sequence after a training. playEffect queues the new hero's stat lines and
 * inherited skills, then advanceTime, given the elapsed time, spawns one prefab per queue item and
 * steps through a small state machine. The states run 0 idle, 1 spawning, 2 waiting before the
 * closing effect, and 3 waiting before TrainEffectPlayEnd. The queues, counters and state are
 * shared by the two methods, so playEffect must run before advanceTime does anything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using wage;
using DG.Tweening;

/// <summary>
/// Pairs an inherited skill id with the 1-based tutor slot it came from, which sets its on-screen
/// position and is sent with TrainHeroPlayAction.
/// </summary>
public class InheritSkill
{
    public int skillid;
    public int index;
}


public class TrainEffectManage : MonoBehaviour, ICycle
{

    /// <summary>
    /// Line effect currently on screen; it is replaced on each playEffect and destroyed when state
    /// 2 ends.
    /// </summary>
    public TrainEffect effect;

    public Image Image_heroback { get; set; }
    public Image Image_heroliang { get; set; }
    public Canvas Canvas_effect { get; set; }

    /// <summary>
    /// Countdowns to the next stat and skill spawn; propertytime is reused as the wait timer in
    /// states 2 and 3.
    /// </summary>
    private int propertytime = 0;
    private int skilltime = 0;
    private int propertygap = 800;
    private int skillgap = 800;

    private int state = 0;



    List<string> propertyList = new List<string>();


    List<InheritSkill> skilllist = new List<InheritSkill>();

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Train modelTrain = FrameCore.instance.Model.getModel<Model_Train>();

    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
    }

    public void playEffect()
    {
        propertyList = new List<string>();
        propertyList.Add("力量+" + model.newTrainHero.BPower);
        propertyList.Add("敏捷+" + model.newTrainHero.BKeen);
        propertyList.Add("意志+" + model.newTrainHero.BWill);

        skilllist = new List<InheritSkill>();


        // Each skill of the new hero is credited to the first tutor, in slot order 0, 1, 2, that
        // also has it, and a skill no tutor has is not queued. Trying slot 1 or 2 reads tutorlist
        // at that index, so the list must hold that many entries whenever an earlier slot has no
        // match.
        for (int i = 0; i < model.newTrainHero.skillList.Count; i++)
        {
            bool found = false;

            for(int j=0;j< modelTrain.tutorlist[0].hero.skillList.Count;j++)
            {
                if(model.newTrainHero.skillList[i]== modelTrain.tutorlist[0].hero.skillList[j])
                {
                    InheritSkill node = new InheritSkill();
                    node.skillid = model.newTrainHero.skillList[i];
                    node.index = 1;
                    skilllist.Add(node);
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                for (int j = 0; j < modelTrain.tutorlist[1].hero.skillList.Count; j++)
                {
                    if (model.newTrainHero.skillList[i] == modelTrain.tutorlist[1].hero.skillList[j])
                    {
                        InheritSkill node = new InheritSkill();
                        node.skillid = model.newTrainHero.skillList[i];
                        node.index = 2;
                        skilllist.Add(node);
                        found = true;
                        break;
                    }
                }
            }

            if (found == false)
            {
                for (int j = 0; j < modelTrain.tutorlist[2].hero.skillList.Count; j++)
                {
                    if (model.newTrainHero.skillList[i] == modelTrain.tutorlist[2].hero.skillList[j])
                    {
                        InheritSkill node = new InheritSkill();
                        node.skillid = model.newTrainHero.skillList[i];
                        node.index = 3;
                        skilllist.Add(node);
                        found = true;
                        break;
                    }
                }
            }


           
        }

        // Stats start after 1000 and skills after 3400; e.g. at 100 per call the first stat spawns
        // on the 11th call, when 1000 drops to -100.
        propertytime = 1000;
        skilltime = 3400;

        // Removing first keeps a replay from leaving two line effects on the canvas.
        removeLineeffect();
        addLineeffect();

        Image_heroliang.gameObject.SetActive(true);

        // Fades the highlight's alpha to 1 over 3 seconds; state 3 sets it back to 0.
        DOTween.ToAlpha(() => Image_heroliang.color, a =>
        {
            Image_heroliang.color = a;
        }, 1f, 3);

        state = 1;
    }




    #region

    private void addLineeffect()
    {
        // If loading fails, effect stays null and nothing is parented or sized.
        effect = Unit.CreateSimplePrefab<TrainEffect>("UIRes/train/traineffect");
        if (effect == null)
        {
            return;
        }
        effect.transform.SetParent(Canvas_effect.transform);
        RectTransform rectransform = effect.gameObject.GetComponent<RectTransform>();
        rectransform.sizeDelta = new Vector2(360, 640);
        rectransform.anchoredPosition = new Vector2(180, 320);
        rectransform.localScale = new Vector3(1, 1, 1);
    }
    private void removeLineeffect()
    {
        if (effect != null)
        {
            Destroy(effect.gameObject);
        }
    }
    #endregion




    #region

    private void addPropertyeffect(string text)
    {
        TrainEffectProperty property = Unit.CreateSimplePrefab<TrainEffectProperty>("UIRes/train/TrainEffect2");
        if (property == null)
        {
            return;
        }
        property.transform.SetParent(Canvas_effect.transform);
        RectTransform rectransform = property.gameObject.GetComponent<RectTransform>();
        rectransform.sizeDelta = new Vector2(1, 1);
        rectransform.anchoredPosition = new Vector2(180, -110);
        rectransform.localScale = new Vector3(1, 1, 1);
        property.format(text);
    }
    #endregion

    #region
    private void addSkilleffect(int skillid,int index)
    {
        TrainEffectSkill skill = Unit.CreateSimplePrefab<TrainEffectSkill>("UIRes/train/TrainEffect1");
        if (skill == null)
        {
            return;
        }
        skill.transform.SetParent(Canvas_effect.transform);
        RectTransform rectransform = skill.gameObject.GetComponent<RectTransform>();
        rectransform.sizeDelta = new Vector2(1, 1);
        rectransform.localScale = new Vector3(1, 1, 1);
        skill.format(skillid);

        Vector2 v;
        v = new Vector2();
        // Slots 1 and 3 sit left and right at equal height, slot 2 centred and lower; any other
        // index leaves the position at (0, 0).
        switch (index)
        {
            case 1:
                v.x = 60;
                v.y = -200;
                break;
            case 2:
                v.x = 180;
                v.y = -265;
                break;
            case 3:
                v.x = 300;
                v.y = -200;
                break;
        }

        rectransform.anchoredPosition = v;
    }
    #endregion

    #region
    private void addEndeffect()
    {
        TrainEffectSkill skill = Unit.CreateSimplePrefab<TrainEffectSkill>("UIRes/train/TrainEffect3");
        if (skill == null)
        {
            return;
        }
        skill.transform.SetParent(Canvas_effect.transform);
        RectTransform rectransform = skill.gameObject.GetComponent<RectTransform>();
        rectransform.sizeDelta = new Vector2(1, 1);
        rectransform.anchoredPosition = new Vector2(180, -120);
        rectransform.localScale = new Vector3(1, 1, 1);
    }
    #endregion



    //播放动画
    public void advanceTime(int time)
    {
        // State 0 does nothing, so calls before playEffect or after the end event are ignored.
        switch (state)
        {
            case 1:
                propertytime -= time;
                skilltime -= time;

                //播放属性特效
                if (propertytime < 0 && propertyList.Count > 0)
                {
                    // At most one stat and one skill spawn per call, and the counter resets to the
                    // gap without carrying the overshoot, so later spawns are at least 800 apart.
                    addPropertyeffect(propertyList[0]);
                    propertyList.RemoveAt(0);
                    propertytime = propertygap;
                }

                if (skilltime < 0 && skilllist.Count > 0)
                {
                    addSkilleffect(skilllist[0].skillid,skilllist[0].index);
                    // The slot index is sent after the skill effect spawns and before the entry is
                    // removed.
                    FrameCore.instance.dispatchEvent("TrainHeroPlayAction", skilllist[0].index);
                    skilllist.RemoveAt(0);
                    skilltime = skillgap;
                }

                // Once both queues are empty the sequence waits 1000 before the closing effect.
                if (propertyList.Count == 0 && skilllist.Count == 0)
                {
                    state = 2;
                    propertytime = 1000;
                }
                break;
            case 2:
                 propertytime -= time;
                if (propertytime < 0)
                {
                    // Swaps the line effect for the closing prefab, then waits 2000 more.
                    addEndeffect();
                    removeLineeffect();
                    state = 3;
                    propertytime = 2000;
                }
                break;
            case 3:
                propertytime -= time;
                if (propertytime < 0)
                {
                    // Resetting alpha to 0 makes the next playEffect fade start from transparent.
                    FrameCore.instance.dispatchEvent("TrainEffectPlayEnd", null);
                    Image_heroliang.color = new Color(1, 1, 1,0);
                    state = 0;
                }
                break;

        }
    }

    /// <summary>
    /// Has no body; all timing for this class runs in advanceTime.
    /// </summary>
    public void timeRun()
    {

    }
}
