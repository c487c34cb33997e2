/*
 * Shows the result of a hero leaving: the hero card, its profession name, and the gains listed in
 * the JsonData result.
 */
#region

using LitJson;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_TuiYiReSult : AlertBase
{
    private HeroGroup hero;

    public Text Text_v1 { get; set; }

    public Text Text_v2 { get; set; }

    public Canvas Canvas_hero { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_TuiYiReSult";
    }

    public void setData(HeroVO vo, JsonData value)
    {
        // The HeroGroup is added on the first setData call and reused after that.
        if (hero == null)
        {
            hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        }

        HeroProfessionAPI cjob = Config.instance.getApiNode<HeroProfessionAPI>(vo.CId);
        string gains = string.Empty;
        // Only keys present in value are listed, each after two spaces, so the text begins with
        // spaces when Srp is absent.
        if (Unit.hasKey(value, "Srp"))
        {
            gains = gains + "科研点数+" + value["Srp"];
        }

        if (Unit.hasKey(value, "Iron"))
        {
            gains = gains + "  知识之晶+" + value["Iron"];
        }

        if (Unit.hasKey(value, "RetireCapacity"))
        {
            gains = gains + "  额外产能+" + value["RetireCapacity"];
        }

        hero.setData(vo, true);
        Text_v1.text = "<color=#238EBB>" + cjob.Name + "</color><color=#5A3C18>离开了你</color>";
        Text_v2.text = gains;
    }
}
