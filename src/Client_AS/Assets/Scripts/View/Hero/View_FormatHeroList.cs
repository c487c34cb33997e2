/*
 * A popup listing the player's heroes, paged through request 4001 with id −1 and the sort and
 * filter fields held in Model_Hero. Opening clears ModelData.heroList, subscribes to reply events
 * and HeroSortChange, then requests 30 heroes. Reaching the bottom requests 5 more after the
 * loaded count. A HeroSortChange event reruns onOpen, so the list restarts from the first page
 * with the new filter values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class View_FromatHeroList:ViewBase
{
	/// <summary>
	/// Static, so a list passed to setFromatList is shared by every instance and outlives the view.
	/// </summary>
	public static List<VO> formatList;

	public VerticalScrollView scroll;
	private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData> ();
	private Model_Hero modelhero=wage.FrameCore.instance.Model.getModel<Model_Hero>();

	public View_FromatHeroList()
	{
	}
	public Image Image_back{get;set;}
	public Image Image_group{get;set;}
	public Button Button_PaiXu{get;set;}
	protected override void initialize()
	{
		_LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/formation/View_FromatHeroList";
	}
	protected override void onCreate()
	{		

		GameObject prefab = ResourceManager.load("Assets/Resources/UIRes/formation/FormatHeroNode.prefab") as GameObject;
		scroll = Image_group.gameObject.AddComponent<VerticalScrollView>();
		scroll.createNode<FromatHeroNodes>(prefab,480f,scrollbottom);

		// Subscribed once at creation, separately from the handlers added on each open.
		Core.addEvent ("UpHeroList", UpHeroList);

        Button_PaiXu.onClick.AddListener(SearchClick);
	}

	private void addServerEvent()
	{
		Core.addEvent ("ServerData_4001", ServerData_4001);
		Core.addEvent ("ServerData_4007", ServerData_4007);
		wage.FrameCore.instance.addEvent("HeroSortChange", HeroSortChange);
		
	}
	
	private void removeServerEvent()
	{
		Core.removeEvent ("ServerData_4001", ServerData_4001);
		Core.removeEvent ("ServerData_4007", ServerData_4007);
		wage.FrameCore.instance.removeEvent("HeroSortChange", HeroSortChange);
	}

	protected override void onOpen()
	{	
       
		// Clearing makes the first request use skip 0 and take 30.
		model.heroList.Clear ();
		addServerEvent ();
		getNewData ();


		// Scrolling is turned off only when NewValue equals one of the two listed values. This is
		// rechecked on every open.
		Image_group.GetComponent<ScrollRect>().enabled = !(model.user.NewValue == 5004 || model.user.NewValue == 20004);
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
		// Read back in the 4001 and UpHeroList handlers to pass to resetListSize.
		model.heronewHero = newdata;
		int skip = 0;
		int take = 5;

		skip = model.heroList.Count;
		if (skip == 0) {

			take = 30;
		}
        // Sends id −1 with every sort and filter field from Model_Hero, so appended pages use the
        // same filter as the first page.
        wage.FrameCore.instance.call("4001", new Dictionary<string, string>(){
			{"skip",skip.ToString()},
			   { "take", take.ToString()},
            { "id", "-1" },
            {"sortid",modelhero.sortid.ToString()},
            {"skill",modelhero.skill},
            {"power",modelhero.power.ToString()},
            {"will",modelhero.will.ToString()},
            {"keen",modelhero.keen.ToString()},
            {"job",modelhero.job},
            {"gene1",modelhero.gene1.ToString()},
            { "gene2", modelhero.gene2.ToString() },
            { "ismain", modelhero.ismain.ToString() }
        });


	}


	private void UpHeroList(FrameEvent evt)
	{
		scroll.resetListSize (model.heroList.Count, model.heronewHero);
		scroll.setNodeData (true);
	}
	private void ServerData_4001(FrameEvent evt)
	{
		scroll.resetListSize (model.heroList.Count, model.heronewHero);
		scroll.setNodeData ();
	}
	/// <summary>
	/// Only redraws the existing rows and keeps the current list size.
	/// </summary>
	private void ServerData_4007 (FrameEvent evt)
	{

		scroll.setNodeData (true);
	}
	public override void timeRun()
	{
		// The cast holds because nodes are created with createNode<FromatHeroNodes>.
		for (int i = 0; i < scroll.nodeList.Count; i++) {
			(scroll.nodeList [i] as FromatHeroNodes).timeRun ();
		}
	}

	public void setFromatList(List<VO> value)
	{
		formatList = value;
	}

    void SearchClick()
    {
        wage.FrameCore.instance.openView<View_HeroSort>();
    }

    /// <summary>
    /// Resets through onOpen. The list is cleared, scroll enabling is rechecked and the first 30
    /// are requested with the new sort values.
    /// </summary>
    void HeroSortChange(FrameEvent e)
    {
        onOpen();
    }
}
