/*
 * Shows the details of the maze whose id is in model.advenInfo when the popup opens: name, icon,
 * four stats, up to six material slots, a three-star win display, and either a go button or a lock
 * message. Everything is read in onOpen, so model.advenInfo and model.advenList must already be
 * filled by then. Unlocking follows the same rule as the maze list: a record for this maze, or at
 * least 3 wins on the maze with the previous id. Go sends 9007 only for a maze other than the
 * user's current one.
 */
using System;
using wage;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class View_MazeInfo : ViewBase
{
	public Image Image_back { get; set; }
	public Text Text_title { get; set; }
	public Image Image_icon { get; set; }
	public Text Text_title1 { get; set; }
	public Text Text_title2 { get; set; }
	public Text Text_title3 { get; set; }
	public Text Text_title4 { get; set; }
	public Text Text_label1 { get; set; }
	public Text Text_label2 { get; set; }
	public Text Text_label3 { get; set; }
	public Text Text_label4 { get; set; }
	public Text Text_value1 { get; set; }
	public Text Text_value2 { get; set; }
	public Text Text_value3 { get; set; }
	public Text Text_value4 { get; set; }
	public Image Image_k1 { get; set; }
	public Image Image_k2 { get; set; }
	public Image Image_k3 { get; set; }
	public Image Image_k4 { get; set; }
	public Image Image_k5 { get; set; }
	public Image Image_k6 { get; set; }
	public Image Image_xxb1 { get; set; }
	public Image Image_xxb2 { get; set; }
	public Image Image_xxb3 { get; set; }
	public Image Image_xx1 { get; set; }
	public Image Image_xx2 { get; set; }
	public Image Image_xx3 { get; set; }
	public Image Image_tback { get; set; }
	public Button Button_go { get; set; }
	public Button Button_close { get; set; }

        /// <summary>
        /// Slots k1 to k6 in that order; slot i shows MaterialList entry i.
        /// </summary>
        List<Image> kuanglist = new List<Image>();

        private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
        protected override void initialize()
        {
            _LayerID = PanelLayer.POPUP_2;
            uiPath = "UIRes/Dungeon/View_MazeInfo";
        }

        protected override void onCreate()
        {
            kuanglist.Add(Image_k1);
            kuanglist.Add(Image_k2);
            kuanglist.Add(Image_k3);
            kuanglist.Add(Image_k4);
            kuanglist.Add(Image_k5);
            kuanglist.Add(Image_k6);

            Button_go.onClick.AddListener(gotoMaze);
            Button_close.onClick.AddListener(closeView);
        }

        protected override void onOpen()
        {
            MazeAPI mapi = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.advenInfo.AdvenId) as MazeAPI;
            // The loop has no break, so the last record with a matching CId is used.
            AdvenVO advenvo = null;
            for (int i = 0; i < model.advenList.Count; i++)
            {
                if (model.advenList[i].CId == model.advenInfo.AdvenId)
                {
                    advenvo = model.advenList[i];
                }
            }

            if (mapi != null)
            {
                Text_title.text = mapi.Name;
                Text_title1.text = mapi.Name;
                // The icon sprite path is built from the config entry's Icon name under
                // UIRes/Dungeon.
                Image_icon.sprite = Assets.getSprite("Assets/Resources/UIRes/Dungeon/" + mapi.Icon + ".png");
            }
            Text_value1.text = model.advenInfo.Recommend;
            Text_value2.text = model.advenInfo.Difficulty;
            Text_value3.text = model.advenInfo.Players;
            Text_value4.text = model.advenInfo.Products;

            for (int i = 0; i < kuanglist.Count; i++)
            {
                kuanglist[i].gameObject.SetActive(false);
            }
            // Entries are parsed through ToString and int.Parse and mapped by index onto the six
            // slots; unused slots stay hidden.
            for (int i = 0; i < model.advenInfo.MaterialList.Count; i++)
            {
                int materialid = int.Parse(model.advenInfo.MaterialList[i].ToString());
                kuanglist[i].sprite = Assets.getMateriaSprite(materialid);
                kuanglist[i].gameObject.SetActive(true);
            }

            // showStars means a record exists for this maze or the previous one; stars is this
            // maze's WinCount and stays 0 when only the previous record exists, so the three
            // frames show empty.
            bool showStars = false;
            bool hasenable = false;
            int stars = 0;
            string prevName = string.Empty;
            if (advenvo != null)
            {
                showStars = true;
                stars = advenvo.WinCount;
                hasenable = true;
            }
            else
            {
                AdvenVO vo = null;
                for (int i = 0; i < model.advenList.Count; i++)
                {
                    if (model.advenList[i].CId == model.advenInfo.AdvenId - 1)
                    {
                        vo = model.advenList[i];
                    }
                }
                if (vo != null)
                {
                    showStars = true;
                    if (vo.WinCount >= 3)
                    {
                        hasenable = true;
                    }
                }
                // The id − 1 config entry supplies the name for the lock message; prevName stays
                // empty without one.
                MazeAPI prevMazeAPI = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.advenInfo.AdvenId - 1) as MazeAPI;
                if (prevMazeAPI != null)
                {
                    prevName = prevMazeAPI.Name;
                }
            }
            // Star k lights when stars exceeds k − 1: 2 wins lights xx1 and xx2 and leaves xx3
            // empty, and 3 or more lights all three.
            if (showStars)
            {
                Image_xxb1.gameObject.SetActive(true);
                Image_xxb2.gameObject.SetActive(true);
                Image_xxb3.gameObject.SetActive(true);
                Image_xx1.gameObject.SetActive(stars > 0);
                Image_xx2.gameObject.SetActive(stars > 1);
                Image_xx3.gameObject.SetActive(stars > 2);
            }
            else
            {
                Image_xxb1.gameObject.SetActive(false);
                Image_xxb2.gameObject.SetActive(false);
                Image_xxb3.gameObject.SetActive(false);
                Image_xx1.gameObject.SetActive(false);
                Image_xx2.gameObject.SetActive(false);
                Image_xx3.gameObject.SetActive(false);
            }
            // Locked mazes hide the go button entirely and show the requirement text on its
            // backing image instead.
            if (hasenable)
            {
                Button_go.gameObject.SetActive(true);
                Text_title4.gameObject.SetActive(false);
                Image_tback.gameObject.SetActive(false);
            }
            else
            {
                Button_go.gameObject.SetActive(false);
                Text_title4.gameObject.SetActive(true);
                Image_tback.gameObject.SetActive(true);
                Text_title4.text = "你必须在" + prevName + "击败三组敌人，才能在此冒险";
            }
        }

        /// <summary>
        /// Sends 9007 only if this maze is not already the user's current one, then closes.
        /// </summary>
        void gotoMaze()
        {
            if (model.advenInfo.AdvenId != model.user.AdvenId)
            {
                Core.call("9007", new Dictionary<string, string>()
                {
                     { "id",model.advenInfo.AdvenId.ToString() },
                });
            }
            closeView();
        }
}
