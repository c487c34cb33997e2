/*
 * Shows one enchantment line (icon, name with level, and value) looked up from config by
 * enchantment type. It hides itself in Awake after binding its child widgets, and
 * View_SMithForging shows it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class View_SMithForgingNode : MonoBehaviour
{
    public Text Text_fm { get; set; }
    public Image Image_icon { get; set; }
    public Text Text_value { get; set; }
    public bool hasdata;

    private void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
        this.gameObject.SetActive(false);
    }

    public void setData(int fmtype, int fmvalue, int fmlv)
    {
        // hasdata is set even when the config lookup fails, so the node still counts as filled.
        hasdata = true;
        EnchantmentNameAPI api = Config.instance.getApiNode("5131f21e9bda9d8b201b6ec16780f1a8", fmtype) as EnchantmentNameAPI;
        if (api != null)
        {
            Image_icon.sprite = Assets.getSprite("Assets/Resources/UIRes/warehouse/" + api.Icon + ".png");
            Text_fm.text = api.Name2 + "Lv" + fmlv;
            Text_value.text = "+" + fmvalue;
        }
        else
        {
            Debug.Log("出错：" + fmtype);
        }
    }
}
