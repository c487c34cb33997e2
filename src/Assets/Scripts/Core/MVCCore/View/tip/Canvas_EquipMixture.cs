/*
 * Combined tip panel that lists base attributes on six property nodes, then fits enchantment names
 * into whatever is left of the first five text labels, with a sixth label kept for a fixed extra
 * text. Awake hides every label. setEquipmentData looks up the item's skin and equipment config
 * entries and rebuilds both parts on every call.
 */
using System.Collections.Generic;
using wage;
using UnityEngine;
using UnityEngine.UI;

public class Canvas_EquipMixture : MonoBehaviour
{
    private List<Text> textlist = new List<Text>();
    private List<EquipPropertyNode> plsit = new List<EquipPropertyNode>();
    public Text Text_fm1 { get; set; }
    public Text Text_fm2 { get; set; }
    public Text Text_fm3 { get; set; }
    public Text Text_fm4 { get; set; }
    public Text Text_fm5 { get; set; }
    public Text Text_fm6 { get; set; }

    public Canvas Canvas_sx1 { get; set; }
    public Canvas Canvas_sx2 { get; set; }
    public Canvas Canvas_sx3 { get; set; }
    public Canvas Canvas_sx4 { get; set; }
    public Canvas Canvas_sx5 { get; set; }
    public Canvas Canvas_sx6 { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
        plsit.Add(this.Canvas_sx1.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx2.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx3.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx4.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx5.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx6.gameObject.AddComponent<EquipPropertyNode>());

        textlist.Add(Text_fm1);
        textlist.Add(Text_fm2);
        textlist.Add(Text_fm3);
        textlist.Add(Text_fm4);
        textlist.Add(Text_fm5);
        textlist.Add(Text_fm6);

        for(int i=0;i<this.textlist.Count;i++)
        {
            this.textlist[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    ///  外部调用设置组件
    /// </summary>
    /// <param name="vo">装备vo</param>
    public void setEquipmentData(EquipmentVO vo)
    {
        // 获取装备皮肤API
        EquipSkinAPI api1 = Config.instance.getApiNode("aabef4974c875cdd487ca52e37dbaeaf", vo.MouldId) as EquipSkinAPI;
        // 获取装备API
        EquipmentAPI api2 = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", vo.CId) as EquipmentAPI;

        int attributeCount = EquipTools.setEquipmentAttribute(plsit, api1, api2);// 设置属性值

        int enchantmentCount = 0;

        // Labels are hidden again so rows from a previously shown item do not linger.
        for (int i=0;i<this.textlist.Count;i++)
        {
            this.textlist[i].gameObject.SetActive(false);
        }

        List<Text> flist = new List<Text>();

        // Attributes and enchantments share five rows: with 3 attributes only labels 3 and 4 take
        // enchantments, and with 5 or more none do.
        for(int a = attributeCount; a < 5; a++)
        {
            flist.Add(this.textlist[a]);
        }

        if (flist.Count > 0)
        {
            enchantmentCount = EquipTools.setEquipmentEnchantment(flist, vo);// 设置附魔值
        }

        // Example: 3 attributes plus 2 enchantments reach 5, so the sixth label is shown; the
        // attribute count can include stats beyond the six nodes.
        if (enchantmentCount + attributeCount >= 5)
        {
            Text_fm6.gameObject.SetActive(true);
            Text_fm6.text = "更多...";
        }
    }
}
