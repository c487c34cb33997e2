/*
 * Confirms breaking down a piece of equipment. It shows the item in a lazily created EquipNode,
 * names it in its quality colour, and sets the price text from the item's Color.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert_EesolveEquip : AlertBase
{
    public Text Text_EquipName { get; set; }
    public Text Text_Price { get; set; }

    public Canvas EquipNode { get; set; }

    EquipNode equip;

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_EesolveEquip";
    }

    public void setData(EquipmentVO vo, System.Action callBack = null)
    {
        // The callback is kept in the base class's okCallBack.
        okCallBack = callBack;

        if (equip == null)
        {
            equip = EquipNode.gameObject.AddComponent<EquipNode>();
        }

        // EquipNode is created once and refilled on every setData.
        equip.SetData(vo);

        Text_EquipName.text = "确定分解<color=" + EquipTools.getEquipColor2(vo.Color) + ">" + vo.Name + "</color>?";

        // Color 1 to 6 map to 4, 8, 16, 24, 40 and 85; for example Color 3 shows "16". Any other
        // Color leaves Text_Price as it was from the last open.
        switch (vo.Color)
        {
            case 1:
                Text_Price.text = "4";
                break;
            case 2:
                Text_Price.text = "8";
                break;
            case 3:
                Text_Price.text = "16";
                break;
            case 4:
                Text_Price.text = "24";
                break;
            case 5:
                Text_Price.text = "40";
                break;
            case 6:
                Text_Price.text = "85";
                break;
        }
    }
}
