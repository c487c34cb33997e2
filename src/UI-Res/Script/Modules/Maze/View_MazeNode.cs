/*
 * Draws one node of a maze map and reacts to taps on it. SetData binds an AdvenVO and looks up its
 * MazeAPI config by CId. It then sets the static parts such as name, event count and the xx
 * images, or hides everything for an empty slot. advanceTime refreshes whatever depends on the
 * shared ModelData: the current and selected markers, the progress bars and the event timer. It
 * then dims the background by the node's vertical position. A tap clears the new flag, sends
 * server call 9003 with the node's ID and, at certain NewValue guide steps, selects the node and
 * notifies the new-player guide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using wage;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening.Core;

public class View_MazeNode : MonoBehaviour, IPointerClickHandler, IAudoLayoutNode
{

    public string p;
    public AdvenVO advenVO;
    public MazeAPI api;

    /// <summary>
    /// Background tint reused on every call; advanceTime overwrites r, g and b with values from 0
    /// to 1 before applying it.
    /// </summary>
    Color _back = new Color(255, 255, 255, 255);

    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    public Image Image_back { get; set; }
    public Image Image_index { get; set; }
    public Image Image_select { get; set; }
    public Image Image_zhu { get; set; }
    public Image Image_xxb1 { get; set; }
    public Image Image_xxb2 { get; set; }
    public Image Image_xxb3 { get; set; }
    public Image Image_xx1 { get; set; }
    public Image Image_xx2 { get; set; }
    public Image Image_xx3 { get; set; }
    public Image Image_mxz { get; set; }
    public Image Image_normal { get; set; }
    public Text Text_nodename { get; set; }
    public Text Text_eventcount { get; set; }
    public Image Image_NewLayer { get; set; }
    public Image Image_barBack { get; set; }
    public Image Image_bar { get; set; }
    public Image Image_timebar { get; set; }
    public Text Text_time { get; set; }


    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        // Image_timebar is used right after mapping, so the mapping call has to come first.
        this.Image_timebar.GetComponent<RectTransform>().anchoredPosition = new Vector2(17f, -33);
    }



    public void OnPointerClick(PointerEventData eventData)
    {
        if (this.advenVO != null)
        {
            // At guide steps 1003 and 11002, a tap also makes this node the chosen adventure and
            // enables View_Maze's go button.
            if (model.user.NewValue == 1003 || model.user.NewValue == 11002)
            {
                model.advenInfo = new AdvenInfoVO();
                model.advenInfo.AdvenId = this.api.ID;
                Unit.ButtonEnabled(FrameCore.instance.View.getView<View_Maze>().Button_go, true);
            }
            if (model.user.NewValue == 1003)
            {
                FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
            }
            if (model.user.NewValue == 11002)
            {
                FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
            }

            // Clearing IsNew hides Image_NewLayer on the next advanceTime.
            this.advenVO.IsNew = 0;
            FrameCore.instance.call("9003", new Dictionary<string, string> { { "id", api.ID.ToString() } });
        }

    }

    public void SetData(VO vo, Action<VO> callBack = null)
    {
        this.advenVO = vo as AdvenVO;

        // An empty slot has no api, so advanceTime skips its model-driven part and applies only
        // the position dimming.
        if (this.advenVO == null)
        {
            this.api = null;
            Image_zhu.gameObject.SetActive(false);
            Image_index.gameObject.SetActive(false);
            Image_select.gameObject.SetActive(false);
            Image_xxb1.gameObject.SetActive(false);
            Image_xxb2.gameObject.SetActive(false);
            Image_xxb3.gameObject.SetActive(false);
            Image_xx1.gameObject.SetActive(false);
            Image_xx2.gameObject.SetActive(false);
            Image_xx3.gameObject.SetActive(false);
            Image_mxz.gameObject.SetActive(false);
            Image_normal.gameObject.SetActive(false);
            Image_NewLayer.gameObject.SetActive(false);
            Image_back.sprite = Assets.getMazeIcon(1099, 1);
            Unit.ImageGray(Image_back, false);
        }
        else
        {
            // The node config is looked up by the VO's CId and supplies the name and icon.
            this.api = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", this.advenVO.CId) as MazeAPI;

            this.Image_mxz.GetComponentsInChildren<Text>()[0].text = api.Name;
            this.Text_nodename.text = this.api.Name;
            this.Text_eventcount.text = "x" + this.advenVO.EventCount.ToString();

            // Image_zhu shows only when the VO's Id is non-zero.
            Image_zhu.gameObject.SetActive(this.advenVO.Id != 0);
            Image_xxb1.gameObject.SetActive(this.advenVO.hasxx);
            Image_xxb2.gameObject.SetActive(this.advenVO.hasxx);
            Image_xxb3.gameObject.SetActive(this.advenVO.hasxx);
            // The three xx images fill in one by one; with WinCount 2, xx1 and xx2 show and xx3
            // stays hidden.
            Image_xx1.gameObject.SetActive(this.advenVO.hasxx && this.advenVO.WinCount > 0);
            Image_xx2.gameObject.SetActive(this.advenVO.hasxx && this.advenVO.WinCount > 1);
            Image_xx3.gameObject.SetActive(this.advenVO.hasxx && this.advenVO.WinCount > 2);
            Unit.ImageGray(Image_back, true);
            Image_back.sprite = Assets.getMazeIcon(this.api.NodeIcon, 1);

        }

    }

    public void advanceTime()
    {
        if (api != null && model.advenInfo != null && this.advenVO != null)
        {
            Image_mxz.gameObject.SetActive(api.ID == model.user.AdvenId);

            Image_normal.gameObject.SetActive(api.ID != model.user.AdvenId && model.user.AdvenId != 0);
            Image_index.gameObject.SetActive(api.ID == model.user.AdvenId);
            Image_select.gameObject.SetActive(api.ID == model.advenInfo.AdvenId);
            Image_NewLayer.gameObject.SetActive(this.advenVO.IsNew == 1);

            // The bars and event count show only when this node is not the user's current
            // adventure and WinCount is at least 3.
            Image_barBack.gameObject.SetActive(model.user.AdvenId != advenVO.CId && !(advenVO.WinCount < 3));
            Image_bar.gameObject.SetActive(model.user.AdvenId != advenVO.CId && !(advenVO.WinCount < 3));
            Text_eventcount.gameObject.SetActive(model.user.AdvenId != advenVO.CId && !(advenVO.WinCount < 3));

            // Image_normal shifts left to x 100 while the bar is shown and otherwise sits at 124.
            Image_normal.rectTransform.anchoredPosition = new Vector2(Image_barBack.IsActive() ? 100f : 124f, -107f);
            if (Image_bar.IsActive())
            {
                // The width is 83 scaled by one minus EventTime over EventAllTime, with the factor
                // capped at 1.
                Image_bar.GetComponent<RectTransform>().sizeDelta = new Vector2(83f * Math.Min(1, 1 - advenVO.EventTime / advenVO.EventAllTime), 8f);
            }

            // An eventTime of -1 shows a full 123-wide bar and the full-events text instead of a
            // countdown.
            if (model.eventTime == -1)
            {
                Image_timebar.GetComponent<RectTransform>().sizeDelta = new Vector2(123f, 8f);
                Text_time.text = "事件已满";
            }
            else
            {
                Text_time.text = TimeFormat.toMS(model.eventTime);
                Image_timebar.GetComponent<RectTransform>().sizeDelta = new Vector2(123f * (1 - (model.eventTime) / model.maxEventTime), 8f);
            }
        }

        float a = 255;
        // Below y 34 the brightness falls. At y 0 it is 63 + (192 - 34) = 221, and at y -158 or
        // lower it bottoms out at 63.
        if (this.transform.position.y < 34)//点击之类的判断改为连续滑动的位置判断
        {
            a = 63 + Math.Max(0, 192 - (34 - this.transform.position.y));
        }
        // Dividing by 255 maps the 63 to 255 range into Color's 0 to 1 channels.
        _back.r = a / 255;
        _back.g = a / 255;
        _back.b = a / 255;
        this.Image_back.color = _back;
    }


}
