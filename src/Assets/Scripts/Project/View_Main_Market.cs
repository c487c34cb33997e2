/*
 * Shows a paged market list in one scroll view that switches between heroes (type 0) and equipment
 * (type 1). Pages are requested with command 5003, and the list is redrawn when ServerData_5003 or
 * ServerData_5004 events arrive. onOpen resets both model lists and the per-tab loaded flags,
 * registers the server handlers and fetches the first page; onClose unregisters them. Reaching the
 * bottom of the scroll asks for more rows, and a tab click redraws from cached data once that tab
 * has had a reply. Sort-change events restart everything through onOpen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using wage;
using DG.Tweening;


public class View_Main_Market : MonoBehaviour
{
    public Image Image_hero { get; set; }
    public Image Image_weapon { get; set; }
    public Button Button_hero { get; set; }
    public Button Button_weapon { get; set; }
    public Button Button_PaiXu { get; set; }
    public Image Image_back { get; set; }
    public Image Image_group { get; set; }
    public Canvas NodeList { get; set; }
    public Canvas loading { get; set; }
    /// <summary>
    /// One flag per tab, indexed by type. callback5003 sets the flag to true so TableClick can
    /// redraw from the model instead of asking again. The list is created anew in onOpen.
    /// </summary>
    private List<bool> SendCMD;

    /// <summary>
    /// Static, so the chosen tab is shared by every instance and kept between openings: 0 selects
    /// heroes, 1 selects equipment.
    /// </summary>
    public static int type = 0;

    private List<MarketNode> heroNodeList = new List<MarketNode>();
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Market modelmarket = FrameCore.instance.Model.getModel<Model_Market>();
    public VerticalScrollView scroll;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        GameObject go = ResourceManager.load("Assets/Resources/UIRes/market/MarketNode.prefab") as GameObject;
        scroll = this.Image_group.gameObject.AddComponent<VerticalScrollView>();
        // scrollbottom is handed to the scroll view as its callback; it fetches the next page with
        // newdata set to true.
        scroll.createNode<MarketNode>(go, 430, scrollbottom);
        // Applies the tab remembered in the static type before any data arrives.
        formatTable(type);
        EventTriggerListener.Get(Button_hero.gameObject).onClick = TableClick;
        EventTriggerListener.Get(Button_weapon.gameObject).onClick = TableClick;

        Button_PaiXu.onClick.AddListener(SearchClick);

        FrameCore.instance.addEvent("MarketSortChange", MarketSortChange);
        FrameCore.instance.addEvent("EquipMarketSortChange", EquipMarketSortChange);
    }

    private void TableClick(GameObject go)
    {
        // Any clicked object not named Button_hero selects equipment.
        type = go.name == "Button_hero" ? 0 : 1;
        formatTable(type);
        // A tab that has already received a reply is redrawn from its cached model list; otherwise
        // the server is asked again.
        if (SendCMD[type])
        {
            UpHeroList(null);
        }
        else
        {
            getNewData();
        }
    }

    /// <summary>
    /// Ignores value and reads the static type instead. The active tab's image is shown, and only
    /// the button leading to the other tab stays visible.
    /// </summary>
    private void formatTable(int value)
    {
        Image_hero.gameObject.SetActive(type == 0);
        Image_weapon.gameObject.SetActive(type == 1);
        Button_hero.gameObject.SetActive(type == 1);
        Button_weapon.gameObject.SetActive(type == 0);
    }

    private void addServerEvent()
    {
        FrameCore.instance.addEvent("ServerData_5003", callback5003);
        FrameCore.instance.addEvent("ServerData_5004", UpHeroList);
        FrameCore.instance.addEvent("MarketSortChange", MarketSortChange);
    }

    private void removeServerEvent()
    {
        FrameCore.instance.removeEvent("ServerData_5003", callback5003);
        FrameCore.instance.removeEvent("ServerData_5004", UpHeroList);
        FrameCore.instance.removeEvent("MarketSortChange", MarketSortChange);
    }

    public void onOpen()
    {
        // Both flags start false, so the first visit to each tab goes to the server.
        SendCMD = new List<bool>();
        SendCMD.Add(false);
        SendCMD.Add(false);

        // With both lists empty, the next request starts at skip 0 and asks for 30 rows.
        model.marketHeroList.Clear();
        model.marketEquipList.Clear();
        addServerEvent();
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
    /// skip is the number of rows already held, so each page appends to the list. An empty list
    /// asks for 30 rows, otherwise 5. For example, with 30 heroes loaded, scrolling to the bottom
    /// requests skip 30, take 5.
    /// </summary>
    private void getNewData(bool newdata = false)
    {
        int count = 0;
        int getcount = 5;
        if (type == 0)
        {
            // Kept in the model so that callback5003 and UpHeroList can pass it back to
            // resetListSize.
            model.marketnewHero = newdata;
            count = model.marketHeroList.Count;
        }
        else
        {
            model.marketnewEquip = newdata;
            count = model.marketEquipList.Count;
        }

        if (count == 0)
        {
            getcount = 30;
        }

        if(type == 0)
        {
            // Hero requests filter by skill, power, will, keen and job; the equipment request
            // below uses elv and etype instead.
            Dictionary<string, string> parameter = new Dictionary<string, string>() {
                { "ptype", type.ToString() },
                { "skip", count.ToString() },
                { "take", getcount.ToString() },
                { "sortid", modelmarket.sortid.ToString() },
                { "skill", modelmarket.skill },
                { "power", modelmarket.power.ToString() },
                { "will", modelmarket.will.ToString() },
                { "keen", modelmarket.keen.ToString() },
                { "job", modelmarket.job },
                { "pricetype", modelmarket.pricetype.ToString() }
            };
            FrameCore.instance.call("5003", parameter);

        }
        else
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>() {
                { "ptype", type.ToString() },
                { "skip", count.ToString() },
                { "take", getcount.ToString() },
                { "sortid", modelmarket.sortid.ToString() },
                { "elv", modelmarket.elv.ToString() },
                { "pricetype", modelmarket.pricetype.ToString() },
                { "etype", modelmarket.etype.ToString() }
            };
            FrameCore.instance.call("5003", parameter);   
        }

    }

    /// <summary>
    /// Redraws the active tab from the model without touching SendCMD or the loading overlay. It
    /// passes true to setNodeData, where callback5003 passes false.
    /// </summary>
    private void UpHeroList(FrameEvent evt = null)
    {
        if (type == 0)
        {
            scroll.resetListSize(model.marketHeroList.Count, model.marketnewHero);
        }
        else
        {
            scroll.resetListSize(model.marketEquipList.Count, model.marketnewEquip);
        }

        scroll.setNodeData(true);
    }

    private void callback5003(FrameEvent evt)
    {
        // Marks the tab that is selected when the reply arrives.
        SendCMD[type] = true;

        if (type == 0)
        {
            scroll.resetListSize(model.marketHeroList.Count, model.marketnewHero);
        }
        else
        {
            scroll.resetListSize(model.marketEquipList.Count, model.marketnewEquip);
        }

        scroll.setNodeData(false);

        // Unity's overloaded null check reports a destroyed object as null, so only the first
        // reply destroys the overlay.
        if (loading != null)
        {
            Destroy(loading.gameObject);
        }
    }

    /// <summary>
    /// Opens the hero or the equipment sort view, depending on the active tab.
    /// </summary>
    private void SearchClick()
    {
        if(type == 0)
        {
            FrameCore.instance.openView<View_MarketSort>();
        }
        else
        {
            FrameCore.instance.openView<View_EquipSort>();
        }
        
    }


    /// <summary>
    /// Both sort handlers clear the lists and flags through onOpen and reload from skip 0.
    /// </summary>
    private void MarketSortChange(FrameEvent e)
    {
        onOpen();
    }

    private void EquipMarketSortChange(FrameEvent e)
    {
        onOpen();
    }
}
