/*
 * Represents one equipment type in the smithy grid. setCanForge marks the node forgeable when an
 * entry in model.fslist has CanForge above zero and a config Type matching this node, and swaps in
 * one of two prefabs to show that. A click stores the type, the name and the type-filtered recipe
 * list in Model_Smith, records this node as indexPageNode and opens View_SMith.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;
using UnityEngine.EventSystems;

public class View_SMithPageNode : MonoBehaviour,IPointerClickHandler
{
    public Image Image_back { get; set; }
    public Text Text_title { get; set; }
    public Image Image_icon { get; set; }
    private GameObject go;
    /// <summary>
    /// skin starts at 0, which matches neither 1 nor 2, so the first setCanForge call always builds
    /// the child prefab.
    /// </summary>
    private int skin;
    private int type = 1;
    private string typename = string.Empty;
    private string apicion = string.Empty;

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Smith modelSmith = FrameCore.instance.Model.getModel<Model_Smith>();

    public void SetData(SmithPageAPI api)
    {
        this.type = api.Type;
        this.typename = api.Name;
        this.apicion = api.Icon;
        setCanForge();
    }

    public void setCanForge()
    {
        bool canForge = false;
        for(int i = 0; i < model.fslist.Count; i++)
        {
            if(model.fslist[i].CanForge > 0)
            {
                EquipmentAPI api = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", model.fslist[i].ID) as EquipmentAPI;
                if(api!= null && api.Type == type)
                {
                    canForge = true;
                    break;
                }
            }
        }
        int skin_ = 1;
        if(canForge)
        {
            skin_ = 1;
        }
        else
        {
            skin_ = 2;
        }
        // When the skin changes, the old child is destroyed and the title and icon are set on the
        // newly mapped child. When the skin is unchanged, nothing is rebuilt.
        if(skin_ != skin)
        {
            skin = skin_;
            if (go != null)
            {
                GameObject.Destroy(go);
            }
            GameObject prefab;
            if (skin == 1)
            {
                prefab = ResourceManager.load("Assets/Resources/UIRes/SMith/View_SMithPageNode.prefab") as GameObject;
            }
            else
            {
                prefab = ResourceManager.load("Assets/Resources/UIRes/SMith/View_SMithPageNode1.prefab") as GameObject;
            }
            go = GameObject.Instantiate(prefab);
            ViewMapping.mapping(this, go);
            go.transform.SetParent(this.transform);
            RectTransform trans = go.GetComponent<RectTransform>();
            trans.sizeDelta = new Vector2(146, 102);
            trans.pivot = new Vector2(0, 1);
            trans.anchorMin = new Vector2(0, 1);
            trans.anchorMax = new Vector2(0, 1);
            trans.anchoredPosition = new Vector2(0, 0);
            trans.localScale = new Vector3(1, 1, 1);
            Text_title.text = typename;
            Image_icon.sprite = Assets.getSprite("Assets/Resources/UIRes/SMith/" + apicion + ".png");
        }
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        // At new-player step 8002, the click also raises View_NewPlayer.ClickTarget.
        if(model.user.NewValue == 8002)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
        modelSmith.type = type;
        modelSmith.typename = typename;
        setIndexList();
        // indexPageNode lets View_SMithHome rebuild this list after fresh 7001 data arrives.
        modelSmith.indexPageNode = this;
        FrameCore.instance.openView<View_SMith>();
    }

    public void setIndexList()
    {
        // Filters fslist by this node's type without checking CanForge, so the list also holds
        // entries that cannot be forged yet. Entries with no config record are left out.
        List<ForgescrollVO> list = new List<ForgescrollVO>();
        for (int i = 0; i < model.fslist.Count; i++)
        {
            EquipmentAPI api = Config.instance.getApiNode("16b2f9ea1e2c54c9a37e70a6d128b54d", model.fslist[i].ID) as EquipmentAPI;
            if (api != null && api.Type == type)
            {
                list.Add(model.fslist[i]);
            }
        }
        modelSmith.list = list;
    }
}
