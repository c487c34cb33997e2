/*
 * Shows the pub's heroes split across two tabs, each with its own scroll view, chosen by
 * Model_Pub.indexPage (1 or 2). Command 3001 fills model.pubHerolist; callback3001 splits that
 * list into daimList and goldList and redraws only the active tab. Results of command 3002 show
 * alerts, and for a sold or bought hero they remove it from the list and rebuild the split. The
 * public timeRun advances a counter on each call, refreshes node prices every 30th call and
 * updates the countdown texts and the free-recruit button. onOpen registers the server handlers
 * and loads the list; onClose unregisters them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using wage;
using DG.Tweening;


public class View_Main_Pub : MonoBehaviour
{
    public Image Image_back { get; set; }
    public Text Text_Title { get; set; }
    public Text Text_next { get; set; }
    public Image Image_group1 { get; set; }
    public Image Image_group2 { get; set; }
    public Toggle Toggle_btn1 { get; set; }
    public Toggle Toggle_btn2 { get; set; }
    public Button Button_Search { get; set; }
    public Image Image_Time { get; set; }
    public Text Text_Time { get; set; }
    public Button Button_Free { get; set; }
    public Canvas loading { get; set; }
    /// <summary>
    /// The newdata flag of the latest request; callback3001 passes it to resetListSize.
    /// </summary>
    private bool loadtype;
    /// <summary>
    /// Advanced by timeRun and starting at 1, so the first price refresh happens on the 29th call,
    /// when the counter reaches 30.
    /// </summary>
    private int updatepricetime = 1;

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Pub modelpub = FrameCore.instance.Model.getModel<Model_Pub>();

    public VerticalScrollView scroll1;
    public VerticalScrollView scroll2;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        GameObject go = ResourceManager.load("Assets/Resources/UIRes/Pub/PubNode.prefab") as GameObject;
        scroll1 = this.Image_group1.gameObject.AddComponent<VerticalScrollView>();
        scroll2 = this.Image_group2.gameObject.AddComponent<VerticalScrollView>();
        scroll1.gap = 1;
        scroll2.gap = 1;

        // Both views share the node prefab and the scrollbottom callback, which fetches the next
        // page.
        scroll1.createNode<PubNode>(go, 450, scrollbottom);
        scroll2.createNode<PubNode>(go, 450, scrollbottom);
        // Both groups stay hidden until setToggleIndex shows the active one.
        Image_group1.gameObject.SetActive(false);
        Image_group2.gameObject.SetActive(false);

        Button_Search.onClick.AddListener(SearchClick);
        Button_Free.onClick.AddListener(FreeClick);

        // Registered only in Awake; a sort change restarts the view through onOpen.
        FrameCore.instance.addEvent("PubSortChange", PubSortChange);
        

    }

    private void addToggleEvent()
    {
        Toggle_btn1.onValueChanged.AddListener(toggleclick1);
        Toggle_btn2.onValueChanged.AddListener(toggleclick2);
    }

    /// <summary>
    /// RemoveAllListeners drops every listener on the toggles, not only the ones added by
    /// addToggleEvent.
    /// </summary>
    private void removeToggleEvent()
    {
        Toggle_btn1.onValueChanged.RemoveAllListeners();
        Toggle_btn2.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// The new toggle value is ignored: any change on this toggle selects tab 1.
    /// </summary>
    private void toggleclick1(bool b)
    {
        toggleclickIndex(1);
    }

    /// <summary>
    /// Likewise, any change on this toggle selects tab 2.
    /// </summary>
    private void toggleclick2(bool b)
    {
        toggleclickIndex(2);
    }

    /// <summary>
    /// Clears the shared hero list and stores the new page in Model_Pub. A fetch happens only when
    /// that tab's split list is empty. Because pubHerolist was just cleared, such a fetch starts at
    /// skip 0, take 30.
    /// </summary>
    private void toggleclickIndex(int index)
    {
        setToggleIndex(index);
        model.pubHerolist.Clear();
        modelpub.setIndexPage(index);

        switch (index)
        {
            case 1:
                if (modelpub.daimList.Count == 0)
                {
                    getNewData();
                }
                break;
            case 2:
                if (modelpub.goldList.Count == 0)
                {
                    getNewData();
                }
                break;
        }
    }

    private void setToggleIndex(int index)
    {
        // Listeners are detached while isOn is set, so these programmatic changes do not call
        // toggleclickIndex back into this method.
        removeToggleEvent();
        int tag1 = Toggle_btn1.transform.GetSiblingIndex();
        int tag2 = Toggle_btn2.transform.GetSiblingIndex();
        switch (index)
        {
            case 1:
                Toggle_btn1.isOn = true;
                Toggle_btn2.isOn = false;
                // The two toggles swap sibling slots, giving the active one the higher index so it
                // draws above the other.
                Toggle_btn1.transform.SetSiblingIndex(Math.Max(tag1, tag2));
                Toggle_btn2.transform.SetSiblingIndex(Math.Min(tag1, tag2));
                Image_group1.gameObject.SetActive(true);
                Image_group2.gameObject.SetActive(false);
                break;
            case 2:
                Toggle_btn1.isOn = false;
                Toggle_btn2.isOn = true;
                Toggle_btn2.transform.SetSiblingIndex(Math.Max(tag1, tag2));
                Toggle_btn1.transform.SetSiblingIndex(Math.Min(tag1, tag2));
                Image_group1.gameObject.SetActive(false);
                Image_group2.gameObject.SetActive(true);
                break;
        }
        addToggleEvent();
    }

    private void addServerEvent()
    {
        FrameCore.instance.addEvent("ServerData_3001", callback3001);
        FrameCore.instance.addEvent("ServerData_3002", callback3002);
    }

    private void removeServerEvent()
    {
        FrameCore.instance.removeEvent("ServerData_3001", callback3001);
        FrameCore.instance.removeEvent("ServerData_3002", callback3002);
    }

    public void onOpen()
    {
        // Starting from an empty list makes getNewData request skip 0, take 30.
        model.pubHerolist.Clear();
        // Re-applies the stored page, so the view reopens on the last tab used.
        modelpub.setIndexPage(modelpub.indexPage);

        addServerEvent();
        setToggleIndex(modelpub.indexPage);
        getNewData();
    }

    public void onClose()
    {
        removeServerEvent();
    }

    private void scrollbottom()
    {
        getNewData(true);
    }

    /// <summary>
    /// Every request goes to command 3001 with the filters from modelpub.indexSort. skip is the
    /// count held in pubHerolist, which both tabs share, so it counts heroes of both tabs. For
    /// example, 30 loaded gives skip 30, take 5; an empty list gives skip 0, take 30.
    /// </summary>
    private void getNewData(bool newdata = false)
    {
        loadtype = newdata;
        int count = 0;
        int getcount = 5;

        count = model.pubHerolist.Count;
    
        if (count == 0)
        {
            getcount = 30;
        }

        
        Dictionary<string, string> parameter = new Dictionary<string, string>() {
        {"skip", count.ToString()},
        {"take", getcount.ToString()},
        { "type", modelpub.indexSort.type.ToString() },
        {"sortid", modelpub.indexSort.sortid.ToString()},
        { "skill", modelpub.indexSort.skill },
        { "power", modelpub.indexSort.power.ToString() },
        { "will", modelpub.indexSort.will.ToString() },
        { "keen", modelpub.indexSort.keen.ToString() },
        { "job", modelpub.indexSort.job }
        };

        FrameCore.instance.call("3001", parameter);
    }

    /// <summary>
    /// Rebuilds the split and redraws; callback3002 uses it after a hero leaves the list.
    /// </summary>
    private void UpHeroList(FrameEvent evt=null)
    {
        callback3001(evt);
    }

    /// <summary>
    /// Both tab lists are rebuilt from scratch on each call, so neither keeps entries that are no
    /// longer in pubHerolist.
    /// </summary>
    private void callback3001(FrameEvent evt)
    { 
        modelpub.daimList.Clear();
        modelpub.goldList.Clear();
        for (int i = 0; i < model.pubHerolist.Count; i++)
        {
            // Integer division truncates. A Time of 176400 or more (49 × 3600) gives hours above
            // 48; such heroes, and any with a negative Id, go to goldList, and all others go to
            // daimList.
            int hours = model.pubHerolist[i].Time/3600;
            if (hours > 48 || model.pubHerolist[i].Id <0)
            {
                modelpub.goldList.Add(model.pubHerolist[i]);
            }
            else
            {
                modelpub.daimList.Add(model.pubHerolist[i]);
            }
        }

        // Only the active tab's scroll view is resized and refilled here.
        if (modelpub.indexPage == 1)
        {
            scroll1.resetListSize(modelpub.daimList.Count, loadtype);
            scroll1.setNodeData(false);
        }
        else
        {
            scroll2.resetListSize(modelpub.goldList.Count, loadtype);
            scroll2.setNodeData(false);
        }
        

        // Unity's null check treats a destroyed object as null, so only the first reply destroys
        // the overlay.
        if (loading != null)
        {
            Destroy(loading.gameObject);
        }
    }

    /// <summary>
    /// Reacts to the result code in model._3002Msg: 1 means the hero was already bought by someone
    /// else, 2 not enough blood diamonds, 3 not enough gold, 4 a new hero was obtained. Codes 1 and
    /// 4 close the hero info view, remove the selected hero from pubHerolist and rebuild the split
    /// lists. Codes 2 and 3 only alert, and any other value does nothing.
    /// </summary>
    private void callback3002(FrameEvent evt)
    {
        switch (model._3002Msg)
        {
            case 1:
                Alert.showTextAlert("手慢了", "英雄被别人买走了！下次要抢啊！", null, "确定");
                FrameCore.instance.closeView<View_PubHeroInfo>();
                if (model.pubindexHerovo != null)
                {
                    model.pubHerolist.Remove(model.pubindexHerovo);
                }
                UpHeroList();
                break;
            case 2:
                Alert.showTextAlert("血钻不足!", "您的血钻用光啦，去市场买一些吧!", gotoShop, "进入市场");
                break;
            case 3:
                Alert.showTextAlert("金币不足!", "金币不足!", gotoShop, "好的");
                break;
            case 4:
                Alert.newItem(model.pubindexHerovo, "获得新英雄!");
                FrameCore.instance.closeView<View_PubHeroInfo>();
                if (model.pubindexHerovo != null)
                {
                    model.pubHerolist.Remove(model.pubindexHerovo);
                }
                UpHeroList();
                break;
        }
    }

    private void gotoShop()
    {

    }

    private void ExchangeGold()
    {

    }

    /// <summary>
    /// The `as` cast yields null for any node that is not a PubNode. Only the active tab's nodes
    /// are refreshed.
    /// </summary>
    public void timeRun()
    {
       updatepricetime++;
        if (updatepricetime % 30 == 0)
        {
            if (modelpub.indexPage == 1)
            {
                for (int i = 0; i < scroll1.nodeList.Count; i++)
                {
                    (scroll1.nodeList[i] as PubNode).setHeroprice();
                }
            }
            else
            {
                for (int i = 0; i < scroll2.nodeList.Count; i++)
                {
                    (scroll2.nodeList[i] as PubNode).setHeroprice();
                }
            }
        }

        // Rebuilt on every call from model.pubTime, formatted as days, hours and minutes.
        Text_next.text = "<color=#FFFFFF>下一波冒险者将在</color><color=#FF8400>" + TimeFormat.toDHM(model.pubTime) + "</color><color=#FFFFFF>后刷新</color>";

        Text_Time.text = "<color=#ffff00>" + TimeFormat.toHMS(model.pubFreeTime) + "</color>后可招募";
        // While free time remains, the timer is shown and false goes to Unit.ButtonEnabled; at
        // zero or below, the timer hides and true is passed.
        Image_Time.gameObject.SetActive(model.pubFreeTime > 0);
        Unit.ButtonEnabled(Button_Free, model.pubFreeTime <= 0);

    }


    /// <summary>
    /// Tab 1 opens View_PubSort; tab 2 opens View_PubSort_Gold.
    /// </summary>
    private void SearchClick()
    {
        if (modelpub.indexPage == 1)
        {
            FrameCore.instance.openView<View_PubSort>();
        }
        else
        {
            FrameCore.instance.openView<View_PubSort_Gold>();
        }
        
    }

    private void FreeClick()
    {
        FrameCore.instance.openView<View_GetFreeHero>();
        // When the user's NewValue equals the civilian recruitment button step, the click is also
        // dispatched as View_NewPlayer.ClickTarget.
        if (model.user.NewValue == (int)EnumNewValue.civilian_recruitment_button)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
    }


    /// <summary>
    /// Reloads from skip 0 through onOpen, which also calls addServerEvent again.
    /// </summary>
    private void PubSortChange(FrameEvent e)
    {
        onOpen();
    }
}
