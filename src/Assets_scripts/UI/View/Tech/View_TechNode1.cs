/*
 * Shows one research node, taking its title, level text, icon and state images from a
 * ScienceNodeVO and its ScienceAPI config row in setData. Clicking a node that can be levelled
 * opens the level dialog, and confirming it calls "1102" with the node id. Clicking a locked node
 * looks up its prerequisite and broadcasts PlayNeedPoint, so the node with that Type plays a hint
 * animation. Every node subscribes to PlayNeedPoint in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

/// <summary>
/// 科技研发节点
/// </summary>
public class View_TechNode1 : MonoBehaviour
{
    private Animator animator;
    private int maxLv;
    private ScienceNodeVO nodevo;
    private ScienceAPI nodeapi;
    private ModelData _data = FrameCore.instance.Model.getModel<ModelData>();


    public Image Image_canLevel { get; set; }
    public Image Image_Back { get; set; }
    public Text Text_title { get; set; }
    public Image Image_icon { get; set; }
    public Image Image_lock { get; set; }
    public Text Text_txt { get; set; }

    private void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        animator = Image_Back.GetComponent<Animator>();
        // The animator stays off until playTipEffect starts it, and setData turns it off again on
        // each refresh.
        animator.enabled = false;
        EventTriggerListener.Get(gameObject).onClick = NodeClick;

        FrameCore.instance.addEvent("PlayNeedPoint", playTipEffect);
    }

    public void setData(ScienceNodeVO vo, ScienceAPI api)
    {
        animator.enabled = false;

        nodevo = vo;
        nodeapi = api;

        maxLv = Unit.getScienceMaxLV(nodeapi.Type);

        Text_title.text = nodeapi.Name;
        // The max check comes first, so a node at max level shows Max even when its type is 3.
        if (vo.lv == maxLv)
        {
            Text_txt.text = ("<color=#FFBF00>Max</color>");
        }
        else if (nodevo.type == 3)
        {
            Text_txt.text = (string.Empty);
        }
        else
        {
            Text_txt.text = "<color=#FFffff>" + vo.lv + "</color>" + " / " + maxLv;
        }

        Image_canLevel.gameObject.SetActive(vo.type == 1);
        Image_lock.gameObject.SetActive(vo.type == 3);
        Image_icon.gameObject.SetActive(vo.type != 3);

        Image_icon.sprite = Assets.getSprite("assets/resources/public/techicon/icon_jn2_" + nodeapi.Type + ".png");
    }

    private void NodeClick(GameObject go)
    {
        // Types 1, 2 and 4 open the level dialog; type 3 is the locked state shown with
        // Image_lock.
        if (nodevo.type == 1 || nodevo.type == 2 || nodevo.type == 4)
        {
            Alert.TechLevel(nodevo, LevelHandle);

            if (_data.user.NewValue == 13005)
            {
                FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
            }

        }
        else if (nodevo.type == 3)
        {
            // NeedID names the prerequisite row in the same config table that
            // View_TechPage1.getAPI reads.
            ScienceAPI api = Config.instance.getApiNode("039ca77ae38c6475dec5c793b3912a73", nodeapi.NeedID) as ScienceAPI;

            if (api != null)
            {
                FrameCore.instance.dispatchEvent("PlayNeedPoint", api.Type);
                FrameCore.instance.Msg.addMsg("此科技需要<color=#009DFF>" + api.Name + "</color>达到<color=#009DFF>Lv" + api.LV + "</color>后可升级");
            }
        }

    }

    private void playTipEffect(FrameEvent evt)
    {
        // Only the node whose config Type equals the broadcast prerequisite Type plays the hint,
        // restarting it from time 0 on layer 0.
        if ((int)evt.data == nodeapi.Type)
        {
            animator.enabled = true;
            animator.Play("TechLevelTip", 0, 0);
        }
    }

    private void LevelHandle()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("type", nodevo.id.ToString());
        FrameCore.instance.call("1102", data, null, null);


        if (_data.user.NewValue == 13006)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
    }
}
