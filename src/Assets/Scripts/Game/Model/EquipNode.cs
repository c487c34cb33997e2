/*
 * Shows one slot for either equipment or a material, taken from a VO. SetData checks whether the
 * VO is an EquipmentVO or a MaterialVO and picks the icon, background and tag images to match; any
 * other VO leaves the slot unchanged. Awake runs ViewMapping.mapping on the component and its game
 * object before SetData is used.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;
using System;

public class EquipNode : MonoBehaviour, IAudoLayoutNode
{
    public Image Image_EquipBack { get; set; }

    public Image Image_EquipIcon { get; set; }

    public Text Image_Count { get; set; }

    public Image Image_ZBTag { get; set; }
    public Image Image_SHTag { get; set; }
    private VO vo;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void SetData(VO vo, Action<VO> callBack = null)
    {
        this.vo = vo;
        if (vo is EquipmentVO)
        {
            Image_Count.gameObject.SetActive(false);
			// The two tag images are null-checked, so the slot still works where they are absent;
			// Image_Count has no such check.
			if (Image_SHTag != null) {
				Image_SHTag.gameObject.SetActive ((vo as EquipmentVO).Durable == 0);
			}
			if (Image_ZBTag != null) {
				Image_ZBTag.gameObject.SetActive ((vo as EquipmentVO).HeroId != 0&&(vo as EquipmentVO).Status == 0 );
			}
			Image_EquipIcon.sprite = Assets.getEquipSprite(vo.getIntV("MouldId"));
			// The background index is Color plus 6, so Color 1 loads bg_ck7.png. Materials use
			// bg_ck4.png instead.
			Image_EquipBack.sprite = Assets.getSprite("Assets/Resources/UIRes/warehouse/bg_ck" + ((vo as EquipmentVO).Color + 6) + ".png");
        }
        else if (vo is MaterialVO)
        {
            Image_Count.gameObject.SetActive(true);
			if (Image_SHTag != null) {
				 Image_SHTag.gameObject.SetActive(false);
			}
			if (Image_ZBTag != null) {
				Image_ZBTag.gameObject.SetActive(false);
			}
			Image_Count.text = (vo as MaterialVO).Count.ToString();
			Image_EquipIcon.sprite = Assets.getMateriaSprite(vo.getIntV("CId"));
			Image_EquipBack.sprite = Assets.getSprite("Assets/Resources/UIRes/warehouse/bg_ck4.png");

        }
    }

}
