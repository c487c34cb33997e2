/*
 * Enchantment panel for an equipment tip. Awake pairs five text labels with five property nodes
 * built on the FMV canvases. setEquipmentData hands both lists to
 * EquipTools.setEquipmentEnchantment, so enchantment slot i fills label i and node i.
 */
using System.Collections.Generic;
using wage;
using UnityEngine;
using UnityEngine.UI;

public class Canvas_EquipEnchantment : MonoBehaviour
{
    private List<Text> textlist = new List<Text>();
    private List<EquipPropertyNode> plsit = new List<EquipPropertyNode>();

    public Text Text_fm1 { get; set; }
    public Text Text_fm2 { get; set; }
    public Text Text_fm3 { get; set; }
    public Text Text_fm4 { get; set; }
    public Text Text_fm5 { get; set; }

    public Canvas Canvas_FMV1 { get; set; }
    public Canvas Canvas_FMV2 { get; set; }
    public Canvas Canvas_FMV3 { get; set; }
    public Canvas Canvas_FMV4 { get; set; }
    public Canvas Canvas_FMV5 { get; set; }

    void Awake()
    {
        // The Text_ and Canvas_ properties are read right after this call, so they must be
        // assigned by then; each added EquipPropertyNode hides its own object on Awake until it is
        // filled.
        ViewMapping.mapping(this, this.gameObject);

        plsit.Add(this.Canvas_FMV1.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_FMV2.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_FMV3.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_FMV4.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_FMV5.gameObject.AddComponent<EquipPropertyNode>());

        textlist.Add(Text_fm1);
        textlist.Add(Text_fm2);
        textlist.Add(Text_fm3);
        textlist.Add(Text_fm4);
        textlist.Add(Text_fm5);
    }

    /// <summary>
    ///  外部调用设置组件
    /// </summary>
    /// <param name="vo">装备vo</param>
    public void setEquipmentData(EquipmentVO vo)
    {
        EquipTools.setEquipmentEnchantment(textlist, vo, plsit);
    }
}
