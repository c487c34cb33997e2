/*
 * Shows the pending rewards held in ModelData in a grid popup. onOpen builds nodes from
 * model.rewardList, sets the title and message, and flags a resize that advanceTime applies on the
 * next tick. onClose plays an effect for each reward, settles the gold entry, and clears the
 * model's reward list, title and message, so the model must be refilled before the next open. A
 * reward with ID 1000001 has its Count taken off user gold in onOpen (type 1) and added back in
 * onClose, so the gold total rises only when the popup closes.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_Reward : ViewBase
{
    /// <summary>
    /// Set by onOpen and cleared by the first advanceTime call after it, so the layout pass runs
    /// once per open.
    /// </summary>
    private bool resize;

    /// <summary>
    /// onClose reads nodeList[i] for reward i, which relies on the grid filling this list in
    /// rewardList order.
    /// </summary>
    private List<RewardNode> nodeList;

    private List<RewardNode> nodePool;

    public Image Image_Back { get; set; }

    public Text titles { get; set; }

    public Image Image_TxtBack { get; set; }

    public Text Text_Msg { get; set; }

    public Image Image_NodeGroup { get; set; }

    public Canvas RewardNodeGroup { get; set; }

    public Button close { get; set; }
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();


    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_Reward";
    }

    protected override void onCreate()
    {
        close.onClick.AddListener(closeView);
        nodeList = new List<RewardNode>();
        nodePool = new List<RewardNode>();
    }

    protected override void onOpen()
    {
        List<VO> vos = new List<VO>();
        for (int i = 0; i < model.rewardList.Count; i++)
        {
            if(model.rewardList[i].type == 1 && model.rewardList[i].ID==1000001)
            {
                model.user.Gold -= model.rewardList[i].Count;
            }
            vos.Add(model.rewardList[i]);
        }
        Unit.setGridListData(vos, nodeList, nodePool, "Public/Alerts/RewardNode",
            RewardNodeGroup.transform, 3, 66);
        titles.text = string.IsNullOrEmpty(model.rewardTitle) ? "获得物品" : model.rewardTitle;
        if (string.IsNullOrEmpty(model.rewardMsg))
        {
            Image_TxtBack.gameObject.SetActive(false);
        }
        else
        {
            Text_Msg.text = model.rewardMsg;
            Text_Msg.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            Image_TxtBack.gameObject.SetActive(true);
        }

        resize = true;
        if (model.user.NewValue == 3003)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 7003)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }

    public override void advanceTime(int time)
    {
        if (resize)
        {
            resize = false;
            Vector2 backSize = Image_Back.GetComponent<RectTransform>().sizeDelta;
            Vector3 groupPosition = Image_NodeGroup.GetComponent<RectTransform>().anchoredPosition;
            Vector2 txtBackSize = Image_TxtBack.GetComponent<RectTransform>().sizeDelta;
            // Layout is built downward from y = -220. With no message and four rewards, the group
            // sits at -220, h becomes -220 - 136 - 40 = -396, and the back height is -160 - (-396)
            // = 236. A message with a preferred height of 40 first lowers h by 48.
            int h = -220;

            if (!string.IsNullOrEmpty(model.rewardMsg))
            {
                h -= (int)Text_Msg.preferredHeight + 8;
            }

            groupPosition.y = h;

            h = h - (model.rewardList.Count > 3 ? 136 : 66) - 40;

            backSize.y = -160 - h;

            // The back never shrinks below 130.
            backSize.y = System.Math.Max(130, backSize.y);

            Image_Back.GetComponent<RectTransform>().sizeDelta = backSize;
            Image_TxtBack.GetComponent<RectTransform>().sizeDelta = txtBackSize;
            Image_NodeGroup.GetComponent<RectTransform>().anchoredPosition = groupPosition;
            // Vertical scrolling is on only for more than six rewards.
            Image_NodeGroup.GetComponent<ScrollRect>().vertical = model.rewardList.Count > 6 ? true : false;
        }
    }

    protected override void onClose()
    {
        // Type 2 flies icon kind 2 with effect 1. The 1000001 entry re-adds the Count removed in
        // onOpen. Everything else flies icon kind 3 with effect 3.
        for (int i = 0; i < model.rewardList.Count; i++)
        {
            if (model.rewardList[i].type == 2)
            {
                EffectManager.getInstance()
                    .RewardItemEffect(Assets.getIconUrl(2, model.rewardList[i].ID), nodeList[i].transform.position, 1);
            }
            else if (model.rewardList[i].ID==1000001)
            {
                model.user.Gold += model.rewardList[i].Count;
            }
            else
            {
                EffectManager.getInstance()
                    .RewardItemEffect(Assets.getIconUrl(3, model.rewardList[i].ID), nodeList[i].transform.position, 3);
            }
        }
        if (model.user.NewValue == 3004)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 7004)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 13004)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        model.rewardMsg = string.Empty;
        model.rewardTitle = string.Empty;
        model.rewardList.Clear();
    }
}
