/*
 * Runs the training screen. Three tutor slots (CanvasTrainHero2) are filled from
 * Model_Train.tutorlist along with a gold and diamond fee summary. Two buy buttons send command
 * 4002 with type 2 (gold) or type 1 (diamond). The buttons and the 4004 price request appear only
 * when all three tutors are present. A ServerData_4002 reply plays the training effect.
 * TrainEffectPlayComplete shows the resulting hero, and TrainEffectPlayEnd announces it and resets
 * the screen through onOpen. TrainHeroListUpdata redraws the slots and buttons, and
 * TrainHeroPlayAction plays the train animation on one slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using wage;
using System;
using System.Collections.Concurrent;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Timers;
/// <summary>
/// 训练界面
/// </summary>
public class View_Main_Train : MonoBehaviour
{
    public Image Image_back { get; set; }
    public Image Image_line { get; set; }
    public Image Image_heroback { get; set; }
    public Image Image_heroliang { get; set; }

    public Canvas Canvas_effect { get; set; }
    public Canvas Canvas_getHero { get; set; }
    public Canvas Canvas_TrainHero1 { get; set; }
    public Canvas Canvas_TrainHero2 { get; set; }
    public Canvas Canvas_TrainHero3 { get; set; }

    public Text Text_t1 { get; set; }
    public Text Text_t2 { get; set; }
    public Text Text_t3 { get; set; }

    public Button Button_buy1 { get; set; }
    public Button Button_buy2 { get; set; }
    public Text Text_btnptext1 { get; set; }
    public Text Text_btnptext2 { get; set; }
    public Text Text_btntitle1 { get; set; }
    public Text Text_btntitle2 { get; set; }
    public Text Text_dsfy1 { get; set; }
    public Text Text_dsfy2 { get; set; }

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Train modelTrain = FrameCore.instance.Model.getModel<Model_Train>();

    private CanvasTrainHero2 hero1;
    private CanvasTrainHero2 hero2;
    private CanvasTrainHero2 hero3;
    private HeroGroup hero;
    /// <summary>
    /// Plays the effect when a 4002 reply arrives and receives the time passed to advanceTime.
    /// </summary>
    private TrainEffectManage effectmanage;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        effectmanage = gameObject.AddComponent<TrainEffectManage>();
        hero1 = Canvas_TrainHero1.gameObject.AddComponent<CanvasTrainHero2>();
        hero2 = Canvas_TrainHero2.gameObject.AddComponent<CanvasTrainHero2>();
        hero3 = Canvas_TrainHero3.gameObject.AddComponent<CanvasTrainHero2>();
        hero = Canvas_getHero.gameObject.AddComponent<HeroGroup>();
        
        // type must be 1 before formatType runs, because formatType acts only in type 1: it hides
        // the price widgets, makes the back image opaque and shows Text_dj.
        hero1.type = 1;
        hero2.type = 1;
        hero3.type = 1;
        

        hero1.formatType();
        hero2.formatType();
        hero3.formatType();

        Button_buy1.onClick.AddListener(goldbuy);
        Button_buy2.onClick.AddListener(diambuy);

        // Buy controls start hidden; setButton shows them only when there are three tutors.
        Button_buy1.gameObject.SetActive(false);
        Button_buy2.gameObject.SetActive(false);

        Text_t2.gameObject.SetActive(false);
        Text_t3.gameObject.SetActive(false);

        FrameCore.instance.addEvent("ServerData_4002", callback4002);
        FrameCore.instance.addEvent("ServerData_4004", callback4004);
        FrameCore.instance.addEvent("TrainHeroListUpdata", TrainHeroListUpdata);
        FrameCore.instance.addEvent("TrainEffectPlayComplete", TrainEffectPlayComplete);
        FrameCore.instance.addEvent("TrainEffectPlayEnd", TrainEffectPlayEnd);
        FrameCore.instance.addEvent("TrainHeroPlayAction", TrainHeroPlayAction);
    }

    public void onOpen()
    {
        // Empties the hero and tutor lists, so every slot clears and setButton hides the buy
        // controls; no request is sent here.
        model.heroList.Clear();
        model.trainherolist.Clear();
        modelTrain.tutorlist.Clear();

        Canvas_getHero.gameObject.SetActive(false);
        setButton();
        formatTutor();
    }

    public void onClose()
    {
       
    }
    

    /// <summary>
    /// Slots take tutorlist entries 0 to 2 in order, and a missing entry passes null so the slot
    /// shows its empty look. Fees are summed by tutor Type: Type 1 adds to the diamond fee, Type 2
    /// to the gold fee, and any other Type to neither. For example, prices 10 (Type 1), 20 (Type 2)
    /// and 5 (Type 2) show gold 25 and diamond 10.
    /// </summary>
    private void formatTutor()
    {
        hero1.setData(modelTrain.tutorlist.Count>0?modelTrain.tutorlist[0]:null);
        hero2.setData(modelTrain.tutorlist.Count > 1 ? modelTrain.tutorlist[1] : null);
        hero3.setData(modelTrain.tutorlist.Count > 2 ? modelTrain.tutorlist[2] : null);

        int diamFee = 0;
        int goldFee = 0;
        for (int i = 0; i < modelTrain.tutorlist.Count; i++)
        {
            if (modelTrain.tutorlist[i].Type == 1) {
                diamFee += modelTrain.tutorlist[i].Price;
            } else if (modelTrain.tutorlist[i].Type == 2){
                goldFee += modelTrain.tutorlist[i].Price;
            }
        }
        // The texts numbered 1 take gold and those numbered 2 take diamond, matching Button_buy1
        // (goldbuy) and Button_buy2 (diambuy).
        Text_dsfy1.text = goldFee.ToString();
        Text_dsfy2.text = diamFee.ToString();
    }


    private void setButton()
    {
        // Exactly three tutors are required because getparameter reads indexes 0 to 2 unchecked.
        // The buy buttons, which also call it, are shown only in this branch.
        if (modelTrain.tutorlist.Count == 3)
        {
            Text_t2.gameObject.SetActive(true);
            Text_t3.gameObject.SetActive(true);
            Button_buy1.gameObject.SetActive(true);
            Button_buy2.gameObject.SetActive(true);

            Image_line.gameObject.SetActive(true);
            Image_heroback.gameObject.SetActive(true);

            FrameCore.instance.call("4004", getparameter());
        }
        else
        {
            Text_t2.gameObject.SetActive(false);
            Text_t3.gameObject.SetActive(false);
            Button_buy1.gameObject.SetActive(false);
            Button_buy2.gameObject.SetActive(false);

            Image_line.gameObject.SetActive(false);
            Image_heroback.gameObject.SetActive(false);
        }
    }


    private void callback4002(FrameEvent evt = null)
    {
        effectmanage.playEffect();
    }

    /// <summary>
    /// Fills the gold and diamond price texts from the model after the 4004 reply.
    /// </summary>
    private void callback4004(FrameEvent evt = null)
    {
        Text_btnptext1.text = model.TrainGold.ToString();
        Text_btnptext2.text = model.TrainDiam.ToString();
    }

    private void TrainHeroListUpdata(FrameEvent evt = null)
    {
        setButton();
        formatTutor();
    }

    /// <summary>
    /// Shows model.newTrainHero in the result canvas and hides the backdrop, highlight and line
    /// behind the slots.
    /// </summary>
    private void TrainEffectPlayComplete(FrameEvent evt = null)
    {
        hero.setData(model.newTrainHero, false);
        Canvas_getHero.gameObject.SetActive(true);
        Image_heroback.gameObject.SetActive(false);
        Image_heroliang.gameObject.SetActive(false);
        Image_line.gameObject.SetActive(false);
    }

    private void TrainEffectPlayEnd(FrameEvent evt = null)
    {
        // Announces the first entry of model.heroList before onOpen clears the lists and resets
        // the slots.
        Alert.newItem(model.heroList[0], "获得新英雄!");
        onOpen();
    }

    private void TrainHeroPlayAction(FrameEvent evt)
    {
        // evt.data carries the slot number 1 to 3; any other value does nothing.
        int index = Convert.ToInt32(evt.data);
        switch (index)
        {
            case 1:
                hero1.hero.role.ChangeAction("train");
                break;
            case 2:
                hero2.hero.role.ChangeAction("train");
                break;
            case 3:
                hero3.hero.role.ChangeAction("train");
                break;
        }
    }

    /// <summary>
    /// The type codes 2 (gold) and 1 (diamond) match the TrainHeroVO.Type codes used for the price
    /// icons.
    /// </summary>
    private void goldbuy()
    {
        Dictionary<string, string> parameter = getparameter();
        parameter["type"] = "2";
        FrameCore.instance.call("4002", parameter);
    }


    private void diambuy()
    {
        Dictionary<string, string> parameter = getparameter();
        parameter["type"] = "1";
        FrameCore.instance.call("4002", parameter);
    }

    /// <summary>
    /// Each id is the hero Id when the tutor Id is 0; otherwise it is the tutor Id with a leading
    /// minus. For example, a tutor Id of 7 sends "-7", and a tutor Id of 0 with hero Id 15 sends
    /// "15". The method requires three entries in tutorlist.
    /// </summary>
    private Dictionary<string, string> getparameter()
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>() {
        { "id1", modelTrain.tutorlist[0].Id == 0 ? modelTrain.tutorlist[0].hero.Id.ToString() : "-" + modelTrain.tutorlist[0].Id.ToString() },
        { "id2", modelTrain.tutorlist[1].Id == 0 ? modelTrain.tutorlist[1].hero.Id.ToString() : "-" + modelTrain.tutorlist[1].Id.ToString() },
        { "id3", modelTrain.tutorlist[2].Id == 0 ? modelTrain.tutorlist[2].hero.Id.ToString() : "-" + modelTrain.tutorlist[2].Id.ToString() }
        };
        return parameter;
    }

    /// <summary>
    /// Public entry that forwards the time value to the effect manager.
    /// </summary>
    public void advanceTime(int time)
    {
        effectmanage.advanceTime(time);
    }
}



/// <summary>
/// One tutor slot: it shows a hero and, in type 1, the tutor's price, and opens View_TrainHero when
/// clicked.
/// </summary>
public class CanvasTrainHero2 : MonoBehaviour, IPointerClickHandler
{

    public Image Image_THBack2 { get; set; }
    public Canvas Canvas_hero { get; set; }
    public Image Image_priceback { get; set; }
    public Image Image_priceicon { get; set; }
    public Text Text_pricetext { get; set; }
    public Text Text_dj { get; set; }

    public HeroGroup hero;
    /// <summary>
    /// Only type 1 enables click handling, the price display and the empty-slot styling; other
    /// values skip them.
    /// </summary>
    public int type;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(type == 1)
        {
            FrameCore.instance.openView<View_TrainHero>();
        }
    }

    /// <summary>
    /// The null checks allow this to run on a slot whose price or label widgets were not mapped.
    /// </summary>
    public void formatType()
    {
        if (type == 1)
        {
            if (Image_priceback != null) Image_priceback.gameObject.SetActive(false);
            if(Image_priceicon != null) Image_priceicon.gameObject.SetActive(false);
            if(Text_pricetext != null)Text_pricetext.gameObject.SetActive(false);
            if (Image_THBack2 != null) Image_THBack2.color = new Color(1,1,1, 1);
            if (Text_dj != null) Text_dj.gameObject.SetActive(true);
        } 
    }


    /// <summary>
    /// A null tutor clears the hero and restores the empty look through formatType. For a tutor,
    /// the HasEventListener guard keeps playActionComplete from being attached twice when the slot
    /// is refilled. In type 1, a positive Type shows the price with the diamond icon for 1 or the
    /// gold icon for 2; a Type above 2 shows the price but leaves the previous icon. The back image
    /// becomes nearly transparent (alpha 0.01), and Text_dj hides.
    /// </summary>
    public void setData(TrainHeroVO trainvo)
    {
        if (trainvo != null)
        {
            hero.setData(trainvo.hero, true);
            if (!hero.role.armature.HasEventListener("frameEvent"))
            {
                hero.role.armature.AddEventListener("frameEvent", playActionComplete);
            }

            if (type == 1)
            {
                if(trainvo.Type > 0)
                {
                    Image_priceback.gameObject.SetActive(true);
                    Image_priceicon.gameObject.SetActive(true);
                    Text_pricetext.gameObject.SetActive(true);

                    if (trainvo.Type == 1)
                    {
                        Image_priceicon.sprite = Assets.getSprite("Assets/Resources/Public/btndiam.png");
                    }
                    else if (trainvo.Type == 2)
                    {
                        Image_priceicon.sprite = Assets.getSprite("Assets/Resources/Public/btngold.png");
                    }
                    Text_pricetext.text = trainvo.Price.ToString();
                }
                else
                {
                    Image_priceback.gameObject.SetActive(false);
                    Image_priceicon.gameObject.SetActive(false);
                    Text_pricetext.gameObject.SetActive(false);
                }
               
                Image_THBack2.color = new Color(1, 1, 1, 1/100f);
                Text_dj.gameObject.SetActive(false);
            }
        }
        else
        {
            hero.setData(null, true);
            formatType();
        }
    }

    /// <summary>
    /// After a frame event named Action_AttackComplete or Action_SkillComplete, the hero returns to
    /// the Normal action; other events are ignored.
    /// </summary>
    private void playActionComplete(string str, DragonBones.EventObject evt)
    {
        if (evt.type == "frameEvent")
        {
            if (evt.name == "Action_AttackComplete" || evt.name == "Action_SkillComplete")
            {
                hero.role.ChangeAction("Normal");
            }
        }
    }
}
