/*
 * Shows the maze selection popup. On open it slides up from 640 units below and asks the server
 * for data with call 9001. The 9001 reply rebuilds a scrolling node list from the maze config,
 * then either shows placeholders or requests details for the user's current maze with 9003. The
 * 9003 reply fills the title, four stats and up to six material slots, decides whether the go
 * button is enabled and centres the list on that maze's node. Both replies read and write the
 * shared ModelData, and model.advenInfo is recreated on each 9001 reply; closing slides the panel
 * back down and calls the base close only once that tween ends.
 */
using System;
using wage;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Object = UnityEngine.Object;

public class View_Maze : ViewBase
{
	public Text Text_title { get; set; }
	public Text Text_title1 { get; set; }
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
	public Image Image_Tip { get; set; }
	public Button Button_go { get; set; }
	public Button Button_close { get; set; }
	public Image Image_group { get; set; }
	public Canvas NodeList { get; set; }
	public Transform MazeHead { get; set; }

        /// <summary>
        /// Material slot images k1 to k6 in that order; slot i shows MaterialList entry i.
        /// </summary>
        List<Image> kuanglist = new List<Image>();
        List<View_MazeNode> nodelist = new List<View_MazeNode>(); //实例出来的实例化对象  
        List<View_MazeNode> nodepool = new List<View_MazeNode>(); //未启用的实例化对象      
	/// <summary>
	/// Holds either "open" or "close"; moveComplete and advanceTime read it to tell which slide
	/// finished or whether the panel is leaving.
	/// </summary>
	private string moveState;
        /// <summary>
        /// ScrollRect found on Image_group, cached in onCreate and used by CenterOnItem.
        /// </summary>
        private ScrollRect scrollRect;

        private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
        protected override void initialize()
        {
            _EveryTime = true;
            _waitSend = true;
            _LayerID = PanelLayer.POPUP_1;
            uiPath = "UIRes/Dungeon/View_Maze";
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

            // The 9001 reply builds the list and may trigger the 9003 request, whose reply fills
            // the detail panel.
            Core.addEvent("ServerData_9001", callback9001);
            Core.addEvent("ServerData_9003", callback9003);

            scrollRect = Image_group.GetComponent<ScrollRect>();

            // Endless yoyo pulse between the tip's current scale and 1.05, half a second each way.
            Image_Tip.rectTransform.DOScale(1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        protected override void onOpen()
        {
            Core.call("9001");

            // Start 640 units below and slide to the origin over 0.4 s; moveComplete ignores this
            // tween's end because moveState is "open".
            transform.localPosition = new Vector3(0,-640,0);
            transform.DOLocalMove(new Vector3(0, 0, 0), 0.4f).OnComplete(moveComplete);
            moveState = "open";

            // Scrolling is switched off when user.NewValue is 1003 or 11002 and on for every other
            // value.
            Image_group.GetComponent<ScrollRect>().enabled = model.user.NewValue != 1003 && model.user.NewValue != 11002;
        }

        void callback9001(FrameEvent evt)
        {
            // A fresh AdvenInfoVO that holds only the user's current maze id; the 9003 reply fills
            // the rest, and gotoMaze compares against this id.
            model.advenInfo = new AdvenInfoVO();
            model.advenInfo.AdvenId = model.user.AdvenId;
            // Fills the list under NodeList from createVoList, with nodelist and nodepool as the
            // active and spare node sets; MazeHead is then made the last sibling so it draws above
            // the nodes.
            Unit.setGridListData(createVoList(), nodelist, nodepool, "UIres/Dungeon/MazeNode", NodeList.transform, 1, 186);
            MazeHead.SetAsLastSibling();

            GridLayoutGroup grid = NodeList.transform.GetComponent<GridLayoutGroup>();
            Vector2 size = NodeList.transform.GetComponent<RectTransform>().sizeDelta;
            // The height covers every node plus one extra 186-unit row, with grid spacing between
            // rows: 5 nodes and spacing 10 give 6 × 186 + 5 × 10 = 1166.
            int count = nodelist.Count + 1;
            size.y = count * 186 + Math.Max(0, count - 1) * grid.spacing.y;
            NodeList.transform.GetComponent<RectTransform>().sizeDelta = size;

            // An AdvenId of 0 means there is no current maze: show dashes, disable go, hide the
            // tip and all material slots, and move the list back to its anchored origin.
            if (model.user.AdvenId == 0)
            {
                Text_title.text = "比特深渊";
                Text_title1.text = "----";
                Text_value1.text = "--";
                Text_value2.text = "--";
                Text_value3.text = "--";
                Text_value4.text = "--";
                Unit.ButtonEnabled(Button_go, false);
                Image_Tip.gameObject.SetActive(false);
                for (int i = 0; i < kuanglist.Count; i++)
                {
                    kuanglist[i].gameObject.SetActive(false);
                }
                NodeList.GetComponent<RectTransform>().anchoredPosition = new Vector2();
            }
            else
            {
                // Otherwise ask for the current maze's details; callback9003 finishes the panel.
                FrameCore.instance.call("9003", new Dictionary<string, string>()
                {
                     { "id",model.user.AdvenId.ToString() },
                });
            }
            // Reached on both branches, after the list has been built.
            ShowView();
        }
        /// <summary>
        /// Builds one AdvenVO per maze config entry, in config order, taking the model's record
        /// when one exists and otherwise a new vo with only CId set. hasxx starts true and turns
        /// false for all later entries once an entry has Id 0 or fewer than 3 wins. Example: A (Id
        /// 5, 3 wins), B (Id 7, 1 win), C (no record) gives A true, B true, C false. A null is
        /// appended and the list reversed, so the null comes first and the config order is flipped.
        /// </summary>
        private List<VO> createVoList()
        {
            bool hasxx = true;
            List<VO> ret = new List<VO>();            
            List<APIBase> mazeList = Config.instance.getApiList("98200bbfeb44363c495e9d46c70648c2");
            for (int i = 0; i < mazeList.Count; i++)
            {
                AdvenVO vo = getvo((mazeList[i] as MazeAPI).ID);
                if(vo==null)
                {
                    vo = new AdvenVO();
                    vo.CId = (mazeList[i] as MazeAPI).ID;
                }
                vo.hasxx = hasxx;
                ret.Add(vo);

                if(hasxx)
                {
                    if(vo.Id == 0)
                    {
                        hasxx = false;
                    }
                    else
                    {
                        if(vo.WinCount < 3)
                        {
                            hasxx = false;
                        }
                    }
                }
            }
            ret.Add(null);
            ret.Reverse();
            return ret;
        }

        /// <summary>
        /// Linear search of model.advenList by CId; returns the first match, or null if none.
        /// </summary>
        private AdvenVO getvo(int cid)
        {
            for(int i =0;i<model.advenList.Count;i++)
            {
                if(model.advenList[i].CId == cid)
                {
                    return model.advenList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the detail panel for model.advenInfo.AdvenId. The maze is playable when the model
        /// has a record for it, or else when the record for id − 1 has at least 3 wins; the id − 1
        /// config entry supplies the name for the lock message.
        /// </summary>
        void callback9003(FrameEvent evt)
        {
            MazeAPI mapi = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.advenInfo.AdvenId) as MazeAPI;

            AdvenVO advenvo = null;
            // There is no break, so if several records share the CId, the last one wins.
            for (int i = 0; i < model.advenList.Count; i++)
            {
                if (model.advenList[i].CId == model.advenInfo.AdvenId)
                {
                    advenvo = model.advenList[i];
                }
            }

            if (mapi != null)
            {
                Text_title.text = "比特深渊";
                Text_title1.text = mapi.Name;
            }
            Text_value1.text = model.advenInfo.Recommend;
            Text_value2.text = model.advenInfo.Difficulty;
            Text_value3.text = model.advenInfo.Players;
            Text_value4.text = model.advenInfo.Products;

            for (int i = 0; i < kuanglist.Count; i++)
            {
                kuanglist[i].gameObject.SetActive(false);
            }
            // Each MaterialList entry is turned into an int via ToString and int.Parse and shown
            // in the slot with the same index; slots past the list's end stay hidden.
            for (int i = 0; i < model.advenInfo.MaterialList.Count; i++)
            {
                int materialid = int.Parse(model.advenInfo.MaterialList[i].ToString());
                kuanglist[i].sprite = Assets.getMateriaSprite(materialid);
                kuanglist[i].gameObject.SetActive(true);
            }

            bool hasenable = false;
            string prevName = string.Empty;
            if (advenvo != null)
            {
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
                if (vo != null && vo.WinCount >= 3)
                {
                    hasenable = true;
                }
                MazeAPI prevMazeAPI = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.advenInfo.AdvenId - 1) as MazeAPI;
                if (prevMazeAPI != null)
                {
                    prevName = prevMazeAPI.Name;
                }
            }
            Unit.ButtonEnabled(Button_go, hasenable);
            if (hasenable)
            {
                // The first-visit hint appears only when the record exists with 0 wins; a maze
                // unlocked through the previous one has no record and gets no tip.
                if (advenvo != null && advenvo.WinCount == 0)
                {
                    Image_Tip.GetComponentInChildren<Text>().text = "当你进入一个新的区域时，会快速的找到新事件。";
                    Image_Tip.gameObject.SetActive(true);
                }
                else
                {
                    Image_Tip.gameObject.SetActive(false);
                }
            }
            else
            {
                Image_Tip.gameObject.SetActive(true);
                // The lock message puts the previous maze's name in red with a rich-text color
                // tag; prevName stays empty when there is no config entry for id − 1.
                Image_Tip.GetComponentInChildren<Text>().text = "你必须在<color=#ff0000>" + prevName + "</color>击败三组敌人，才能在此冒险";
            }

            // Scroll to the node whose config ID matches the selected maze; nodes without an api
            // are skipped.
            for (int i = 0; i < nodelist.Count; i++)
            {
                if (nodelist[i].api != null && nodelist[i].api.ID == model.advenInfo.AdvenId)
                {
                    CenterOnItem(nodelist[i].GetComponent<RectTransform>());
                    break;
                }
            }
        }

        /// <summary>
        /// Sends 9007 only when the selected maze differs from the user's current one; the panel
        /// closes either way.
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
        /// <summary>
        /// Forwards ticks to every node unless the closing slide has started.
        /// </summary>
        public override void advanceTime(int time)
        {
            if (moveState == "close") return;
            for (int i = 0; i < nodelist.Count; i++)
            {
                nodelist[i].advanceTime();
            }
        }

        /// <summary>
        /// Slides 640 units down over 0.4 s; the actual close happens in moveComplete.
        /// </summary>
        public override void closeView()
        {
            transform.DOLocalMove(new Vector3(0, -640, 0), 0.4f).OnComplete(moveComplete);
            moveState = "close";
        }

        /// <summary>
        /// Shared completion handler for both slides; only the closing slide reaches
        /// base.closeView.
        /// </summary>
        void moveComplete()
        {
            if (moveState == "close")
            {
                base.closeView();
            }
        }
        /// <summary>
        /// Scrolls so the target's centre lines up with the view centre. Both centres are expressed
        /// in the ScrollRect's local space. Their vertical gap is divided by the scrollable range
        /// (content height minus view height), subtracted from the current normalized position,
        /// clamped to 0–1 and tweened over 0.5 s. Example: content 1166, view 600 and a target 283
        /// below centre give offset.y 283 and 283 / 566 = 0.5, so y moves from 1 to 0.5.
        /// </summary>
        public void CenterOnItem(RectTransform target)
        {
            Vector3 worldPoint = GetWidgetWorldPoint(target);
            Vector3 localPoint = GetWorldPointInWidget(scrollRect.GetComponent<RectTransform>(), worldPoint);
            Vector3 viewCenter = GetWorldPointInWidget(scrollRect.GetComponent<RectTransform>(), GetWidgetWorldPoint(Image_group.GetComponent<RectTransform>()));
            // Get the difference:
            Vector3 offset = viewCenter - localPoint;
            offset.z = 0;

            Vector2 normalizedDifference = new Vector2(
                0,
                (offset).y / (NodeList.GetComponent<RectTransform>().rect.height - Image_group.GetComponent<RectTransform>().rect.height));

            normalizedDifference = scrollRect.normalizedPosition - normalizedDifference;

            normalizedDifference.x = Mathf.Clamp01(normalizedDifference.x);
            normalizedDifference.y = Mathf.Clamp01(normalizedDifference.y);

            DOTween.To(() => scrollRect.normalizedPosition, x => scrollRect.normalizedPosition = x, normalizedDifference, 0.5f);
            return;
        }

        /// <summary>
        /// World position of the rect's centre whatever its pivot: a pivot of (0.5, 1) with height
        /// 186 shifts y by (0.5 − 1) × 186 = −93 from the pivot, and the parent then maps the point
        /// to world space.
        /// </summary>
        private Vector3 GetWidgetWorldPoint(RectTransform target)
        {
            var pivotOffset = new Vector3(
                (0.5f - target.pivot.x) * target.rect.size.x,
                (0.5f - target.pivot.y) * target.rect.size.y,
                0f);
            Vector3 localPosition = target.localPosition + pivotOffset;
            return target.parent.TransformPoint(localPosition);
        }

        private Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
        {
            return target.InverseTransformPoint(worldPoint);
        }
}
