/*
 * Popup for the single equipment item held in model.EquipVO. It shows durability, name, stats and
 * enchantments, and offers sell, decompose, repair or cancel-sale depending on the item's status.
 * Each button sends a server call, and the 5001, 5002 and 8004 replies rerun onOpen to redraw from
 * the model. Subscriptions are added in onOpen and removed in onClose. The decompose reply (8003)
 * is handled by View_Warehouse, which closes this view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using wage;
using LitJson;
using System;

public class View_EquipInfo : ViewBase
{
    public View_EquipInfo():base()
    {
    }

	private EquipNode equip;
	private Canvas_EquipProperty property1;
	private Canvas_EquipEnchantment property2;
	private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

	#region 自动生成
	public Text Text_EquipName  { get; set; }
	public Canvas EquipNode  { get; set; }
	public Image Image_SHTag  { get; set; }
	public Image Image_Bar  { get; set; }
	public Text Text_BarValue  { get; set; }
	public Canvas Canvas_EquipProperty  { get; set; }
	public Canvas Canvas_EquipEnchantment  { get; set; }
	public Button Button_ChuShou  { get; set; }
	public Button Button_FenJie  { get; set; }
	public Button Button_XiuLi  { get; set; }
	public Button Button_CancelCS  { get; set; }
	public Button close  { get; set; }
	public Text Text_pice  { get; set; }
	#endregion

	protected override void initialize ()
	{
		_LayerID = PanelLayer.POPUP_2;//面板基本层级
        uiPath = "UIRes/Warehouse/View_EquipInfo";
	}

	protected override void onCreate()
	{
		// Binds Text_pice to the repair button's child Text named "Text_price"; if none matches,
		// the property keeps its earlier value.
		Text[] vs = Button_XiuLi.GetComponentsInChildren<Text>();
		for (int i = 0; i < vs.Length; i++)
		{
			if (vs[i].name == "Text_price")
			{
				Text_pice = vs[i];
				break;
			}
		}

		// These controller components are attached once here and reused on every open.
		equip = this.EquipNode.gameObject.AddComponent<EquipNode>();
		property1 = this.Canvas_EquipProperty.gameObject.AddComponent<Canvas_EquipProperty>();
		property2 = this.Canvas_EquipEnchantment.gameObject.AddComponent<Canvas_EquipEnchantment>();

		close.onClick.AddListener(closeView);
		Button_FenJie.onClick.AddListener(FenJieClick);
		Button_ChuShou.onClick.AddListener(ChuShouClick);
		Button_XiuLi.onClick.AddListener(XiuLiClick);
		Button_CancelCS.onClick.AddListener(CancelCSClick);
	}

	protected override void onOpen()
	{
		Text_BarValue.text = "耐久度 "+ model.EquipVO.Durable.ToString() +"/50";
		var size = Image_Bar.GetComponent<RectTransform>().sizeDelta;
		// Durability out of 50 scales the 246-pixel bar, capped at full width. Durable 25 gives
		// 0.5 × 246 = 123, and Durable 60 gives 246.
		size.x = (float)System.Math.Min(1, model.EquipVO.Durable *1.0/50) * 246f;
		Image_Bar.GetComponent<RectTransform>().sizeDelta = size;

		equip.SetData(model.EquipVO, null);
		// Repair is disabled only at exactly 50 durability.
		Unit.ButtonEnabled(Button_XiuLi, model.EquipVO.Durable != 50);
		Image_SHTag.gameObject.SetActive(model.EquipVO.Durable == 0);
		Text_EquipName.text = model.EquipVO.Name;
		Text_EquipName.color = EquipTools.getEquipColor(model.EquipVO.Color);
		// The repair cost shows green when the user's Debris covers it and red otherwise.
		Text_pice.text =  (model.EquipVO.RepairDebris <= model.user.Debris ? "<color=#00ff00>":"<color=#ff0000>") + model.EquipVO.RepairDebris+"</color>";
		property1.setEquipmentData(model.EquipVO);
		property2.setEquipmentData(model.EquipVO);
		// Status 0 shows sell, decompose and repair, and status 2 shows only cancel-sale. Any
		// other status hides all four buttons.
		Button_ChuShou.gameObject.SetActive(model.EquipVO.Status == 0);
		Button_FenJie.gameObject.SetActive(model.EquipVO.Status == 0);
		Button_XiuLi.gameObject.SetActive(model.EquipVO.Status == 0);
		Button_CancelCS.gameObject.SetActive(model.EquipVO.Status == 2);

		Core.addEvent("ServerData_5001", ServerData_5001);
		// A cancel-sale reply refreshes the view the same way as a sale reply.
		Core.addEvent("ServerData_5002", ServerData_5001);
		Core.addEvent("ServerData_8004", ServerData_8004);
	}

	protected override void onClose()
	{
		Core.removeEvent("ServerData_5001", ServerData_5001);
		Core.removeEvent("ServerData_5002", ServerData_5001);
		Core.removeEvent("ServerData_8004", ServerData_8004);
	}

	private void FenJieClick()
	{
		// Decompose goes through a confirmation alert, and the 8003 request is sent only from its
		// callback.
		Alert.EesolveEquip(model.EquipVO, FenJieHandle);
	}

	private void FenJieHandle()
	{
		Core.call("8003", new Dictionary<string, string>()
		{
			{"id", model.EquipVO.Id.ToString()}
		});
	}

	void ChuShouClick()
	{
		Alert.SellItem(SellEquipHandel, "出售装备", 3);
	}

	void XiuLiClick()
	{
		// Affordability is checked before sending, so this path sends 8004 only when Debris covers
		// the cost.
		if (model.EquipVO.RepairDebris > model.user.Debris)
		{
			Core.Msg.addMsg("碎片不足无法修理");
			return;
		}

		Core.call("8004", new Dictionary<string, string>(){
				{"id", model.EquipVO.Id.ToString()}
			});
	}

	/// <summary>
	/// Callback from the sell alert with the chosen type and price; ptype is sent as "1".
	/// </summary>
	void SellEquipHandel(int type, int price)
	{
		Core.call("5001", new Dictionary<string, string>() {
				{"id", model.EquipVO.Id.ToString()},
				{"type", type.ToString()},
				{"ptype", "1"},
				{"price", price.ToString()}
			});
	}

	void ServerData_5001(FrameEvent evt)
	{
		onOpen();
	}

	void ServerData_8004(FrameEvent evt)
	{
		Core.Msg.addMsg("修理成功");
		onOpen();
	}

	void CancelCSClick()
	{
		Core.call("5002", new Dictionary<string, string>()
			{
				{"id", model.EquipVO.Id.ToString()},
				{"ptype", "1"}
			});
	}
}
