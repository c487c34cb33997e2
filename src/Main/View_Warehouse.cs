/*
 * Warehouse window with SWORD, ARMOR, SHOES and ORBS tabs; it lists items as a grid and opens
 * View_EquipInfo for a clicked item. A tab's first visit sends an 8001 request. sendData records
 * which tabs have loaded, so later visits redraw from the model without a request, and isSend
 * blocks tab switches while a request is pending. Sale, cancel-sale, decompose and repair replies
 * all funnel into ServerData_8001 to redraw the current tab. The Image_th tab marks are set from
 * the reply's Mark array and hidden when their tab is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;
using System.Collections.Generic;
using LitJson;
public class View_Warehouse : ViewBase
{
    public View_Warehouse():base()
    {
    }

	/// <summary>
	/// One flag per tab, indexed by type - 1, so every WarehouseType value used here must be from 1
	/// to 4.
	/// </summary>
	private List<bool> sendData;
	List<VO> indexList;
	List<EquipmentNode> nodeList;
	List<EquipmentNode> nodePool;
	/// <summary>
	/// The window starts on the ORBS tab, whose list comes from model.MaterialList.
	/// </summary>
	private int type = WarehouseType.ORBS;
	private bool isSend = false;
	private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

	#region 自动生成
	public Button close  { get; set; }
	public Image Image_th1  { get; set; }
	public Image Image_th2  { get; set; }
	public Image Image_th3  { get; set; }
	public Image Image_th4  { get; set; }
	public Button Button_WQ  { get; set; }
	public Button Button_FJ  { get; set; }
	public Button Button_XZ  { get; set; }
	public Button Button_CL  { get; set; }
	public Image Image_WQ  { get; set; }
	public Image Image_FJ  { get; set; }
	public Image Image_XZ  { get; set; }
	public Image Image_CL  { get; set; }
	public Image Image_group  { get; set; }
	public Text Text_Count1  { get; set; }
	public Text Text_Count2  { get; set; }
	public Text Text_Count3  { get; set; }
	public Canvas NodeList  { get; set; }
	#endregion

	protected override void initialize ()
	{
		_waitSend = true;
		_LayerID = PanelLayer.POPUP_1;//面板基本层级
        uiPath = "UIRes/Warehouse/View_Warehouse";
	}

	protected override void onCreate()
	{
		nodeList = new List<EquipmentNode>();
		nodePool = new List<EquipmentNode>();

		formatTable(type);
		close.onClick.AddListener(closeView);
		EventTriggerListener.Get(Button_WQ.gameObject).onClick = TableClick;
		EventTriggerListener.Get(Button_FJ.gameObject).onClick = TableClick;
		EventTriggerListener.Get(Button_XZ.gameObject).onClick = TableClick;
		EventTriggerListener.Get(Button_CL.gameObject).onClick = TableClick;
	}

	void TableClick(GameObject go)
	{
		// Clicks are ignored while a request is outstanding, so the tab cannot change under a
		// pending reply.
		if (isSend) return;

		switch (go.name)
		{
			case "Button_WQ":
				formatTable(WarehouseType.SWORD);
				break;
			case "Button_FJ":
				formatTable(WarehouseType.ARMOR);
				break;
			case "Button_XZ":
				formatTable(WarehouseType.SHOES);
				break;
			case "Button_CL":
				formatTable(WarehouseType.ORBS);
				break;
		}

		// A tab that has already loaded redraws from the model with a null event, which leaves the
		// marks untouched.
		if (sendData[type - 1])
		{
			ServerData_8001(null);
		}else{
			callData();
		}
	}

	void formatTable(int value)
	{
		type = value;
		Button_WQ.gameObject.SetActive(value != WarehouseType.SWORD);
		Button_FJ.gameObject.SetActive(value != WarehouseType.ARMOR);
		Button_XZ.gameObject.SetActive(value != WarehouseType.SHOES);
		Button_CL.gameObject.SetActive(value != WarehouseType.ORBS);
		Image_WQ.gameObject.SetActive(value == WarehouseType.SWORD);
		Image_FJ.gameObject.SetActive(value == WarehouseType.ARMOR);
		Image_XZ.gameObject.SetActive(value == WarehouseType.SHOES);
		Image_CL.gameObject.SetActive(value == WarehouseType.ORBS);
		// Finds the mark property by name through reflection, so value 2 gives Image_th2, and
		// hides it once its tab is opened. A value with no such property makes GetProperty return
		// null and this line throw.
		var markImage = GetType().GetProperty("Image_th"+value).GetValue(this, null) as Image;
		markImage.gameObject.SetActive(false);
	}

	private void addServerEvent()
    {
        Core.addEvent("ServerData_5001", ServerData_5001);
        Core.addEvent("ServerData_5002", ServerData_5002);
        Core.addEvent("ServerData_8001", ServerData_8001);
        Core.addEvent("ServerData_8003", ServerData_8003);
        // Repair replies reuse the plain list refresh.
        Core.addEvent("ServerData_8004", ServerData_8001);
    }

    private void removeServerEvent()
    {
        Core.removeEvent("ServerData_5001", ServerData_5001);
        Core.removeEvent("ServerData_5002", ServerData_5002);
        Core.removeEvent("ServerData_8001", ServerData_8001);
        Core.removeEvent("ServerData_8003", ServerData_8003);
        Core.removeEvent("ServerData_8004", ServerData_8001);
    }

	protected override void onOpen()
	{
		addServerEvent();
		// Cached lists and load flags are reset on each open, so every tab fetches once again.
		model.EquipmentList.Clear();
		sendData = new List<bool> {false, false, false, false};
		callData();
	}

	protected override void onClose()
	{
		isSend = false;
		removeServerEvent();
	}

	void callData()
	{
		isSend = true;
		Core.call("8001", new Dictionary<string, string>(){
				{"type", type.ToString()}
			});
	}

	void ServerData_8001(FrameEvent evt)
	{
		isSend = false;

		// Only a real server event carries Mark data. Every mark is hidden first, then each tab
		// number in Mark is shown; for example, Mark [1,3] shows Image_th1 and Image_th3.
		if (evt != null)
		{
			Image_th1.gameObject.SetActive(false);
			Image_th2.gameObject.SetActive(false);
			Image_th3.gameObject.SetActive(false);
			Image_th4.gameObject.SetActive(false);
			if (Unit.hasKey(evt.data as JsonData, "Mark"))
			{
				var Mark = (evt.data as JsonData)["Mark"];
				for (int i = 0; i < Mark.Count; i++)
				{
					var markImage = GetType().GetProperty("Image_th"+Mark[i].ToString()).GetValue(this, null) as Image;
					markImage.gameObject.SetActive(true);
				}
			}
		}

		// Marks the current tab as loaded, including after sale, decompose and repair replies.
		sendData[type - 1] = true;
		indexList = getIndexList();
		Text_Count1.text = model.user.Shovel.ToString();
		Text_Count2.text = model.user.Iron.ToString();
		Text_Count3.text = model.user.Debris.ToString();
		Unit.setGridListData(indexList, nodeList, nodePool, "UIRes/warehouse/EquipmentNode", NodeList.transform, 4, 78, NodeClick, true);
		ShowView();
	}

	void NodeClick(VO vo)
	{
		// The clicked item is passed through model.EquipVO, which View_EquipInfo reads in onOpen.
		var model = FrameCore.instance.Model.getModel<ModelData>();
		model.EquipVO = vo as EquipmentVO;
		FrameCore.instance.openView<View_EquipInfo>();
	}

	/// <summary>
	/// 分解装备
	/// </summary>
	/// <param name="evt">Evt.</param>
	void ServerData_8003(FrameEvent evt)
	{
		ServerData_8001(evt);
		Core.Msg.addMsg("分解成功");
		// The info popup that sent the decompose request is closed after the list redraws.
		Core.closeView<View_EquipInfo>();
	}

	/// <summary>
	/// 出售装备成功
	/// </summary>
	/// <param name="evt">Evt.</param>
	void ServerData_5001(FrameEvent evt)
	{
		ServerData_8001(evt);
		Core.Msg.addMsg("出售成功");
	}

	/// <summary>
	/// 取消出售成功
	/// </summary>
	/// <param name="evt">Evt.</param>
	void ServerData_5002(FrameEvent evt)
	{
		ServerData_8001(evt);
		Core.Msg.addMsg("取消出售成功");
	}

	List<VO> getIndexList()
	{
		List<VO> List = new List<VO>();
		// The ORBS tab lists every material, and the other tabs filter equipment by type.
		if (type == WarehouseType.ORBS)
		{
			for (int i = 0; i < model.MaterialList.Count; i++)
			{
				List.Add(model.MaterialList[i]);
			}
		}else{
			for (int i = 0; i < model.EquipmentList.Count; i++)
			{
				if (model.EquipmentList[i].WarehouseType == type)
				{
					List.Add(model.EquipmentList[i]);
				}
			}
		}

		return List;
	}
}
