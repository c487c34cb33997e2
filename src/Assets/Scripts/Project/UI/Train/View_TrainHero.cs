/*
 * Runs the tutor-selection popup with two tabs: tab 1 lists the player's own heroes from
 * model.heroList, and tab 2 lists other players' heroes from model.trainherolist. Each tab is
 * filled by a paged server call, 4001 or 4103, whose reply event resizes the matching scroll view
 * and shows the view. Reaching the bottom of a list requests the next page. Rows change the tutor
 * list and dispatch TrainHeroListUpdata, which this view handles by refreshing the title, the
 * three tutor slots and the fee totals. Server and sort events are registered from onOpen to
 * onClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using wage;

public class View_TrainHero : ViewBase
{
    public VerticalScrollView scroll1;
    public VerticalScrollView scroll2;

    private HeroGroup hero1;
    private HeroGroup hero2;
    private HeroGroup hero3;

    public Image Image_back { get; set; }

    public Text Text_Title { get; set; }

    public Image Image_group1 { get; set; }
    public Image Image_group2 { get; set; }

    public Toggle Toggle_btn1 { get; set; }
    public Toggle Toggle_btn2 { get; set; }

    public Button Button_close { get; set; }

    public Canvas Canvas_hero1 { get; set; }
    public Canvas Canvas_hero2 { get; set; }
    public Canvas Canvas_hero3 { get; set; }

    public Text Text_dsfy1 { get; set; }
    public Text Text_dsfy2 { get; set; }
    public Text Text_miaoshu { get; set; }

    public Button Button_PaiXu { get; set; }


    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Train modeltrain = FrameCore.instance.Model.getModel<Model_Train>();

    protected override void initialize()
    {
        _EveryTime = true;
        _waitSend = true;
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/Train/View_TrainHero";
    }

    protected override void onCreate()
    {
        Effects.outline(Text_Title.gameObject, new Color(0, 0, 0), 0.5f);

        // Both tabs share one row prefab; the TrainNode1 or TrainNode2 type decides which list a
        // row reads.
        GameObject nodePrefab = ResourceManager.load("Assets/Resources/uires/train/TrainNode.prefab") as GameObject;

        scroll1 = Image_group1.gameObject.AddComponent<VerticalScrollView>();
        scroll2 = Image_group2.gameObject.AddComponent<VerticalScrollView>();

        scroll1.gap = -6;
        scroll2.gap = -6;

        // scrollbottom, passed here, asks for the next page with newdata set.
        scroll1.createNode<TrainNode1>(nodePrefab, 400, scrollbottom);
        scroll2.createNode<TrainNode2>(nodePrefab, 400, scrollbottom);

        // Both groups start hidden, and setToggleIndex shows the active one on open.
        Image_group1.gameObject.SetActive(false);
        Image_group2.gameObject.SetActive(false);


        hero1 = Canvas_hero1.gameObject.AddComponent<HeroGroup>();
        hero2 = Canvas_hero2.gameObject.AddComponent<HeroGroup>();
        hero3 = Canvas_hero3.gameObject.AddComponent<HeroGroup>();


        Button_PaiXu.onClick.AddListener(SearchClick);
        Button_close.onClick.AddListener(closeView);
        // Registered once at creation, unlike the server events, so it stays in place across close
        // and reopen.
        Core.addEvent("TrainHeroListUpdata", TrainHeroListUpdata);


    }


    private void addToggleEvent()
    {
        Toggle_btn1.onValueChanged.AddListener(toggleclick1);
        Toggle_btn2.onValueChanged.AddListener(toggleclick2);

    }

    private void removeToggleEvent()
    {
        Toggle_btn1.onValueChanged.RemoveAllListeners();
        Toggle_btn2.onValueChanged.RemoveAllListeners();
    }
    /// <summary>
    /// The bool is ignored, so any value change of Toggle_btn1, on or off, switches to tab 1.
    /// </summary>
    private void toggleclick1(bool b)
    {
        toggleclickIndex(1);
    }

    private void toggleclick2(bool b)
    {
        toggleclickIndex(2);
    }

    private void toggleclickIndex(int index)
    {
        setToggleIndex(index);

        // Stored in the model so onOpen restores the tab and getNewData knows which list to
        // request.
        modeltrain.tutorType = index;

        switch (index)
        {
            case 1:
                // Data is requested only when the chosen tab's list is empty; a filled list is
                // shown as it is.
                if (model.heroList.Count == 0)
                {
                    getNewData();
                }
                break;
            case 2:
                if (model.trainherolist.Count == 0)
                {
                    getNewData();
                }
                break;
        }
        setSelected();

        if (index == 1)
        {
            Text_miaoshu.text = "使用已有的冒险者来进行训练";
            
        }
        else
        {
            Text_miaoshu.text = "支付费用，挑选其他人的冒险者来进行训练";
           
        }
    }

    //设置选中状态
    private void setToggleIndex(int index)
    {
        // Listeners are dropped while isOn is set, so the change does not call back into
        // toggleclickIndex.
        removeToggleEvent();

        int i1 = Toggle_btn1.transform.GetSiblingIndex();
        int i2 = Toggle_btn2.transform.GetSiblingIndex();

        switch (index)
        {
            case 1:
                Toggle_btn1.isOn = true;
                Toggle_btn2.isOn = false;
                // The chosen toggle takes the higher sibling index, so Unity UI draws it above the
                // other.
                Toggle_btn1.transform.SetSiblingIndex(Math.Max(i1, i2));
                Toggle_btn2.transform.SetSiblingIndex(Math.Min(i1, i2));

                Image_group1.gameObject.SetActive(true);
                Image_group2.gameObject.SetActive(false);

                // The sort button appears only on tab 2, whose request carries the sort and filter
                // fields.
                Button_PaiXu.gameObject.SetActive(false);
                break;
            case 2:     
                Toggle_btn1.isOn = false;
                Toggle_btn2.isOn = true;
                Toggle_btn2.transform.SetSiblingIndex(Math.Max(i1, i2));
                Toggle_btn1.transform.SetSiblingIndex(Math.Min(i1, i2));

                Image_group1.gameObject.SetActive(false);
                Image_group2.gameObject.SetActive(true);

                Button_PaiXu.gameObject.SetActive(true);

                break;
        }

        addToggleEvent();
    }

    private void addServerEvent()
    {
        Core.addEvent("ServerData_4001", callback4001);
        Core.addEvent("ServerData_4103", callback4103);
        Core.addEvent("MarketSortChange", MarketSortChange);

    }

    private void removeServerEvent()
    {
        Core.removeEvent("ServerData_4001", callback4001);
        Core.removeEvent("ServerData_4103", callback4103);
        Core.removeEvent("MarketSortChange", MarketSortChange);
    }

    //4001
    private void callback4001(FrameEvent evt = null)
    {
       
        // Count - 1 matches TrainNode1 reading heroList at dataIndex + 1, which leaves the first
        // hero out.
        scroll1.resetListSize(model.heroList.Count - 1, modeltrain.newTutor);

        scroll1.setNodeData();

        ShowView();
    }
    //4103
    private void callback4103(FrameEvent evt = null)
    {
      
        scroll2.resetListSize(model.trainherolist.Count, modeltrain.newTutor);

        scroll2.setNodeData();

        ShowView();
    }


    protected override void onOpen()
    {
        // Server events are added before getNewData so the reply gets handled.
        addServerEvent();
        setToggleIndex(modeltrain.tutorType);

        
        // Only the active tab's list is checked; an empty one triggers a request, otherwise the
        // view shows at once.
        if ((modeltrain.tutorType == 1 ? model.heroList.Count : model.trainherolist.Count) == 0)
        {
            getNewData(false);
        }
        else
        {
            ShowView();
        }
        setSelected();
    }

    protected override void onClose()
    {
        removeServerEvent();
    }

    private void getNewData(bool newdata = false)
    {

        // Reply handlers pass this flag to resetListSize; it is true only for paging from
        // scrollbottom.
        modeltrain.newTutor = newdata;

        // skip is the count already loaded, and take is 30 for the first page and 5 after; e.g. 30
        // loaded gives skip 30, take 5.
        int start = 0;
        int take = 5;

        if (modeltrain.tutorType == 1)
        {         
            start = model.heroList.Count;          
            if (start == 0) take = 30;
            Core.call("4001", new Dictionary<string, string> { { "id", "-1" }, { "skip", start.ToString() }, { "take", take.ToString() }, { "matingcd", "1" } });
        }
        else
        {
            start = model.trainherolist.Count;
            if (start == 0) take = 30;
            Core.call("4103", new Dictionary<string, string> { { "skip", start.ToString() }, { "take", take.ToString() }, { "sortid", modeltrain.sortid.ToString() }, { "skill", modeltrain.skill }, { "power", modeltrain.power.ToString() }, { "will", modeltrain.will.ToString() }, { "keen", modeltrain.keen.ToString() }, { "job", modeltrain.job }, { "pricetype", modeltrain.pricetype.ToString() } });
        }


    }

    private void scrollbottom()
    {
        getNewData(true);
    }

    public void setSelected()
    {
        // The title shows the tutor count out of three, the same limit TrainNode enforces.
        Text_Title.text = "选择导师（" + modeltrain.tutorlist.Count + "/3）";

        for(int i=0;i<scroll1.nodeList.Count;i++)
        {
            (scroll1.nodeList[i] as TrainNode).isSelected();
        }
        for (int i = 0; i < scroll2.nodeList.Count; i++)
        {
            (scroll2.nodeList[i] as TrainNode).isSelected();
        }


        //更新
        if (modeltrain.tutorlist.Count > 0)
        {
            // Each of the three slots shows its tutor, or null when fewer are chosen.
            hero1.setData(modeltrain.tutorlist[0].hero, true);
        }
        else
        {
            hero1.setData(null, true);
        }

        if (modeltrain.tutorlist.Count > 1)
        {
            hero2.setData(modeltrain.tutorlist[1].hero, true);
        }
        else
        {
            hero2.setData(null, true);
        }

        if (modeltrain.tutorlist.Count > 2)
        {
            hero3.setData(modeltrain.tutorlist[2].hero, true);
        }
        else
        {
            hero3.setData(null, true);
        }
    }



    private void TrainHeroListUpdata(FrameEvent evt = null)
    {
     
        setSelected();

        int diamFee = 0;
        int goldFee = 0;

        // Prices are summed by type, with type 1 going to the diamond total, type 2 to the gold
        // total and others skipped. E.g. tutors priced 50 at type 1 and 200 at type 2 give
        // Text_dsfy1 200 and Text_dsfy2 50.
        for (int i = 0; i < modeltrain.tutorlist.Count; i++)
        {
            if(modeltrain.tutorlist[i].Type==1)
            {
                diamFee += modeltrain.tutorlist[i].Price;
            }else if(modeltrain.tutorlist[i].Type == 2)
            {
                goldFee += modeltrain.tutorlist[i].Price;
            }
        }


        Text_dsfy1.text = goldFee.ToString();
        Text_dsfy2.text = diamFee.ToString();

    }



    //搜索
    private void SearchClick()
    {
        Core.openView<View_TrainSort>();
    }

    //改变排序
    private void MarketSortChange(FrameEvent e)
    {
        
        // Clearing the list makes getNewData restart at skip 0 with take 30 under the new sort
        // settings.
        model.trainherolist.Clear();
        getNewData();

    }
   

    public override void timeRun()
    {
        // Only tab 1 rows are ticked here, which keeps their cooldown text current.
        for (int i = 0; i < scroll1.nodeList.Count; i++)
        {
            scroll1.nodeList[i].timeRun();
        }
    }
}
