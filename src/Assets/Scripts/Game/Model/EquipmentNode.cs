/*
 * Shows an equipment or material slot and reports clicks on equipment. Awake hides the count and
 * two of the tag images. SetData then sets every tag, the icons and a tip for the VO's type, and
 * stores the callback; OnPointerClick calls that callback only for equipment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using wage;

public class EquipmentNode : MonoBehaviour, IAudoLayoutNode, IPointerClickHandler
{
    public Image Image_EquipBack { get; set; }

    public Image Image_EquipIcon { get; set; }

    public Image Image_CSTag { get; set; }

    public Image Image_ZBTag { get; set; }
    public Image Image_SHTag { get; set; }
    public Text Image_Count { get; set; }

    private VO vo;

    private Action<VO> _callBack;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);

		Image_CSTag.gameObject.SetActive (false);
		Image_ZBTag.gameObject.SetActive (false);
		Image_Count.gameObject.SetActive (false);
    }

    public void SetData(VO vo,Action<VO> callBack=null)
    {
        this.vo = vo;
        _callBack = callBack;
        if (vo is EquipmentVO)
        {
            // For equipment, this clears any tip that a material left on the reused game object.
            // Materials add one keyed by 100001 and their CId.
            Tips.instance.removeTip(gameObject);
            // The CS tag shows only for Status 2 with no hero, and the ZB tag only for Status 0
            // with a non-zero HeroId. The SH tag shows when Durable is 0.
            Image_CSTag.gameObject.SetActive((vo as EquipmentVO).Status == 2 && (vo as EquipmentVO).HeroId == 0);
            Image_ZBTag.gameObject.SetActive((vo as EquipmentVO).Status == 0 && (vo as EquipmentVO).HeroId != 0);
            Image_SHTag.gameObject.SetActive((vo as EquipmentVO).Durable == 0);
            Image_Count.gameObject.SetActive(false);
            Image_EquipIcon.sprite = Assets.getEquipSprite(vo.getIntV("MouldId"));
            Image_EquipBack.sprite = Assets.getSprite("Assets/Resources/UIRes/warehouse/bg_ck" + (vo.getIntV("Color") + 6) + ".png");
        }
        else if (vo is MaterialVO)
        {
            Tips.instance.addTip(gameObject, 100001, (vo as MaterialVO).CId);
            Image_CSTag.gameObject.SetActive(false);
            Image_ZBTag.gameObject.SetActive(false);
            Image_SHTag.gameObject.SetActive(false);
            Image_Count.gameObject.SetActive(true);
            Image_Count.text = (vo as MaterialVO).Count.ToString();
            Image_EquipIcon.sprite = Assets.getMateriaSprite(vo.getIntV("CId"));
            Image_EquipBack.sprite = Assets.getSprite("Assets/Resources/UIRes/warehouse/bg_ck4.png");
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks do nothing before SetData runs, or when SetData got no callback. Each SetData
        // call replaces the callback, so passing none turns clicks off.
        if (vo == null || _callBack == null)
            return;
        // Material clicks land in the empty branch and are ignored. Any other VO is passed on,
        // cast to EquipmentVO.
        if (vo is MaterialVO)
        {
        }
        else
            _callBack(vo as EquipmentVO);
    }
}
