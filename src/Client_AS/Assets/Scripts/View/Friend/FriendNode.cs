/*
 * Renders one friend row in the friend list scroll view. resetdate reads ModelData.Friendlist at
 * dataIndex, and setData shows the skin, name, online state and two numbers. The row's button
 * stores the friend in ModelData.FriendVO and opens View_FriendHeroList, which reads that field.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendNode: VerticalScrollNode
{
	private FriendVO vo;
	private HeroGroup hero;
	private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData> ();

	public Canvas Canvas_hero{get;set;}
	public Text Text_Name{get;set;}
	public Text Text_offLine{get;set;}
	public Text Text_onLine{get;set;}
	public Text Text_v1{get;set;}
	public Text Text_v2{get;set;}
	public Button Button_heros{get;set;}
	void Awake()
	{
		ViewMapping.mapping(this,gameObject);
		hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
		hero.setSkinID(0, false);
		Button_heros.onClick.AddListener (openHeroList);
	}

	public override void resetdate (bool force = false)
	{
		FriendVO temp = null;
		// An index past the list end yields null, and setData then hides the row.
		if (dataIndex < model.Friendlist.Count) {
			
			temp = model.Friendlist [dataIndex];
		} else {
			temp = null;
		}
		if (force) {
			setData (temp, force);
		}  else if (temp != vo) {
			setData (temp, false);
			
		}
	}
	public void setData(FriendVO vo, bool force = false)
	{		
		if (vo == null) {
			gameObject.SetActive (false);

		} else {
			gameObject.SetActive (true);
			// The same friend object is not redrawn unless force is set.
			if (!force && this.vo == vo)
			{
				return;
			}
			this.vo = vo;
			hero.setSkin (vo.Skin, false);
			Text_Name.text = vo.UserName;
			// IsOnline 0 shows the offline label and 1 the online label. Any other value hides
			// both.
			Text_offLine.gameObject.SetActive (vo.IsOnline == 0);
			Text_onLine.gameObject.SetActive (vo.IsOnline == 1);

			Text_v1.text = vo.Capacity.ToString ();
			Text_v2.text = vo.Point.ToString ();

		}
	}

	public void openHeroList()
	{
		// This must happen before opening, because View_FriendHeroList.onOpen reads FriendVO for
		// its title and request id.
		wage.FrameCore.instance.Model.getModel<ModelData> ().FriendVO = vo;
		wage.FrameCore.instance.View.openView<View_FriendHeroList> ();
	}

}
