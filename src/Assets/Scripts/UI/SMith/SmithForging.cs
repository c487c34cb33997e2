/*
 * Plays the forging animation for model.ForgeEquip and reveals its enchantments one at a time.
 * onOpen packs the enchantment slots into up to five node components and starts the Animator loop
 * by setting "ptype" to true. The animation then calls playEnd through the AnimationEvent
 * component with a type code. Code 3 shows the current node and code 1 moves on, ending the loop
 * when no node remains. Code 4 starts a brightness pulse that advanceTime drives, and code 2
 * closes this view and opens View_SMithComplete.
 */
using System.Collections.Generic;
using UnityEngine;
using wage;
using UnityEngine.UI;

public class View_SMithForging : ViewBase
{
    public Image Image_EquipIcon { get; set; }
    public Canvas Canvas_FM1 { get; set; }
    public Canvas Canvas_FM2 { get; set; }
    public Canvas Canvas_FM3 { get; set; }
    public Canvas Canvas_FM4 { get; set; }
    public Canvas Canvas_FM5 { get; set; }

    public Animator animator;
    /// <summary>
    /// Brightness phase read by advanceTime: 0 is idle, 1 is brightening and 2 is dimming.
    /// </summary>
    private int openstate = 0;
    private int fmindex = 0;
    private View_SMithForgingNode indexnode;

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    protected override void initialize()
    {
        this._LayerID = PanelLayer.POPUP_3;
        this.uiPath = "UIRes/SMith/View_SMithForging";
    }

    protected override void onCreate()
    {
        fmlist.Add(Canvas_FM1.gameObject.AddComponent<View_SMithForgingNode>());
        fmlist.Add(Canvas_FM2.gameObject.AddComponent<View_SMithForgingNode>());
        fmlist.Add(Canvas_FM3.gameObject.AddComponent<View_SMithForgingNode>());
        fmlist.Add(Canvas_FM4.gameObject.AddComponent<View_SMithForgingNode>());
        fmlist.Add(Canvas_FM5.gameObject.AddComponent<View_SMithForgingNode>());
        animator = gameObject.GetComponent<Animator>();
        AnimationEvent aev = gameObject.GetComponent<AnimationEvent>();
        if(aev != null)
        {
            aev.action = playEnd;
        }
    }

    private void playEnd(int type)
    {
        switch (type)
        {
            case 1:
                // Moves to the next node. Once fmindex reaches a node without data, or reaches 5,
                // clearing ptype lets the animator leave its reveal loop. With two enchantments,
                // fmindex 1 keeps the loop going and fmindex 2 lands on a node with hasdata false.
                fmindex++;
                if (fmindex < 5)
                {
                    indexnode = fmlist[fmindex];
                    if (!indexnode.hasdata)
                    {
                        indexnode = null;
                        animator.SetBool("ptype", false);
                    }
                }
                else
                {
                    animator.SetBool("ptype", false);
                }
                break;
            case 2:
                animator.StopPlayback();
                closeView();
                Core.openView<View_SMithComplete>();
                if(model.user.NewValue == 8005)
                {
                    FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
                }
                break;
            case 3:
                // indexnode is null once the loop has ended, so a code 3 arriving after that shows
                // nothing.
                if(indexnode!= null)
                {
                    indexnode.gameObject.SetActive(true);
                }
                break;
            case 4:
                openstate = 1;
                break;
        }
    }


    protected override void onOpen()
    {
        openstate = 0;
        bright = 1;
        fmindex = 0;
        // The walk restarts at the first node on every open, and bright restarts at 1, the level
        // advanceTime dims back down to.
        indexnode = fmlist[fmindex];
        setEquipmentEnchantment(FrameCore.instance.Model.getModel<ModelData>().ForgeEquip);
        EquipmentAPI api = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", FrameCore.instance.Model.getModel<ModelData>().ForgeEquip.CId) as EquipmentAPI;

        Image_EquipIcon.sprite = Assets.getSprite("Assets/Resources/UIRes/SMith/icon_" + api.Type + ".png");
        Image_EquipIcon.sprite = Assets.getEquipSprite(model.ForgeEquip.getIntV("MouldId"));
        animator.SetBool("ptype", true);
    }

    private List<View_SMithForgingNode> fmlist = new List<View_SMithForgingNode>();

    /// <summary>
    /// Hides every node, then fills nodes in order from the non-zero FmType slots, skipping empty
    /// slots so the filled nodes stay consecutive. For example, FmType1 3, FmType2 0 and FmType3 7
    /// put slot 1 in node 0 and slot 3 in node 1, leaving index at 2. Nodes from index onward get
    /// hasdata false so playEnd stops there; filled nodes stay hidden until code 3 shows them.
    /// </summary>
    private void setEquipmentEnchantment(EquipmentVO vo)
    {
        for(int i = 0; i < fmlist.Count; i++)
        {
            fmlist[i].gameObject.SetActive(false);
        }
        if(vo == null)
        {
            return;
        }
        int index = 0;
        if(vo.FmType1 > 0 && fmlist.Count > index)
        {
            fmlist[index].setData(vo.FmType1, vo.FmValue1, vo.FmLV1);
            index++;
        }
        if (vo.FmType2 > 0 && fmlist.Count > index)
        {
            fmlist[index].setData(vo.FmType2, vo.FmValue2, vo.FmLV2);
            index++;
        }
        if (vo.FmType3 > 0 && fmlist.Count > index)
        {
            fmlist[index].setData(vo.FmType3, vo.FmValue3, vo.FmLV3);
            index++;
        }
        if (vo.FmType4 > 0 && fmlist.Count > index)
        {
            fmlist[index].setData(vo.FmType4, vo.FmValue4, vo.FmLV4);
            index++;
        }
        if (vo.FmType5 > 0 && fmlist.Count > index)
        {
            fmlist[index].setData(vo.FmType5, vo.FmValue5, vo.FmLV5);
            index++;
        }
        for(int i = index; i < fmlist.Count; i++)
        {
            fmlist[i].hasdata = false;
        }
    }

    private float bright = 1;
    public override void advanceTime(int time)
    {
        switch (openstate)
        {
            case 1:
                // bright climbs 0.008 per time unit, so going from 1 to 5 takes 500 units. Dimming
                // at 0.004 then takes 1000 units back to 1, where the phase returns to idle.
                bright += (float)0.008 * time;
                Image_EquipIcon.material.SetFloat("_Bright", bright);
                if(bright >= 5)
                {
                    openstate = 2;
                }
                break;
            case 2:
                bright -= (float)0.004 * time;
                Image_EquipIcon.material.SetFloat("_Bright", bright);
                if (bright <= 1)
                {
                    openstate = 0;
                }
                break;

        }
    }
}
