using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using wage;

public class EquipmentNode2 : MonoBehaviour, IAudoLayoutNode, IPointerClickHandler
{
    public Image Image_Select { get; set; }
    public Image Image_EquipBack { get; set; }

    public Image Image_EquipIcon { get; set; }

    public Image Image_CSTag { get; set; }

    public Image Image_ZBTag { get; set; }
    public Image Image_SHTag { get; set; }
    public Text Image_Count { get; set; }

    public Image Image_zbname { get; set; }

	public Text Text_zbname {get;set;}


    private wage.VO vo;

    private Action<VO> _callBack;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);

        Image_CSTag.gameObject.SetActive(false);
        Image_ZBTag.gameObject.SetActive(false);
        Image_Count.gameObject.SetActive(false);


        Image_zbname.gameObject.SetActive(false);
    }

    public void SetData(wage.VO vo, Action<VO> callBack = null)
    {
        this.vo = vo;
        _callBack = callBack;
        if (vo is wage.EquipmentVO)
        {
            Tips.instance.removeTip(gameObject);
            Image_CSTag.gameObject.SetActive((vo as wage.EquipmentVO).Status == 2 && (vo as wage.EquipmentVO).HeroId == 0);
            Image_ZBTag.gameObject.SetActive((vo as wage.EquipmentVO).Status == 0 && (vo as wage.EquipmentVO).HeroId != 0);
            Image_SHTag.gameObject.SetActive((vo as wage.EquipmentVO).Durable == 0);
            Image_Count.gameObject.SetActive(false);
            Image_EquipIcon.sprite = Assets.getEquipSprite(vo.getIntV("MouldId"));
            Image_EquipBack.sprite = Assets.getSprite("Assets/Resources/UIRes/warehouse/bg_ck" + (vo.getIntV("Color") + 6) + ".png");
			Image_zbname.gameObject.SetActive(true);
				Text_zbname.text="Lv"+(vo as wage.EquipmentVO).api.LV+"·"+(vo as wage.EquipmentVO).api.Name;

        }
        else if (vo is wage.MaterialVO)
        {
            Tips.instance.addTip(gameObject, 100001, (vo as wage.MaterialVO).CId);
			Image_Select.gameObject.SetActive(false);
            Image_CSTag.gameObject.SetActive(false);
            Image_ZBTag.gameObject.SetActive(false);
            Image_SHTag.gameObject.SetActive(false);
            Image_Count.gameObject.SetActive(true);
            Image_Count.text = (vo as wage.MaterialVO).Count.ToString();
            Image_EquipIcon.sprite = Assets.getMateriaSprite(vo.getIntV("CId"));
            Image_EquipBack.sprite = Assets.getSprite("Assets/Resources/UIRes/warehouse/bg_ck4.png");

			Image_zbname.gameObject.SetActive(false);
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (vo == null || _callBack == null)
            return;
        if (vo is wage.MaterialVO)
        {
        }
        else
            _callBack((wage.EquipmentVO)(vo as wage.EquipmentVO));
    }
	public void advanceTime(){

		if (View_EquipList.indexSelect != null && vo is wage.EquipmentVO && (vo as wage.EquipmentVO).Id == View_EquipList.indexSelect.Id) {
			Image_Select.gameObject.SetActive (true);
		} else {
			Image_Select.gameObject.SetActive (false);
		}
	}
}
