/*
 * Renders one row of the hero list. resetdate picks the hero at dataIndex in model.heroList, and
 * setData fills in its stats, status label, formation and main markers, equipment icons and
 * countdown bar. A row past the end of the list, or with a null hero, is hidden. Clicking a shown
 * row stores that hero in the model and opens View_FromatHeroInfo.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FromatHeroNodes :VerticalScrollNode, IPointerClickHandler
{
	private bool isFromat;
	private HeroVO vo;
	[AutoFind]
	public Image Image_back { get; set;}
	[AutoFind]
	public Text Text_bt1 { get; set;}
	[AutoFind]
	public Text Text_bt2 { get; set;}
	[AutoFind]
	public Text Text_bt3 { get; set;}
	[AutoFind]
	public Text Text_bt4 { get; set;}
	[AutoFind]
	public Text Text_bt5 { get; set;}
	[AutoFind]
	public Text Text_bt6 { get; set;}
	[AutoFind]
	public Text Text_v1 { get; set;}
	[AutoFind]
	public Text Text_v2 { get; set;}
	[AutoFind]
	public Text Text_v3 { get; set;}
	[AutoFind]
	public Text Text_v4 { get; set;}
	[AutoFind]
	public Text Text_v5 { get; set;}
	[AutoFind]
	public Text Text_v6 { get; set;}
	[AutoFind]
	public Canvas Canvas_hero { get; set;}
	[AutoFind]
	public Image Image_CZTag { get; set;}
	[AutoFind]
	public Image Image_zhuli { get; set;}
	[AutoFind]
	public Image Image_zhuangbei1 { get; set;}
	[AutoFind]
	public Image Image_zhuangbei2 { get; set;}
	[AutoFind]
	public Image Image_zhuangbei3 { get; set;}
	[AutoFind]
	public Text Text_KDR { get; set;}
	[AutoFind]
	public Text Text_BKDR { get; set;}
	[AutoFind]
	public Image Image_JDTBack { get; set;}
	[AutoFind]
	public Image Image_JDTBar { get; set;}
	[AutoFind]
	public Text Text_Time { get; set;}
	private HeroGroup hero;
	private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
	void Awake ()
	{
		ViewMapping.mapping(this,gameObject);
		hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
		Image_JDTBack.gameObject.SetActive(false);
		Image_JDTBar.gameObject.SetActive(false);
		Text_Time.gameObject.SetActive(false);
	}

	public override void resetdate(bool force = false)
	{
		HeroVO value = null;
		if(dataIndex < model.heroList.Count){
			value = model.heroList[dataIndex];
		}else{
			value = null;
		}
		if(force){
			setData(value,force);
		}else{
			// Without force, the row is redrawn only when the hero reference changes; with force,
			// it is always redrawn.
			if( value != vo){
				setData(value);
			}
		}
	}

	public void setData(HeroVO vo,bool force = false)
	{
		if(vo == null){
			this.vo = null;
			gameObject.SetActive(false);
			return;
		}else{
			gameObject.SetActive(true);
			// The row is reactivated first, then a repeat of the same hero is skipped unless
			// forced.
			if(!force && this.vo == vo){
				return;
			}
			this.vo = vo;
			hero.setData(vo,true);
			HeroProfessionAPI api = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5",vo.CId) as HeroProfessionAPI;
			Text_v1.text = vo.Capacity.ToString();
			Text_v2.text = vo.BATK.ToString();
			Text_v3.text = vo.BHP.ToString();
			Text_v4.text = vo.BPower.ToString();
			Text_v5.text = vo.BWill.ToString();
			Text_v6.text = vo.BKeen.ToString();
			// Status 2 shows Text_BKDR, and any other status shows Text_KDR.
			Text_KDR.gameObject.SetActive(vo.Status != 2);
			Text_BKDR.gameObject.SetActive(vo.Status == 2);
			// Marked when any VO in View_FromatHeroList.formatList has this hero's Id; the flag is
			// kept for the click handler.
			isFromat = (View_FromatHeroList.formatList.Find((VO i) => { return i.getIntV("Id") == vo.Id;}) != null);
			Image_CZTag.gameObject.SetActive(isFromat);
			Image_zhuli.gameObject.SetActive(vo.IsMain>0);
			// All three equipment icons are cleared, then each item shows the icon for its sword,
			// armor or shoes type; any other type shows nothing.
			Image_zhuangbei1.gameObject.SetActive(false);
			Image_zhuangbei2.gameObject.SetActive(false);
			Image_zhuangbei3.gameObject.SetActive(false);
			for(int i=0 ; i<vo.EquipmentList.Count ; i++){
				EquipmentVO equipmentVO = EquipmentVO.createVO(vo.EquipmentList[i]);
				switch (equipmentVO.WarehouseType){
					case WarehouseType.SWORD:
						Image_zhuangbei1.gameObject.SetActive(true);
						break;
					case WarehouseType.ARMOR:
						Image_zhuangbei2.gameObject.SetActive(true);
						break;
					case WarehouseType.SHOES:
						Image_zhuangbei3.gameObject.SetActive(true);
						break;
				}
			}
			timeRun();
		}
    }

    public void OnPointerClick(PointerEventData eventData)
    {
		if(vo == null){
			return;
		}
		// The model fields are set before the view opens, and setFrameData runs after openView so
		// the view can be fetched.
		wage.FrameCore.instance.Model.getModel<ModelData>().HeroindexVO = vo;
		wage.FrameCore.instance.Model.getModel<ModelData>().FromatHeroType = 1;
		wage.FrameCore.instance.openView<View_FromatHeroInfo>();
		wage.FrameCore.instance.View.getView<View_FromatHeroInfo>().setFrameData(isFromat);
		// When NewValue is 5004 or 20004, View_NewPlayer.ClickTarget is also dispatched.
		if(model.user.NewValue==5004)
			wage.FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
		if(model.user.NewValue==20004)
			wage.FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }

	public void timeRun(){
		if(vo != null){
			// When MatingTime is zero or below, the bar, its back and the time text are hidden.
			Image_JDTBack.gameObject.SetActive(vo.MatingTime > 0);
			Image_JDTBar.gameObject.SetActive(vo.MatingTime > 0);
			Text_Time.gameObject.SetActive(vo.MatingTime > 0);
			Text_Time.text = "任教CD中" + TimeFormat.toHMS(vo.MatingTime);
			if(vo.MatingTime > 0){
				// The bar fills as time runs down, with width 172 * (1 - remaining / total) capped
				// at 172; 30 left of 120 gives 129.
				double width = 172 * (1-Convert.ToDouble(vo.MatingTime) / vo.MatingTimeAll);
				Image_JDTBar.GetComponent<RectTransform>().sizeDelta = new Vector2(Math.Min(172,(float)width),11);
			}
		}
	}
}
