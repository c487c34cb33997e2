/*
 * Renders one row of a friend's hero list inside a vertical scroll view. The scroll view sets
 * dataIndex and calls resetdate, which reads the matching HeroVO from the shared
 * ModelData.FriendHerolist and passes it to setData. setData switches the state canvases, tags and
 * price visuals, then calls timeRun to draw the countdown. View_FriendHeroList.timeRun calls each
 * node's timeRun again so the bar and time text follow vo.MatingTime. Clicking the row builds a
 * TrainHeroVO, stores it in ModelData.MarketNodeVO and only then opens View_MarketInfo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FriendHeroNode: VerticalScrollNode, IPointerClickHandler
{
	/// <summary>
	/// Last hero drawn. resetdate and setData compare it by reference to skip redrawing the same
	/// object.
	/// </summary>
	private HeroVO vo;
	private HeroGroup hero;
	/// <summary>
	/// Resolved once when the component is created. It is the same ModelData the list views fill.
	/// </summary>
	private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData> ();

	public Image Image_back{get;set;}
	public Text Text_bt1{get;set;}
	public Text Text_bt2{get;set;}
	public Text Text_bt3{get;set;}
	public Text Text_bt4{get;set;}
	public Text Text_bt5{get;set;}
	public Text Text_bt6{get;set;}
	public Text Text_v1{get;set;}
	public Text Text_v2{get;set;}
	public Text Text_v3{get;set;}
	public Text Text_v4{get;set;}
	public Text Text_v5{get;set;}
	public Text Text_v6{get;set;}
	public Canvas Canvas_hero{get;set;}
	public Image Image_ZHTag{get;set;}
	public Image Image_RJTag{get;set;}
	public Canvas State_1{get;set;}
	public Text Text_Name{get;set;}
	public Text Text_KDR{get;set;}
	public Text Text_BKDR{get;set;}
	public Canvas State_2{get;set;}
	public Image Image_JbBack{get;set;}
	public Image Image_XzBack{get;set;}
	public Text Text_daishu{get;set;}
	public Text Text_price{get;set;}
	public Canvas State_3{get;set;}
	public Image Image_JDTBar{get;set;}
	public Text Text_Time{get;set;}
	void Awake()
	{
		// Fills the UI properties from child objects. It must come before the next line, which
		// needs Canvas_hero to be set.
		ViewMapping.mapping(this,gameObject);
		hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
	}

	public override void resetdate (bool force = false)
	{
		HeroVO temp = null;
		// An index past the end yields null, which hides the node. For example, with 7 heroes the
		// node at dataIndex 7 is deactivated.
		if (dataIndex < model.FriendHerolist.Count) {
			
			temp = model.FriendHerolist [dataIndex];
		} else {
			temp = null;
		}
		// force redraws even when the same HeroVO is still bound. Otherwise only a different
		// reference triggers setData.
		if (force) {
			setData (temp, force);
		}  else if (temp != vo) {
			setData (temp, false);
			
		}
	}
	public void setData(HeroVO vo, bool force = false)
	{		
		if (vo == null) {
			gameObject.SetActive (false);

		} else {
			gameObject.SetActive (true);
			// The node is activated before this early return, so a node hidden earlier reappears
			// even when its data is unchanged.
			if (!force && this.vo == vo)
			{
				return;
			}
			this.vo = vo;
			hero.setData (vo, true);
			HeroProfessionAPI api = Config.instance.getApiNode ("1a303c53321fa6c0c2481f125f9e3ea5", vo.CId) as HeroProfessionAPI;

			// These states can overlap. Status 0 with MatingTime 5 shows State_1 and State_3.
			// Status 2 with MatingTime 0 shows State_1 and State_2. Status 1 with MatingTime 5
			// shows only State_3.
			State_1.gameObject.SetActive (vo.Status == 0||vo.MatingTime == 0);
			State_2.gameObject.SetActive (vo.Status == 2);
			State_3.gameObject.SetActive (vo.MatingTime > 0);

			Text_v1.text = vo.Capacity.ToString ();
			Text_v2.text = vo.BATK.ToString ();
			Text_v3.text = vo.BHP.ToString ();
			Text_v4.text = vo.BPower.ToString ();
			Text_v5.text = vo.BWill.ToString ();
			Text_v6.text = vo.BKeen.ToString ();
			// Prefers the configured name and falls back to the hero's own name when no config
			// entry is found.
			Text_Name.text = api != null ? api.Name : vo.Name;

			Text_daishu.text = vo.Gene + "代";
			Text_KDR.gameObject.SetActive (vo.Status != 2);
			Text_BKDR.gameObject.SetActive (vo.Status == 2);

			Image_ZHTag.gameObject.SetActive (vo.Status == 2);
			Image_RJTag.gameObject.SetActive (vo.Status == 1);

			// Price visuals are only set when Status is 2. PriceType 2 shows Image_JbBack and
			// PriceType 1 shows Image_XzBack. Type 1 text is red and any other type is
			// orange-yellow.
			if (vo.Status == 2) {
				Image_JbBack.gameObject.SetActive (vo.PriceType == 2);
				Image_XzBack.gameObject.SetActive (vo.PriceType == 1);

				Text_price.text = vo.PriceValue.ToString ();
				Text_price.color = vo.PriceType == 1 ? new Color32 (255, 0, 0, 255) : new Color32 (255, 185, 27, 255);
			}
            timeRun();

        }
	}
	public void timeRun()
	{
		if (vo != null) {
			Text_Time.gameObject.SetActive (vo.MatingTime > 0);
			Text_Time.text = TimeFormat.toHMS (vo.MatingTime);
			// When MatingTime reaches 0 the bar keeps its last width and only the text is hidden.
			if (vo.MatingTime > 0) {
				// Bar width is 172 times the elapsed fraction. MatingTime 30 of MatingTimeAll 120
				// gives 172 × 0.75 = 129. The Min below caps the width at 172.
				double width = 172 * (1 - Convert.ToDouble(vo.MatingTime) / vo.MatingTimeAll);
				Image_JDTBar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Mathf.Min (172,(float)width), 11);
			}
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
        // The market view reads this TrainHeroVO from the model, so it must be stored before
        // openView.
        TrainHeroVO train = new TrainHeroVO();
        train.Id = vo.MarketId;
        train.Type = vo.PriceType;
        train.Price = vo.PriceValue;
        train.hero = vo;
        model.MarketNodeVO = train;
        wage.FrameCore.instance.openView<View_MarketInfo>();
    }
}
