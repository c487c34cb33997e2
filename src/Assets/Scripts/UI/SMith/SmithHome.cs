/*
 * Opens the smithy's two-page grid of equipment-type nodes. onOpen clears model.fslist, listens
 * for ServerData_7001, selects the remembered page and requests 7001 and 8001. callback7001 then
 * shows the iron count, builds the grid once, refreshes every node's forge state and the open
 * View_SMith list, and finally calls ShowView. The View_SMithCompleteClose event is raised after a
 * forge request succeeds; it clears the list and requests the data again, so the same callback
 * refreshes the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using wage;
using UnityEngine.UI;

public class View_SMithHome : ViewBase
{
    public Image Image_back { get; set; }
    public Text Text_count { get; set; }
    public Canvas Canvas_NodeList1 { get; set; }
    public Canvas Canvas_NodeList2 { get; set; }
    public Toggle Toggle_btn1 { get; set; }
    public Toggle Toggle_btn2 { get; set; }
    public Button Button_close { get; set; }
    private bool iscreate;
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Smith modelSmith = FrameCore.instance.Model.getModel<Model_Smith>();
    private int indexpage = 1;
    private List<View_SMithPageNode> nodelist = new List<View_SMithPageNode>();


    protected override void initialize()
    {
        this._waitSend = true;
        this._LayerID = PanelLayer.POPUP_1;
        this.uiPath = "UIRes/SMith/View_SMithHome";
    }

    protected override void onCreate()
    {
        this.Canvas_NodeList1.gameObject.SetActive(false);
        this.Canvas_NodeList2.gameObject.SetActive(false);
        Button_close.onClick.AddListener(closeView);
        // This subscription is made once in onCreate, unlike the 7001 listener, which is added on
        // each open and removed on close.
        Core.addEvent("View_SMithCompleteClose", SMithCompleteClose);
    }

    private void addToggleEvent()
    {
        // Both handlers ignore the toggle's new value, so switching a toggle off also selects its
        // page and turns it back on.
        Toggle_btn1.onValueChanged.AddListener(toggleclick1);
        Toggle_btn2.onValueChanged.AddListener(toggleclick2);
    }

    private void removeToggleEvent()
    {
        this.Toggle_btn1.onValueChanged.RemoveAllListeners();
        this.Toggle_btn2.onValueChanged.RemoveAllListeners();
    }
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
        // indexpage is kept so the next onOpen reselects the last page shown.
        indexpage = index;
    }

    private void setToggleIndex(int index)
    {
        // Listeners are removed while isOn is set, because changing isOn raises onValueChanged and
        // would re-enter toggleclickIndex. RemoveAllListeners also drops any listener added
        // elsewhere.
        removeToggleEvent();
        int btn1 = Toggle_btn1.transform.GetSiblingIndex();
        int btn2 = Toggle_btn2.transform.GetSiblingIndex();
        switch (index)
        {
            case 1:
                Toggle_btn1.isOn = true;
                Toggle_btn2.isOn = false;
                // The selected toggle takes the higher of the two sibling indexes so it draws
                // above the other. With btn1 at 3 and btn2 at 4, choosing page 1 moves btn1 to 4
                // and btn2 to 3.
                Toggle_btn1.transform.SetSiblingIndex(System.Math.Max(btn1, btn2));
                Toggle_btn2.transform.SetSiblingIndex(System.Math.Min(btn1, btn2));
                Canvas_NodeList1.gameObject.SetActive(true);
                Canvas_NodeList2.gameObject.SetActive(false);
                break;
            case 2:
                Toggle_btn1.isOn = false;
                Toggle_btn2.isOn = true;
                Toggle_btn2.transform.SetSiblingIndex(System.Math.Max(btn1, btn2));
                Toggle_btn1.transform.SetSiblingIndex(System.Math.Min(btn1, btn2));
                Canvas_NodeList1.gameObject.SetActive(false);
                Canvas_NodeList2.gameObject.SetActive(true);
                break;
        }
        addToggleEvent();
    }

    private void addServerEvent()
    {
        Core.addEvent("ServerData_7001", callback7001);
    }

    private void removeServerEvent()
    {
        Core.removeEvent("ServerData_7001", callback7001);
    }

    protected override void onOpen()
    {
        model.fslist.Clear();
        addServerEvent();
        setToggleIndex(indexpage);
        getNewData();
    }

    protected override void onClose()
    {
        removeServerEvent();
    }

    //创建所有pagenode
    private void createAllPageNode()
    {
        // The grid is built only once per view instance; later 7001 replies just refresh the
        // existing nodes.
        if(iscreate)
        {
            return;
        }
        iscreate = true;
        GameObject nodeprefab = ResourceManager.load("Assets/Resources/UIRes/SMith/SmithGroup.prefab") as GameObject;
        List<APIBase> apilist = Config.instance.getApiList("d11db623999f551be9631add68a17fce");
        List<SmithPageAPI> page1list = new List<SmithPageAPI>();
        List<SmithPageAPI> page2list = new List<SmithPageAPI>();
        for(int i = 0; i < apilist.Count; i++)
        {
            SmithPageAPI api = apilist[i] as SmithPageAPI;
            if(api.Page == 1)
            {
                // Entries 106 and 115 go to position 1 of page 1, just behind the first entry
                // added, and whichever of them comes later in the config ends up first. Insert(1,
                // …) needs at least one page-1 entry already in the list.
                if(api.ID == 106)
                {
                    page1list.Insert(1, api);
                }
                else if(api.ID == 115)
                {
                    page1list.Insert(1, api);
                }
                else
                {
                    page1list.Add(api);
                }
            
            }
            else
            {
                page2list.Add(api);
            }
        }
        for (int i = 0; i < page1list.Count; i++)
        {
            GameObject go = GameObject.Instantiate(nodeprefab);
            View_SMithPageNode node = go.AddComponent<View_SMithPageNode>();
            go.transform.SetParent(Canvas_NodeList1.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            nodelist.Add(node);
            RectTransform trans = go.GetComponent<RectTransform>();
            trans.sizeDelta = new Vector2(146, 102);
            trans.pivot = new Vector2(0, 1);
            trans.anchorMin = new Vector2(0, 1);
            trans.anchorMax = new Vector2(0, 1);
            // Two-column grid anchored at the top left. Cells are 146x102, placed at steps of 155
            // across and 105 down, so i = 3 sits at (155, -105).
            float x = (i % 2) * 155;
            float y = (i / 2) * -105;
            trans.anchoredPosition = new Vector2(x, y);
            node.SetData(page1list[i]);
        }

        for (int i = 0; i < page2list.Count; i++)
        {
            GameObject go = GameObject.Instantiate(nodeprefab);
            View_SMithPageNode node = go.AddComponent<View_SMithPageNode>();
            go.transform.SetParent(Canvas_NodeList2.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            nodelist.Add(node);
            RectTransform trans = go.GetComponent<RectTransform>();
            trans.sizeDelta = new Vector2(146, 102);
            trans.pivot = new Vector2(0, 1);
            trans.anchorMin = new Vector2(0, 1);
            trans.anchorMax = new Vector2(0, 1);
            float x = (i % 2) * 155;
            float y = (i / 2) * -105;
            trans.anchoredPosition = new Vector2(x, y);
            node.SetData(page2list[i]);
        }
    }

    /// <summary>
    /// nodelist holds the nodes of both pages, so every node rechecks its forge state against the
    /// new fslist.
    /// </summary>
    private void setAllPageNodeCanForge()
    {
        for(int i = 0; i < nodelist.Count; i++)
        {
            nodelist[i].setCanForge();
        }
    }

    private void callback7001(FrameEvent evt)
    {
        Text_count.text = model.user.Iron.ToString();
        createAllPageNode();
        setAllPageNodeCanForge();
        // indexPageNode is the page node last clicked. Its filtered list and View_SMith are
        // refreshed so a list already open reflects the new data.
        if(modelSmith.indexPageNode != null)
        {
            modelSmith.indexPageNode.setIndexList();
            FrameCore.instance.View.getView<View_SMith>().updateNodeData();
        }
        ShowView();
    }


    private void SMithCompleteClose(FrameEvent evt)
    {
        model.fslist.Clear();
        getNewData();
    }



    private void getNewData()
    {
        Core.call("7001", null, null, null);
        Core.call("8001", new Dictionary<string, string> { { "type", WarehouseType.ORBS.ToString() } }, null, null);
    }
}
