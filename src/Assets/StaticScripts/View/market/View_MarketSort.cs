/*
 * Collects market filter and sort choices into Model_Market. The sort buttons set sortid at once
 * and move a selection marker. The query button copies the text fields, class toggles and price
 * toggles into the model, closes the panel and dispatches MarketSortChange. Toggle_0 acts as a
 * select-all for Toggle_1 to Toggle_9, and advanceTime keeps the query button enabled only while
 * at least one price toggle is on.
 */
using System;
using wage;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class View_MarketSort : ViewBase
{
        private Model_Market model = FrameCore.instance.Model.getModel<Model_Market>();
	public Image Image_seleted { get; set; }
	public Button Button_sort1 { get; set; }
	public Button Button_sort2 { get; set; }
	public Button Button_sort3 { get; set; }
	public Button Button_sort4 { get; set; }
	public Button Button_sort5 { get; set; }
	public Button Button_sort6 { get; set; }
	public Button Button_sort7 { get; set; }
	public Button Button_sort8 { get; set; }
	public InputField InputField_1 { get; set; }
	public InputField InputField_2 { get; set; }
	public InputField InputField_3 { get; set; }
	public InputField InputField_4 { get; set; }
	public Toggle Toggle_1 { get; set; }
	public Toggle Toggle_2 { get; set; }
	public Toggle Toggle_3 { get; set; }
	public Toggle Toggle_4 { get; set; }
	public Toggle Toggle_5 { get; set; }
	public Toggle Toggle_6 { get; set; }
	public Toggle Toggle_7 { get; set; }
	public Toggle Toggle_8 { get; set; }
	public Toggle Toggle_9 { get; set; }
	public Toggle Toggle_0 { get; set; }
	public Toggle Toggle_11 { get; set; }
	public Toggle Toggle_12 { get; set; }
	public Button Button_cha { get; set; }

        protected override void initialize()
        {
            _LayerID = PanelLayer.POPUP_2;
            uiPath = "UIRes/market/View_MarketSort";
        }

        protected override void onCreate()
        {
            Button_sort1.onClick.AddListener(() => { sortclick(1); });
            Button_sort2.onClick.AddListener(() => { sortclick(2); });
            Button_sort3.onClick.AddListener(() => { sortclick(3); });
            Button_sort4.onClick.AddListener(() => { sortclick(4); });
            Button_sort5.onClick.AddListener(() => { sortclick(5); });
            Button_sort6.onClick.AddListener(() => { sortclick(6); });
            Button_sort7.onClick.AddListener(() => { sortclick(7); });
            Button_sort8.onClick.AddListener(() => { sortclick(8); });

            // Toggle_0 is the only toggle with a listener; the others are read only when the query
            // button is pressed.
            Toggle_0.onValueChanged.AddListener(tc0);

            Button_cha.onClick.AddListener(chaclick);
        }

        /// <summary>
        /// Copies Toggle_0's state onto Toggle_1 to Toggle_9; Toggle_11 and Toggle_12 are left
        /// alone.
        /// </summary>
        void tc0(bool b)
        {
            Toggle_1.isOn = Toggle_0.isOn;
            Toggle_2.isOn = Toggle_0.isOn;
            Toggle_3.isOn = Toggle_0.isOn;
            Toggle_4.isOn = Toggle_0.isOn;
            Toggle_5.isOn = Toggle_0.isOn;
            Toggle_6.isOn = Toggle_0.isOn;
            Toggle_7.isOn = Toggle_0.isOn;
            Toggle_8.isOn = Toggle_0.isOn;
            Toggle_9.isOn = Toggle_0.isOn;
        }

        /// <summary>
        /// sortid is stored for any value, but only 1 to 8 move the marker. Odd values use column x
        /// 36 and even values x 173, with rows in pairs at y −121.7, −153.1, −184.6 and −216.9, so
        /// 5 goes to (36, −184.6).
        /// </summary>
        void sortclick(int value)
        {
            model.sortid = value;
            switch (value)
            {
                case 1:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -121.7f);
                    break;
                case 2:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -121.7f);
                    break;
                case 3:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -153.1f);
                    break;
                case 4:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -153.1f);
                    break;
                case 5:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -184.6f);
                    break;
                case 6:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -184.6f);
                    break;
                case 7:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -216.9f);
                    break;
                case 8:
                    Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -216.9f);
                    break;
            }
        }

        void chaclick()
        {
            // The skill text is stored as typed, including an empty string.
            model.skill = InputField_1.text;
            // Empty or non-numeric input stores 0 in each of the three numeric fields.
            model.power = int.TryParse(InputField_2.text, out int power) ? power : 0;
            model.will = int.TryParse(InputField_3.text, out int will) ? will : 0;
            model.keen = int.TryParse(InputField_4.text, out int keen) ? keen : 0;
            // Joins the codes of the checked toggles 1 to 9 with "|" in toggle order: Toggle_2 and
            // Toggle_5 give "100002|100005", and none checked leaves an empty string.
            string job = string.Empty;
            if (Toggle_1.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100001";
            }
            if (Toggle_2.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100002";
            }
            if (Toggle_3.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100003";
            }
            if (Toggle_4.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100004";
            }
            if (Toggle_5.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100005";
            }
            if (Toggle_6.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100006";
            }
            if (Toggle_7.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100007";
            }
            if (Toggle_8.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100008";
            }
            if (Toggle_9.isOn)
            {
                if (job != string.Empty) job += "|";
                job += "100009";
            }
            model.job = job;
            // Both price toggles give 0, only Toggle_11 gives 2, and anything else gives 1, which
            // covers only Toggle_12 when the query button is enabled.
            if (Toggle_11.isOn && Toggle_12.isOn)
            {
                model.pricetype = 0;
            }
            else if (Toggle_11.isOn)
            {
                model.pricetype = 2;
            }
            else
            {
                model.pricetype = 1;
            }
            // All model fields are written before MarketSortChange is dispatched, so listeners
            // read the new filter.
            closeView();
            FrameCore.instance.dispatchEvent("MarketSortChange");
        }

        /// <summary>
        /// Re-evaluated on every tick so the query button follows the price toggles as they change.
        /// </summary>
        public override void advanceTime(int time)
        {
            Unit.ButtonEnabled(Button_cha, Toggle_11.isOn || Toggle_12.isOn);
        }    
}
