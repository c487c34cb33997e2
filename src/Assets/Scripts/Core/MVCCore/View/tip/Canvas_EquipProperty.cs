/*
 * Attribute-only tip panel with six property nodes built on the sx canvases. An item can be given
 * either as an equipment VO, whose skin entry is found by MouldId and equipment entry by CId, or
 * directly as the two config entries. Both routes fill the nodes through
 * EquipTools.setEquipmentAttribute.
 */
using System.Collections.Generic;
using wage;
using UnityEngine;
using UnityEngine.UI;

public class Canvas_EquipProperty : MonoBehaviour
{
    private List<EquipPropertyNode> plsit = new List<EquipPropertyNode>();

    public Canvas Canvas_sx1 { get; set; }
    public Canvas Canvas_sx2 { get; set; }
    public Canvas Canvas_sx3 { get; set; }
    public Canvas Canvas_sx4 { get; set; }
    public Canvas Canvas_sx5 { get; set; }
    public Canvas Canvas_sx6 { get; set; }

    void Awake()
    {
        // Properties are read right after mapping; each added node starts hidden until
        // setEquipmentAttribute fills it.
        ViewMapping.mapping(this, this.gameObject);
        plsit.Add(this.Canvas_sx1.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx2.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx3.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx4.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx5.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(this.Canvas_sx6.gameObject.AddComponent<EquipPropertyNode>());
    }

    /// <summary>
    ///  外部调用设置组件
    /// </summary>
    /// <param name="api1">皮肤api</param>
    /// <param name="api2">装备api</param>
    public void setAPIData(EquipSkinAPI api1,EquipmentAPI api2)
    {
        // With neither entry present, the call returns without touching the nodes, so they keep
        // whatever they showed before.
        if(api1 == null && api2 == null)
        {
            return;
        }

        EquipTools.setEquipmentAttribute(plsit, api1, api2);
    }

    /// <summary>
    ///  外部调用设置组件
    /// </summary>
    public void setEquipmentData(EquipmentVO vo)
    {
        // 获取装备皮肤API
        EquipSkinAPI api1 = Config.instance.getApiNode("aabef4974c875cdd487ca52e37dbaeaf",vo.MouldId) as EquipSkinAPI;
        // 获取装备API
        EquipmentAPI api2 = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", vo.CId) as EquipmentAPI;
        setAPIData(api1, api2);
    }
}
