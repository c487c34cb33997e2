/*
 * Row of the forge list scroll view. resetdate picks the entry at dataIndex from modelSmith.list,
 * and setData draws it or hides the row once the index runs past the list. The row's visuals live
 * in one of two prefabs, which setCanForge rebuilds whenever the entry's CanForge state changes. A
 * click stores the entry in modelSmith.indexvo and opens View_SMithInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SMithNode : VerticalScrollNode, IPointerClickHandler
{ 
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    private Model_Smith modelSmith = wage.FrameCore.instance.Model.getModel<Model_Smith>();
    public Image Image_back { get; set; }
    public Image Image_Selected { get; set; }

    public Text Text_stype { get; set; }
    public Text Text_slv { get; set; }
    public Text Text_stitle { get; set; }
    public Image Image_icon { get; set; }
    public Canvas Canvas_EquipProperty { get; set; }

    /// <summary>
    /// Entry currently drawn; it is compared by reference to skip redraws.
    /// </summary>
    private ForgescrollVO vo;

    /// <summary>
    /// 1 marks the can-forge prefab and 2 the other one; the field starts at 0, so the first
    /// setCanForge call always builds a prefab.
    /// </summary>
    private int skin;
    private GameObject go;

    private Canvas_EquipProperty1 equipProperty;

    public override void resetdate(bool force = false)
    { 
        ForgescrollVO vo = null;
        if (dataIndex < modelSmith.list.Count)
        {
            vo = modelSmith.list[dataIndex];
        }
        else
        {
            vo = null;
        }
        if (force)
        {
            setData(vo, force);
        }
        else
        {
            // Without force, the row is redrawn only when a different entry object now sits at
            // this index.
            if (vo != this.vo)
            {
                setData(vo, false);
            }
        }
    }

    public void setData(ForgescrollVO vo, bool force = false)
    {
        if (vo == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            // Runs before the same-entry return so the prefab follows a CanForge change, and
            // before equipProperty is used, because equipProperty is created inside it.
            setCanForge(vo.CanForge > 0);
            if (!force && this.vo == vo)
            {
                return;
            }
            this.vo = vo;

            EquipmentAPI api = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", vo.ID) as EquipmentAPI;
            // Both branches build the same text; only the color values change with forgeability.
            if (vo.CanForge > 0)
            {
                Image_Selected.gameObject.SetActive(true);
                Text_stitle.text = "<color=#53212C>可获得附魔</color><color=#E14147> 1-" + api.FmCount.ToString() + " </color><color=#53212C>个</color><color=#E14147> Lv" + api.FmLVMin.ToString() + "+</color>";
            }
            else
            {
                Image_Selected.gameObject.SetActive(false);
                Text_stitle.text = "<color=#38131B>可获得附魔</color><color=#9C1B20> 1-" + api.FmCount.ToString() + " </color><color=#38131B>个</color><color=#9C1B20> Lv" + api.FmLVMin.ToString() + "+</color>";
            }
            Text_stype.text = api.Name;
            Text_slv.text = "Lv" + api.LV;
            Image_icon.sprite = Assets.getSprite("Assets/Resources/UIRes/SMith/icon_" + api.Type + ".png");
            equipProperty.setAPIData(null, api);
        }
    }

    public void setCanForge(bool canforge)
    {
        int skin_ = 1;
        if (canforge)
        {
            skin_ = 1;
        }
        else
        {
            skin_ = 2;
        }
        // Rebuilds only when the skin changes. Rebuilding replaces go and re-maps every view
        // property onto the new prefab's children, so equipProperty is added again to the new
        // Canvas_EquipProperty.
        if (skin_ != skin)
        {
            skin = skin_;
            if (go != null)
            {
                Destroy(go);
            }
            if (skin == 1)
            {
                go = Instantiate(ResourceManager.load("Assets/Resources/UIRes/SMith/SMithNode.prefab") as GameObject);
            }
            else
            {
                go = Instantiate(ResourceManager.load("Assets/Resources/UIRes/SMith/SMithNode1.prefab") as GameObject);
            }
            ViewMapping.mapping(this, go);
            go.transform.SetParent(transform);
            equipProperty = Canvas_EquipProperty.gameObject.AddComponent<Canvas_EquipProperty1>();
            RectTransform r = go.GetComponent<RectTransform>();
            // Pins the prefab to the node's top-left at 324 x 97, the size View_SMith also gives
            // the scroll template.
            r.sizeDelta = new Vector2(324, 97);
            r.pivot = new Vector2(0, 1);
            r.anchorMin = new Vector2(0, 1);
            r.anchorMax = new Vector2(0, 1);
            r.anchoredPosition = new Vector2(0, 0);
            r.localScale = new Vector3(1, 1, 1);
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Hidden rows have vo null, so clicks on them do nothing.
        if (vo != null)
        {
            // Set before openView so the chosen entry is already stored when the info view opens.
            modelSmith.indexvo = vo;
            wage.FrameCore.instance.openView<View_SMithInfo>();
            if (model.user.NewValue == 8003)
            {
                wage.FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
            }
        }
    }
}
