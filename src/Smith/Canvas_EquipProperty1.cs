/*
 * Shows an item's attribute panels. Awake maps its child canvases and attaches an
 * EquipPropertyNode to the first three. setAPIData passes those nodes to
 * EquipTools.setEquipmentAttribute and shows the fourth canvas only when more than three
 * attributes come back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Canvas_EquipProperty1 : MonoBehaviour 
{
    private List<EquipPropertyNode> plsit = new List<EquipPropertyNode>();
    public Canvas Canvas_sx1 { get; set; }//------技能
    public Canvas Canvas_sx2 { get; set; }//------装备上的附带宝石属性
    public Canvas Canvas_sx3 { get; set; }//------主属性等5个属性
    public Canvas Canvas_sx4 { get; set; }//------装备套装属性
    void Awake()
    {
        // Must run first: it fills the Canvas_sx properties used on the next lines.
        ViewMapping.mapping(this, gameObject);
        plsit.Add(Canvas_sx1.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(Canvas_sx2.gameObject.AddComponent<EquipPropertyNode>());
        plsit.Add(Canvas_sx3.gameObject.AddComponent<EquipPropertyNode>());
    }
    /// <summary>
    /// 设定装备API或装备皮肤api 
    /// </summary>
    /// <param name="api1"></param>
    /// <param name="api2"></param>
    public void setAPIData(EquipSkinAPI api1, EquipmentAPI api2)
    {
        if (api1 == null && api2 == null)
        {
            return;
        }
        int attributeCount = EquipTools.setEquipmentAttribute(plsit, api1, api2);
        // A count of 4 shows Canvas_sx4; a count of 3 or less hides it.
        Canvas_sx4.gameObject.SetActive(attributeCount > 3);
    }
    /// <summary>
    /// ----------设定装备实例数据
    /// </summary>
    /// <param name="vo"></param>
    public void setEquipmentData(EquipmentVO vo)
    {
        // The as casts give null when a node is not of that type, and if both end up null,
        // setAPIData does nothing.
        EquipSkinAPI api1 = Config.instance.getApiNode("aabef4974c875cdd487ca52e37dbaeaf", vo.MouldId) as EquipSkinAPI;
        EquipmentAPI api2 = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", vo.CId) as EquipmentAPI;
        setAPIData(api1, api2);
    }
}
