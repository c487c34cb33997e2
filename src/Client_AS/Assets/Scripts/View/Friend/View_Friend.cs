/*
 * A popup friend list that pages friends from the server through request 6003. Opening clears
 * ModelData.Friendlist, subscribes to ServerData_6003 and asks for the first 30 entries. Reaching
 * the bottom asks for 5 more, starting after the loaded count. Each reply resizes the scroll view
 * to the list count, refreshes the rows and shows the panel. The reply handler is removed on
 * close.
 */
using UnityEngine;
using UnityEngine.UI;

public class View_Friend:ViewBase
{

	public VerticalScrollView scroll;
	private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData> ();
	public Text Text_ID{get;set;}
	public Button Button_add{get;set;}
	public Button Button_close{get;set;}
	public Image Image_group{get;set;}

	protected override void initialize()
	{
		_waitSend = true;
		_LayerID = PanelLayer.POPUP_1;
		uiPath = "UIRes/Friend/View_Friend";
	}
	protected override void onCreate()
	{		
		
		GameObject prefab = ResourceManager.load("Assets/Resources/UIRes/Friend/FriendNode.prefab") as GameObject;
		scroll = Image_group.gameObject.AddComponent<VerticalScrollView>();
		// scrollbottom is handed to the scroll view as the trigger for loading the next page.
		scroll.createNode<FriendNode>(prefab,440f,scrollbottom);
		Button_add.onClick.AddListener (addFriend);
		Button_close.onClick.AddListener(closeView);
	}
	
	private void addServerEvent()
	{
		Core.addEvent ("ServerData_6003", ServerData_6003);

	}
	
	private void removeServerEvent()
	{
		Core.removeEvent ("ServerData_6003", ServerData_6003);

	}

	protected override void onOpen()
	{	
		
		// Clearing first makes skip 0, so the opening request takes 30.
		model.Friendlist.Clear ();
		addServerEvent ();
		getNewData ();
		Text_ID.text = Common.uid;


	}
	protected override void onClose()
	{
		
		removeServerEvent ();
	}
	
	private void scrollbottom()
	{
		getNewData (true);
	}
	
	private void getNewData(bool newdata = false)
	{
		// Kept in the model so the reply handler can tell resetListSize whether this page was
		// appended.
		model.newFriend = newdata;
		int skip = 0;
		int take = 5;
		
		// With 30 friends loaded, a bottom scroll sends skip 30 and take 5.
		skip = model.Friendlist.Count;
		if (skip == 0) {
			
			take = 30;
		}
		Core.call ("6003", new System.Collections.Generic.Dictionary<string, string>(){
			{"skip",skip.ToString()},
			{"take",take.ToString()}
		});
	}

	private void ServerData_6003(FrameEvent evt)
	{
		scroll.resetListSize (model.Friendlist.Count, model.newFriend);
		scroll.setNodeData ();
		ShowView ();
	}

	private void addFriend()
	{
		Alert.AddFriend ();
	}
}
