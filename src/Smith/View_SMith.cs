/*
 * Pop-up that lists modelSmith.list as a vertical scroll of SMithNode rows, titled from
 * modelSmith.typename and refreshed each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class View_SMith : ViewBase
{
    public VerticalScrollView scroll;
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    private Model_Smith modelSmith = wage.FrameCore.instance.Model.getModel<Model_Smith>();
    public Image Image_back { get; set; }
    public Text Text_title { get; set; }
    public Image Image_group { get; set; }
    public Button Button_close { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/SMith/View_SMith";
    }

    protected override void onCreate()
    {
        GameObject scrollnode = ResourceManager.load("Assets/Resources/UIRes/SMith/SmithGroup.prefab") as GameObject;
        // Row template size, matching the 324 x 97 that SMithNode forces on its own prefab.
        scrollnode.GetComponent<RectTransform>().sizeDelta = new Vector2(324, 97);
        scroll = Image_group.gameObject.AddComponent<VerticalScrollView>();
        scroll.gap = -8;
        scroll.createNode<SMithNode>(scrollnode, 520, scrollbottom);
        Button_close.onClick.AddListener(closeView);
    }

    protected override void onOpen()
    {
        Text_title.text = modelSmith.typename;
        updateNodeData();

        // Scrolling is turned off while model.user.NewValue is 8003 and turned back on for any
        // other value.
        Image_group.GetComponent<ScrollRect>().enabled = !(model.user.NewValue == 8003);
    }

    protected override void onClose()
    {
        modelSmith.indexPageNode = null;
    }

    private void scrollbottom()
    {

    }

    public void updateNodeData()
    {
        // The list size is set before the node data is refreshed; call this again whenever
        // modelSmith.list changes.
        scroll.resetListSize(modelSmith.list.Count, false);
        scroll.setNodeData(false);
    }
}
