/*
 * Hosts five full-screen pages under one content canvas, laid side by side one screen width apart
 * with page 2 (home) at the origin, and switches between them by sliding the content sideways.
 * onCreate builds the pages once and onOpen returns to home. ChangeView activates every page
 * between the old and new index, calls onClose on the old page and onOpen on the new one, then
 * moves the content. When the slide ends, showPage hides every page except the current one. Timer
 * ticks are passed on: advanceTime goes to train, and timeRun goes to hero, pub and home.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using wage;

// ------------------------------------
// View_Main
// ------------------------------------
public class View_Main:ViewBase
{
	public Canvas content { get; set; }
		private View_Main_Hero hero;
		private View_Main_Pub pub;
		private View_Main_Home home;
		private View_Main_Train train;
		private View_Main_Market market;
		/// <summary>
		/// Shared flag set when an animated slide starts and cleared by showPage, so it stays true
		/// from the start of a tween until its onComplete.
		/// </summary>
		public static bool isMove = false;
		/// <summary>
		/// Current page number, 0 to 4; it starts at 2, the page placed at the content origin.
		/// </summary>
		private int index = 2;

    protected override void initialize()
    {
        _keepOut = false;
        _LayerID = PanelLayer.Scene1;
        this.uiPath = "UIRes/Home/View_Main";
    }

    protected override void onCreate()
    {
        hero = createNodeView<View_Main_Hero>("UIRes/Hero/View_Hero", 0);
        pub = createNodeView<View_Main_Pub>("UIRes/Pub/View_Pub", 1);
        home = createNodeView<View_Main_Home>("UIRes/Home/View_Home", 2);
        train = createNodeView<View_Main_Train>("UIRes/Train/View_Train", 3);
        market = createNodeView<View_Main_Market>("UIRes/market/View_Market", 4);
    }

	protected override void onOpen() {
		index = 2;
		showPage ();
		this.ChangeViewState (2,true);
        // Content x of 0 puts page 2 on screen, because createNodeView offset each page by
        // (page-2) screen widths.
        this.content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
    }

	private void showPage()
	{
		isMove = false;
		hero.gameObject.SetActive (index == 0);
		pub.gameObject.SetActive (index == 1);
		home.gameObject.SetActive (index == 2);
		train.gameObject.SetActive (index == 3);
		market.gameObject.SetActive (index == 4);
	}


	public void ChangeView (int index, bool effect = true){
			if (this.index == index) {
		        return;
		    }
			// Every page from min to max is activated so the pages passed over stay visible while
			// sliding; going from 2 to 4 activates home, train and market, and showPage later
			// hides all but market.
			var min = Math.Min (this.index, index);
			var max = Math.Max (this.index, index);
			hero.gameObject.SetActive (min<=0 && 0<=max);
			pub.gameObject.SetActive (min<=1 && 1<=max);
			home.gameObject.SetActive (min<=2 && 2<=max);
			train.gameObject.SetActive (min<=3 && 3<=max);
			market.gameObject.SetActive (min<=4 && 4<=max);
			this.ChangeViewState (this.index,false);
			this.index = index;
        this.ChangeViewState (this.index,true);
        // This offset brings the target page to the origin: for index 4, (4-2)*-W = -2W cancels
        // market's +2W position.
        var move = (index - 2) * -Common.W;
			if (effect) {
				View_Main.isMove = true;
                DOTween.To (() => this.content.GetComponent<RectTransform> ().anchoredPosition,v=>this.content.GetComponent<RectTransform> ().anchoredPosition = v,new Vector2 (move, 0), 0.5f).onComplete = showPage;
			} else {
				this.content.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (move, 0);
				showPage ();
			}
			
	}

		private T createNodeView<T>(string url,int page) where T : MonoBehaviour {
			T view = Unit.CreatePrefab<T>(url);
        view.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Common.W, Common.H);
			view.transform.SetParent(content.transform);
			// Pages 0 to 4 are placed at -2W, -W, 0, +W and +2W.
			view.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 ((page-2)*Common.W, 0);
			return view;
		}


		private void ChangeViewState(int page,bool open)
		{
			switch(page)
			{
			case 0:
				if(open)
				{
					hero.onOpen ();
				}
				else
				{
					hero.onClose ();
				}
				break;
			case 1:
				if(open)
				{
					pub.onOpen ();
				}
				else
				{
					pub.onClose ();
				}
				break;
			case 2:
				if(open)
				{
					home.onOpen ();
				}
				else
				{
					home.onClose ();
				}
				break;
			case 3:
				if(open)
				{
					train.onOpen ();
				}
				else
				{
					train.onClose ();
				}
				break;
			case 4:
				if(open)
				{
					market.onOpen ();
				}
				else
				{
					market.onClose ();
				}
				break;
			default:
				break;
			}
		}
        public override void advanceTime(int time)
        {
            train.advanceTime(time);
        }
		public override void timeRun() {
				hero.timeRun ();
				pub.timeRun ();
				home.timeRun ();

		}
}
