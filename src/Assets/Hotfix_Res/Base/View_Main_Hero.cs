/*
 * Drives the hero page, a vertical scroll list of hero nodes filled in batches by server request
 * "4001", which carries the current sort and filter values from Model_Hero. onOpen clears the
 * cached list, subscribes to the server responses and asks for the first batch. Reaching the end
 * of the list asks for the next batch, and each handled "4001" response resizes the list to
 * model.heroList. Awake registers the refresh, sort and button handlers, while the server-response
 * handlers are added in onOpen. The buttons open the sort view and the formation view.
 */
using System;
using System.Collections.Generic;
using wage;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

//--------------------------
//View_Main_Hero
//--------------------------
public class View_Main_Hero : MonoBehaviour
{
    public Image Image_back { get; set; }
    public Image Image_group { get; set; }
    public Button Button_PaiXu { get; set; }
    public Button Button_Chuzhan { get; set; }
    public Canvas loading { get; set; }

    public VerticalScrollView scroll;
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Hero modelhero = FrameCore.instance.Model.getModel<Model_Hero>();
    /// <summary>
    /// Sent as the "id" field of the next "4001" request and reset to 0 after each send;
    /// HeroSortChange sets it to -1, so only the reload after a sort change carries -1.
    /// </summary>
    private int _id = 0;


    private void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
        var _prefab = ResourceManager.load("Assets/Resources/UIRes/Hero/HeroNode.prefab") as GameObject;
        scroll = Image_group.gameObject.AddComponent<VerticalScrollView>();
        // Nodes are 480 high; scrollbottom is passed as the callback that loads the next batch.
        scroll.createNode<HeroNodes>(_prefab, 480, scrollbottom);

        FrameCore.instance.addEvent("UpHeroList", UpHeroList);
        Button_PaiXu.onClick.AddListener(SearchClick);
        Button_Chuzhan.onClick.AddListener(chuzhanClick);
        FrameCore.instance.addEvent("HeroSortChange",HeroSortChange);
        FrameCore.instance.addEvent("yizhuanComplete", yizhuanComplete);
    }

    private void addServerEvent()
    {
        FrameCore.instance.addEvent("ServerData_4001", ServerData_4001);
        FrameCore.instance.addEvent("ServerData_4007", ServerData_4007);
        FrameCore.instance.addEvent("ServerData_9009", ServerData_9009);
        FrameCore.instance.addEvent("ServerData_9010", ServerData_9010);
    }
    private void removeServerEvent()
    {
        FrameCore.instance.removeEvent("ServerData_4001", ServerData_4001);
        FrameCore.instance.removeEvent("ServerData_4007", ServerData_4007);
    }

    public void onOpen()
    {
        // Clearing heroList makes getNewData request from skip 0 with take 30, so each opening
        // reloads from the start.
        model.heroList.Clear();
        addServerEvent();
        getNewData();
        if (modelhero.FormatHero.Count == 0)
        {
            FrameCore.instance.call("9009", null);
        }
        // Scrolling is disabled only while model.user.NewValue is 9002 or 15002.
        this.Image_group.GetComponent<ScrollRect>().enabled = model.user.NewValue != 9002 && model.user.NewValue != 15002;
    }
    public void onClose()
    {
        _id = 0;
        removeServerEvent();
    }

    //滑动到底部
    void scrollbottom()
    {
        getNewData(true);
    }

    //拉取英雄数据
    void getNewData(bool newdata = false)
    {
        // Records whether this batch is appended, so the later resetListSize call gets the same
        // flag.
        model.heronewHero = newdata;
        var _skip = 0;
        var _take = 5;
        // Example: with 30 heroes loaded, the next request is skip 30, take 5; an empty list asks
        // for 30.
        _skip = model.heroList.Count;
        if (_skip == 0)
        {
            _take = 30;
        }
        FrameCore.instance.call("4001", new Dictionary<string, string>
        {
            {"id", _id.ToString()},
            {"skip", _skip.ToString()},
            {"take", _take.ToString()},
            {"sortid", modelhero.sortid.ToString()},
            {"skill", modelhero.skill},
            {"power", modelhero.power.ToString()},
            {"will", modelhero.will.ToString()},
            {"keen", modelhero.keen.ToString()},
            {"job", modelhero.job},
            {"gene1", modelhero.gene1.ToString()},
            {"gene2", modelhero.gene2.ToString()},
            {"ismain", modelhero.ismain.ToString()}
        });
        _id = 0;
    }

    //刷新英雄列表
    void UpHeroList(FrameEvent evt)
    {
        scroll.resetListSize(model.heroList.Count, model.heronewHero);
        scroll.setNodeData(true);
    }

    void ServerData_4001(FrameEvent evt)
    {
        var view = FrameCore.instance.View.getView<View_Formation1>();
        // While View_Formation1 is shown, responses are ignored and the list stays as it was.
        if (view != null && view.isShow) return;
        scroll.resetListSize(model.heroList.Count, model.heronewHero);
        scroll.setNodeData();
        // The loading canvas is removed after the first handled response.
        if (loading != null)
        {
            Destroy(loading.gameObject);
        }

    }

    private void ServerData_4007(FrameEvent evt)
    {
        scroll.setNodeData(true);
    }
    private void ServerData_9009(FrameEvent evt)
    {
        // Rebuilt from the Id of every entry under "List"; onOpen requests "9009" only while this
        // list is empty, and a "9010" response requests it again.
        modelhero.FormatHero = new List<int>();
        var jd = (evt.data as JsonData)["List"];
        foreach (var key in jd.Keys)
        {
            modelhero.FormatHero.Add(int.Parse(jd[key]["Id"].ToString()));
        }
    }
    private void ServerData_9010(FrameEvent evt)
    {
        FrameCore.instance.call("9009", null);
    }

    public void timeRun()
    {
        // Each scroll node is cast to HeroNodes and given one tick.
        for (int i = 0; i < scroll.nodeList.Count; i++)
        {
            (scroll.nodeList[i] as HeroNodes).TimeRun();
        }

    }


    //排序按钮点击回调
    void SearchClick()
    {
        FrameCore.instance.openView<View_HeroSort>();
    }

    void chuzhanClick()
    {
        FrameCore.instance.openView<View_Formation1>();
        // When model.user.NewValue is one of these four values, View_NewPlayer.ClickTarget is
        // dispatched after the formation view is opened.
        if (model.user.NewValue == 5002) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 15008) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 19003) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 20002) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }

    void HeroSortChange(FrameEvent e)
    {
        var view = FrameCore.instance.View.getView<View_Formation1>();
        if (view != null && view.isShow) return;
        // Unless the formation view is shown, the list reloads with id -1; onOpen clears the list
        // and sends the request.
        _id = -1;
        onOpen();
    }

    void yizhuanComplete(FrameEvent e)
    {
        scroll.setNodeData(true);
    }

}
