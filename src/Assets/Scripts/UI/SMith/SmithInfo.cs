/*
 * Shows the recipe behind modelSmith.indexvo: the equipment icon and properties from config, the
 * enchantment range, each required material with owned against needed amounts, and the iron cost.
 * The forge button appears only when indexvo.CanForge is above zero. Pressing it sends request
 * 7002 with the item's Id; on reply the forging view opens and View_SMithCompleteClose is raised
 * so View_SMithHome fetches fresh data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using wage;
using UnityEngine.UI;

public class View_SMithInfo : ViewBase
{
    public Canvas Canvas_EquipProperty { get; set; }
    public Image Image_icon { get; set; }
    public Text Text_fm1 { get; set; }
    public Canvas Canvas_MateriaNode1 { get; set; }
    public Canvas Canvas_MateriaNode2 { get; set; }
    public Canvas Canvas_MateriaNode3 { get; set; }
    public Canvas Canvas_MateriaNode4 { get; set; }
    public Canvas Canvas_MateriaNode5 { get; set; }
    public Button Button_close { get; set; }
    public Button Button_dz { get; set; }
    public Text Text_count { get; set; }
    public Image Image_count { get; set; }
    public Text Text_dztitle { get; set; }

    private List<SmithMateriaNode> materiaList;
    private Canvas_EquipProperty equipProperty;


    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Smith modelSmith = FrameCore.instance.Model.getModel<Model_Smith>();



    protected override void initialize()
    {
        this._LayerID = PanelLayer.POPUP_3;
        this.uiPath = "UIRes/SMith/View_SMithInfo";
    }
    protected override void onCreate()
    {
        equipProperty = this.Canvas_EquipProperty.gameObject.AddComponent<Canvas_EquipProperty>();
        materiaList = new List<SmithMateriaNode>();
        for (int i = 1; i < 6; i++)
        {
            // Fetches Canvas_MateriaNode1 to Canvas_MateriaNode5 by property name through
            // reflection, so the loop bounds must match those property names. All five nodes start
            // hidden.
            var canvas = this.GetType().GetProperty("Canvas_MateriaNode" + i).GetValue(this, null) as Canvas;
            materiaList.Add(canvas.gameObject.AddComponent<SmithMateriaNode>());
            canvas.gameObject.SetActive(false);
        }

        Button_close.onClick.AddListener(closeView);
        Button_dz.onClick.AddListener(dzclick);
    }

    protected override void onOpen()
    {

        EquipmentAPI equipApi = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", modelSmith.indexvo.ID) as EquipmentAPI;
        if (modelSmith.indexvo.CanForge > 0)
        {
            this.Button_dz.gameObject.SetActive(true);
        }
        else
        {
            this.Button_dz.gameObject.SetActive(false);
        }
        Image_icon.sprite = Assets.getSprite("Assets/Resources/UIRes/SMith/icon_" + equipApi.Type + ".png");
        // With FmCount 3 and FmLVMin 2, the line shows a range of 1-3 enchantments at Lv2+.
        this.Text_fm1.text = "<color=#53212C>可获得附魔</color><color=#E14147> 1-" + equipApi.FmCount + " </color><color=#53212C>个</color><color=#E14147> Lv" + equipApi.FmLVMin + "+</color>";
        equipProperty.setAPIData(null, equipApi);
        // Materials fill the nodes in the dictionary's key order, and keys and values are parsed
        // as integers. Because there are only five nodes, NeedMaterial can hold at most five
        // entries.
        IDictionary needMaterial = modelSmith.indexvo.NeedMaterial;
        int i = 0;
        foreach (var key in needMaterial.Keys)
        {
            this.materiaList[i].setData(int.Parse(key.ToString()), int.Parse(needMaterial[key].ToString()), getMaterialCount(int.Parse(key.ToString())));
            this.materiaList[i].gameObject.SetActive(true);
            i++;
        }
        // Nodes past the last material are hidden so entries from an earlier recipe do not stay on
        // screen.
        for (int j = i; j < materiaList.Count; j++)
        {
            this.materiaList[j].gameObject.SetActive(false);
        }

        // With no iron cost, the iron image is hidden and the title moves from x 57 to x 100.
        if (equipApi.Iron == 0)
        {
            Text_dztitle.rectTransform.anchoredPosition = new Vector2(100, -20);
            Image_count.gameObject.SetActive(false);
        }
        else
        {
            Text_dztitle.rectTransform.anchoredPosition = new Vector2(57, -20);
            Image_count.gameObject.SetActive(true);
            // The count is green when the player has enough: 120 iron against a cost of 100 shows
            // a green 120/100, while 80 iron shows red.
            if (model.user.Iron >= equipApi.Iron)
            {
                Text_count.text = "<color=#50ff75>" + model.user.Iron + "</color><color=#ffffff>/" + equipApi.Iron + "</color>";
            }
            else
            {
                Text_count.text = "<color=#ff5d51>" + model.user.Iron + "</color><color=#ffffff>/" + equipApi.Iron + "</color>";
            }

        }

    }

    /// <summary>
    /// Returns the count of the first MaterialList entry with this config id, or 0 when the player
    /// has none.
    /// </summary>
    private int getMaterialCount(int cid)
    {
        for(int i = 0; i < model.MaterialList.Count; i++)
        {
            if(model.MaterialList[i].CId == cid)
            {
                return model.MaterialList[i].Count;
            }
        }
        return 0;
    }


    private void dzclick()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("Id", modelSmith.indexvo.ID + "");
        Core.call("7002", dic, callback7002, null);
    }

    private void callback7002()
    {
        Core.openView<View_SMithForging>();
        Core.dispatchEvent("View_SMithCompleteClose", null);
        if (model.user.NewValue == 8004)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
    }


}
