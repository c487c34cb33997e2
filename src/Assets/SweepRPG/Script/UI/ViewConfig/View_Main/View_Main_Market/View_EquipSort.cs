/*
 * Popup filter for the equipment market. It collects the sort order, a level value, the price
 * currency and the checked categories into Model_Market, then closes and dispatches
 * EquipMarketSortChange. Toggles 17 to 19 act as group switches that copy their own state onto
 * fixed sets of the category toggles 1 to 16. The search button is re-evaluated every tick against
 * whether Toggle_21 or Toggle_22 is on.
 */
using System;
using wage;
using UnityEngine;
using UnityEngine.UI;

public class View_EquipSort : ViewBase
{
    public Image Image_seleted { get; set; }

    public Button Button_sort1 { get; set; }

    public Button Button_sort2 { get; set; }

    public Button Button_sort3 { get; set; }

    public InputField InputField_1 { get; set; }
    public Toggle Toggle_1 { get; set; }
    public Toggle Toggle_2 { get; set; }
    public Toggle Toggle_3 { get; set; }
    public Toggle Toggle_4 { get; set; }
    public Toggle Toggle_5 { get; set; }
    public Toggle Toggle_6 { get; set; }
    public Toggle Toggle_7 { get; set; }
    public Toggle Toggle_8 { get; set; }
    public Toggle Toggle_9 { get; set; }
    public Toggle Toggle_10 { get; set; }
    public Toggle Toggle_11 { get; set; }
    public Toggle Toggle_12 { get; set; }
    public Toggle Toggle_13 { get; set; }
    public Toggle Toggle_14 { get; set; }
    public Toggle Toggle_15 { get; set; }
    public Toggle Toggle_16 { get; set; }
    public Toggle Toggle_17 { get; set; }
    public Toggle Toggle_18 { get; set; }
    public Toggle Toggle_19 { get; set; }
    public Toggle Toggle_21 { get; set; }
    public Toggle Toggle_22 { get; set; }
    public Button Button_cha { get; set; }

    private Model_Market model = FrameCore.instance.Model.getModel<Model_Market>();
    private int totle;

    protected override void initialize()
    {
        this._LayerID = PanelLayer.POPUP_2;
        this.uiPath = "UIRes/market/View_EquipSort";
    }

    protected override void onCreate()
    {
        Button_sort1.onClick.AddListener(() => { this.sortclick(1); });
        Button_sort2.onClick.AddListener(() => { this.sortclick(2); });
        Button_sort3.onClick.AddListener(() => { this.sortclick(21); });
        Button_cha.onClick.AddListener(chaclick);
        // Toggles 17 to 19 are fetched by reflection on the property name. The handler parses the
        // number back from the GameObject name after the 7-character Toggle_ prefix, e.g.
        // Toggle_18 gives 18, so each object must carry exactly that name.
        for (int i = 17; i < 20; i++)
        {
            Toggle t=GetType().GetProperty("Toggle_"+i).GetValue(this,null) as Toggle;
            t.onValueChanged.AddListener((bool a) => { AllChange(int.Parse(t.name.Substring(7))); });
        }
    }

    private void sortclick(int value)
    {
        // The sort id is stored as given; only 1, 2 and 21 are wired to buttons, and each one
        // moves the selection marker to a fixed anchored position.
        model.sortid = value;
        switch (value)
        {
            case 1:
                this.Image_seleted.rectTransform.anchoredPosition = new Vector2(36,-127.3f);
                break;
            case 2:
                this.Image_seleted.rectTransform.anchoredPosition = new Vector2(173.6f, -127.3f);
                break;
            case 21:
                this.Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -158.8f);
                break;
        }
    }

    private void AllChange(int value)
    {
        // Group 17 drives categories 1 to 7, 15 and 16; group 18 drives 8 to 11; group 19 drives
        // 12 to 14. Each child simply copies the group toggle's current state.
        if (value == 17)
        {
            Toggle_1.isOn = Toggle_17.isOn;
            Toggle_2.isOn = Toggle_17.isOn;
            Toggle_3.isOn = Toggle_17.isOn;
            Toggle_4.isOn = Toggle_17.isOn;
            Toggle_5.isOn = Toggle_17.isOn;
            Toggle_6.isOn = Toggle_17.isOn;
            Toggle_7.isOn = Toggle_17.isOn;
            Toggle_15.isOn = Toggle_17.isOn;
            Toggle_16.isOn = Toggle_17.isOn;
        }
        else if (value == 18)
        {
            Toggle_8.isOn = Toggle_18.isOn;
            Toggle_9.isOn = Toggle_18.isOn;
            Toggle_10.isOn = Toggle_18.isOn;
            Toggle_11.isOn = Toggle_18.isOn;
        }
        else if (value == 19)
        {
            Toggle_12.isOn = Toggle_19.isOn;
            Toggle_13.isOn = Toggle_19.isOn;
            Toggle_14.isOn = Toggle_19.isOn;
        }
    }

    private void chaclick()
    {
        // Empty or non-numeric text gives 0, e.g. "abc" stores elv 0.
        model.elv = int.TryParse(InputField_1.text, out int elv) ? elv : 0;
        // Both currencies on gives 0, only Toggle_21 gives 2, and any other state, including
        // Toggle_22 alone, gives 1.
        if (Toggle_21.isOn && Toggle_22.isOn)
            model.pricetype = 0;
        else if (Toggle_21.isOn)
            model.pricetype = 2;
        else
            model.pricetype = 1;
        // Builds a pipe-separated list of the checked categories 1 to 16. For example, 2, 5 and 16
        // checked gives "2|5|16|", which is trimmed below to "2|5|16". With none checked the value
        // stays empty.
        String value = String.Empty;
        for (int i = 1; i < 17; i++)
        {
            Toggle t = GetType().GetProperty("Toggle_" + i).GetValue(this, null) as Toggle;
            if (t.isOn)
            {
                value += i + "|";
            }
        }
        if (value!=String.Empty)
        {
            value = value.Substring(0, value.Length - 1);
        }
        model.etype = value;
        // All model fields are written before closing and dispatching, so handlers of
        // EquipMarketSortChange read the new filter.
        closeView();
        FrameCore.instance.dispatchEvent("EquipMarketSortChange");
    }

    public override void advanceTime(int time)
    {
        // Called every tick, which keeps the search button in step with the two currency toggles
        // without listening to them.
        Unit.ButtonEnabled(Button_cha, Toggle_21.isOn || Toggle_22.isOn);
    }
}
