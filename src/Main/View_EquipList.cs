/*
 * Equipment picker for the current hero (model.HeroindexVO), limited to one slot given by the
 * static type, which callers set before opening. onOpen subscribes to server events, requests the
 * list with 8001, and remembers the item the hero already wears in that slot. The 8001 reply
 * builds the grid and selects an item, and setEquipInfo shows its details. A selected item
 * triggers a 4006 request whose callback compares the current and previewed hero attributes, and
 * the view is shown only after that (or at once when nothing is selected). Equip (8002) reruns
 * onOpen and repair (8004) redraws the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;
using System.Collections.Generic;
using System;
using LitJson;

public class View_EquipList : ViewBase
{
    public View_EquipList():base()
    {
    }

	/// <summary>
	/// Static, so it persists between openings and is set from outside to choose the slot.
	/// </summary>
	public static int type = WarehouseType.SWORD;

	EquipmentVO indexHeroEquip = null;
	/// <summary>
	/// Also static; it is cleared on each open and kept equal to model.EquipVO by setEquipInfo.
	/// </summary>
	public static EquipmentVO indexSelect;
	List<VO> indexList;
	HeroAttribute_EquipList Attribute;
	List<EquipmentNode2> nodeList;
	List<EquipmentNode2> nodePool;
	Canvas_EquipProperty property1;
	Canvas_EquipEnchantment property2;
	ModelData model = FrameCore.instance.Model.getModel<ModelData>();

	#region 自动生成
	public Button close  { get; set; }
	public Canvas HeroAttribute  { get; set; }
	public Image Image_group  { get; set; }
	public Image Image_empty  { get; set; }
	public Canvas NodeList  { get; set; }
	public Text Text_name  { get; set; }
	public Text Text_empty  { get; set; }
	public Text Text_EquipName  { get; set; }
	public Text Text_EquipName1  { get; set; }
	public Image Image_Bar  { get; set; }
	public Text Text_BarValue  { get; set; }
	public Canvas Canvas_EquipProperty  { get; set; }
	public Canvas Canvas_EquipEnchantment  { get; set; }
	public Button Button_ZB  { get; set; }
	public Button Button_XL  { get; set; }
	public Text Text_price  { get; set; }
	#endregion

	protected override void initialize ()
	{
		_EveryTime = true;
		_waitSend = true;
		_LayerID = PanelLayer.POPUP_2;//面板基本层级
        uiPath = "UIRes/Warehouse/View_EquipList";
	}

	protected override void onCreate()
	{
		nodeList = new List<EquipmentNode2>();
		nodePool = new List<EquipmentNode2>();

		close.onClick.AddListener(closeView);
		Attribute = this.HeroAttribute.gameObject.AddComponent<HeroAttribute_EquipList>();
		property1 = this.Canvas_EquipProperty.gameObject.AddComponent<Canvas_EquipProperty>();
		property2 = this.Canvas_EquipEnchantment.gameObject.AddComponent<Canvas_EquipEnchantment>();
		Button_ZB.onClick.AddListener(ZBClick);
		Button_XL.onClick.AddListener(XLClick);
		
	}

    private void addServerEvent()
    {
        Core.addEvent("ServerData_8001", ServerData_8001);
        Core.addEvent("ServerData_8002", ServerData_8002);
        Core.addEvent("ServerData_8004", ServerData_8004);
    }

    private void removeServerEvent()
    {
        Core.removeEvent("ServerData_8001", ServerData_8001);
        Core.removeEvent("ServerData_8002", ServerData_8002);
        Core.removeEvent("ServerData_8004", ServerData_8004);
    }

	protected override void onOpen()
	{
        addServerEvent();
		callData();
		Image_empty.gameObject.SetActive(false);
		setTitleName();

		indexSelect = null;
		indexHeroEquip = null;
		// If several equipped items match the slot, the last one in the hero's list wins.
		for (int i = 0; i < model.HeroindexVO.EquipmentList.Count; i++)
		{
			var vo = EquipmentVO.createVO(model.HeroindexVO.EquipmentList[i]);
			if (vo.WarehouseType == type)
			{
				indexHeroEquip = vo;
			}
		}
	}

	void setEquipInfo(EquipmentVO vo)
	{
		indexSelect = vo;
		model.EquipVO = vo;

		Text_EquipName.text = string.Empty;
		Text_EquipName1.text = string.Empty;

		// With no item, the details, bar and both buttons are hidden and both name texts stay
		// empty.
		property1.gameObject.SetActive(vo != null);
		property2.gameObject.SetActive(vo != null);
		Text_BarValue.gameObject.SetActive(vo != null);
		Image_Bar.gameObject.SetActive(vo != null);
		Button_ZB.gameObject.SetActive(vo != null);
		Button_XL.gameObject.SetActive(vo != null);

		if (vo != null)
		{
			Text_BarValue.text = "耐久度 "+ vo.Durable.ToString() +"/50";
			var size = Image_Bar.GetComponent<RectTransform>().sizeDelta;
			size.x = (float)System.Math.Min(1, vo.Durable *1.0/50) * 246f;
			Image_Bar.GetComponent<RectTransform>().sizeDelta = size;

			Text_EquipName.text = vo.Name;
			Text_EquipName.color = EquipTools.getEquipColor(vo.Color);
            property1.setEquipmentData(vo);
            property2.setEquipmentData(vo);
            // The label switches between unequip and equip depending on whether the item's HeroId
            // is this hero's.
            Button_ZB.GetComponentInChildren<Text>().text = vo.HeroId == model.HeroindexVO.Id ? "卸下" : "装备";
            Unit.ButtonEnabled(Button_XL, model.EquipVO.Durable != 50);
			Text_price.text =  (vo.RepairDebris <= model.user.Debris ? "<color=#00ff00>":"<color=#ff0000>") + vo.RepairDebris+"</color>";
            // The second name line joins the config level and name; for example, LV 3 gives "Lv3·"
            // followed by the name.
            Text_EquipName1.text = "Lv"+vo.api.LV + "·" + vo.api.Name;
			
		}

		// With no selection, the 4006 request is skipped and the hero is compared with itself.
		if (indexSelect == null)
		{
			Attribute.setData(model.HeroindexVO, model.HeroindexVO);
			ShowView();			
		}else{
			Core.call("4006", new Dictionary<string, string>()
			{
				{"hid", model.HeroindexVO.Id.ToString()},
				{"eid", indexSelect.Id.ToString()}
			}, setHeroPropertyInfo);
		}
	}

	protected override void onClose()
	{
		removeServerEvent();
	}

	void callData()
	{
		// Clears model.EquipmentList before requesting; the 8001 handler later filters it by type.
		model.EquipmentList.Clear();
		Core.call("8001", new Dictionary<string, string>(){
				{"type", type.ToString()}
			});
	}

	void ServerData_8001(FrameEvent evt)
	{
		indexList = getIndexList();
		Unit.setGridListData(indexList, nodeList, nodePool, "UIRes/warehouse/EquipmentNode2", NodeList.transform, 4, 82, NodeClick, true);
		// Image_empty is hidden in onOpen and shown again only for an empty slot.
		if (indexList.Count == 0)
		{
			Image_empty.gameObject.SetActive(true);
			setEmpty();
		}

		//如果英雄身上有穿该类别装备
		if (indexHeroEquip != null)
		{
			setEquipInfo(indexHeroEquip);
		}else{
			//有物品初始化第一个
			if (indexList.Count > 0) {
				// The as cast yields null for a non-equipment entry, which setEquipInfo treats as
				// no selection.
				setEquipInfo(indexList[0] as EquipmentVO);
			} else {
				setEquipInfo(null);
			}	
		}
	}

	void setHeroPropertyInfo()
	{
        // Runs as the 4006 callback: it compares the current hero with model.previewHero and then
        // shows the view.
        Attribute.setData(model.HeroindexVO, model.previewHero);
		ShowView();
	}

	void NodeClick(VO vo)
	{
		model.EquipVO = vo as EquipmentVO;
		setEquipInfo(model.EquipVO);
	}

	void ServerData_8002(FrameEvent evt)
	{
        Core.Msg.addMsg("操作成功");
        // After equipping, the decompose view is closed and onOpen reruns, requesting a fresh list
        // and reselecting the hero's item.
        Core.closeView<View_EesolveEquipInfo>();
		onOpen();
        // Tutorial step 9004 is advanced by dispatching ClickTarget.
        if (model.user.NewValue == 9004)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
	}

	/// <summary>
	/// 装备装备
	/// </summary>
	void ZBClick()
	{
		// Only an item whose HeroId is non-zero and differs from the current hero asks for
		// confirmation; otherwise 8002 is sent at once.
		if (model.EquipVO.HeroId != 0 && model.EquipVO.HeroId != model.HeroindexVO.Id)
		{
			var message = "这个装备已经在" + "<color=#ff0000>" +model.EquipVO.HeroName+ "</color>"+"身上装备,是否换到新的冒险者身上？";
			Alert.showTextAlert("提示", message, ZBEquipHandel, "好的");
		}else{
			ZBEquipHandel();
		}
	}

	void ZBEquipHandel()
	{
		Core.call("8002", new Dictionary<string, string>() {
                {"hid", model.HeroindexVO.Id.ToString()},
				{"eid", model.EquipVO.Id.ToString()}
            });
	}

	void XLClick()
	{
		if (model.EquipVO.RepairDebris > model.user.Debris)
		{
			Core.Msg.addMsg("碎片不足无法修理");
			return;
		}
		
		Core.call("8004", new Dictionary<string, string>(){
				{"id", model.EquipVO.Id.ToString()}
			});
	}

	void ServerData_8004(FrameEvent evt)
	{
		// Durability is set to the maximum of 50 locally, and the list is not re-requested.
		model.EquipVO.Durable = 50;
		setEquipInfo(model.EquipVO);
	}

	List<VO> getIndexList()
	{
		List<VO> List = new List<VO>();
		for (int i = 0; i < model.EquipmentList.Count; i++)
		{
			// Keeps only entries of the current slot, in model order.
			if (model.EquipmentList[i].WarehouseType == type)
			{
				List.Add(model.EquipmentList[i]);
			}
		}

		return List;
	}

	void setTitleName()
	{
		switch (type)
		{
			case WarehouseType.SWORD:
				Text_name.text = "武器";
				break;
			case WarehouseType.ARMOR:
				Text_name.text = "防具";
				break;
			case WarehouseType.SHOES:
				Text_name.text = "鞋子";
				break;
			case WarehouseType.ORBS:
				Text_name.text = "材料";
				break;
		}
	}

	void setEmpty()
	{
		switch (type)
		{
			case WarehouseType.SWORD:
				Text_empty.text = "暂时没有可使用的武器";
				break;
			case WarehouseType.ARMOR:
				Text_empty.text = "暂时没有可使用的防具";
				break;
			case WarehouseType.SHOES:
				Text_empty.text = "暂时没有可使用的鞋子";
				break;
			case WarehouseType.ORBS:
				Text_empty.text = "暂时没有可使用的材料";
				break;
		}
	}

	public override void advanceTime(int time)
	{
		// Forwards the frame tick to each node in nodeList.
		for (int i = 0; i < nodeList.Count;i++)
		{
			nodeList[i].advanceTime();
		}
	}

	public override void closeView ()
	{
		base.closeView ();
		// Closing at tutorial step 9005 advances the tutorial.
		if (model.user.NewValue == 9005)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
	}
}
