/*
 * Shows a newly gained hero or piece of equipment under a title. The display pieces are created
 * lazily, and only the one that matches the VO's type is shown. Closing it may also send the
 * new-player click event.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert_NewItem : AlertBase
{
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    HeroGroup hero;
    EquipNode equip;

    public Text titles { get; set; }
    public Canvas Canvas_hero { get; set; }
    public Canvas EquipNode { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_NewItem";
    }

    public void setData(VO vo, string title = "")
    {
        // Both displays are created on the first setData and reused later.
        if (hero == null)
        {
            hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        }

        if (equip == null)
        {
            equip = EquipNode.gameObject.AddComponent<EquipNode>();
        }

        // A HeroVO shows the hero and an EquipmentVO shows the equipment; any other VO, or null,
        // hides both but still sets the title.
        if (vo is HeroVO)
        {
            hero.setData(vo as HeroVO, true);
            hero.gameObject.SetActive(true);
            equip.gameObject.SetActive(false);
        }
        else if (vo is EquipmentVO)
        {
            equip.SetData(vo as EquipmentVO);
            hero.gameObject.SetActive(false);
            equip.gameObject.SetActive(true);
        }
        else
        {
            hero.gameObject.SetActive(false);
            equip.gameObject.SetActive(false);
        }
        titles.text = title;
    }

    /// <summary>
    /// The base close runs first. When user.NewValue is 4004 or 17004, View_NewPlayer.ClickTarget
    /// is then dispatched so that view can react to this close.
    /// </summary>
    public override void closeView()
    {
        base.closeView();
        if (model.user.NewValue == 4004)
        {
            wage.FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }

        if (model.user.NewValue == 17004)
        {
            wage.FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
    }
}
