/*
 * A popup listing the heroes of the friend held in ModelData.FriendVO, paged through request 4001
 * with that friend's id. Opening clears ModelData.FriendHerolist, subscribes to reply events and
 * requests 30 heroes. Reaching the bottom requests 5 more after the loaded count. 4001 replies
 * resize and refresh the rows. ServerData_5004 and UpFriendHeroList refresh them with the true
 * flag. timeRun forwards to every FriendHeroNode so the countdown bars advance.
 */
using UnityEngine;
using UnityEngine.UI;

public class View_FriendHeroList:ViewBase
{

	public VerticalScrollView scroll;
	private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData> ();
	public Text Text_Title{get;set;}
	public Image Image_group{get;set;}
	public Button Button_close{get;set;}

	protected override void initialize()
	{
		_LayerID = PanelLayer.POPUP_2;
		uiPath = "UIRes/Friend/View_FriendHeroList";
	}
	protected override void onCreate()
	{		
		
		GameObject prefab = ResourceManager.load("Assets/Resources/UIRes/Friend/FriendHeroNode.prefab") as GameObject;
		scroll = Image_group.gameObject.AddComponent<VerticalScrollView>();
		scroll.createNode<FriendHeroNode>(prefab,480f,scrollbottom);
		Button_close.onClick.AddListener(closeView);

		Core.addEvent ("ServerData_5004", UpHeroList);
		Core.addEvent ("UpFriendHeroList", UpHeroList);
	}
	
	private void addServerEvent()
	{
		Core.addEvent ("ServerData_5004", UpHeroList);
		Core.addEvent ("ServerData_4001", ServerData_4001);
	
	}
	
	private void removeServerEvent()
	{
		Core.removeEvent ("ServerData_5004", UpHeroList);
		Core.removeEvent ("ServerData_4001", ServerData_4001);
	}

	protected override void onOpen()
	{	
		
		model.FriendHerolist.Clear ();
		addServerEvent ();
		getNewData ();
		// FriendVO must already be set by FriendNode.openHeroList. The title is the friend's user
		// name followed by a fixed suffix.
		Text_Title.text = model.FriendVO.UserName + "的冒险者";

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
		// Read back by the reply handlers to pass to resetListSize.
		model.newFriendHero = newdata;
		int skip = 0;
		int take = 5;
		
		// Loaded count becomes the offset. For example, 30 heroes give skip 30 and take 5, and an
		// empty list gives skip 0 and take 30.
		skip = model.FriendHerolist.Count;
		if (skip == 0) {
			
			take = 30;
		}
		Core.call ("4001", new System.Collections.Generic.Dictionary<string, string>(){
			{"id",model.FriendVO.Id.ToString()},
			{"skip",skip.ToString()},
			{"take",take.ToString()}
		});
	}

	private void ServerData_4001(FrameEvent evt)
	{
		scroll.resetListSize (model.FriendHerolist.Count, model.newFriendHero);
		scroll.setNodeData ();
	}
	private void UpHeroList(FrameEvent evt)
	{
		scroll.resetListSize (model.FriendHerolist.Count, model.newFriendHero);
		// Unlike ServerData_4001, this passes true to setNodeData to ask for a forced row refresh.
		scroll.setNodeData (true);
	}

	public override void timeRun()
	{
		// The cast holds because every node comes from createNode<FriendHeroNode>.
		for (int i = 0; i < scroll.nodeList.Count; i++) {
			(scroll.nodeList [i] as FriendHeroNode).timeRun ();
		}
	}

}
