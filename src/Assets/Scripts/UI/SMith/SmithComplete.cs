/*
 * Shows the finished forge result from model.ForgeEquip. On open it fills the equipment node, the
 * title, and the property and enchantment panels, then closes View_SMith and View_SMithHome behind
 * it. Closing with either button plays a reward icon effect at the equipment node and, at
 * new-player step 8006, raises View_NewPlayer.ClickTarget.
 */
using UnityEngine;
using wage;
using UnityEngine.UI;

public class View_SMithComplete : ViewBase
{
    public Text Text_title { get; set; }
    public Image Image_icon { get; set; }
    public Canvas EquipNode { get; set; }
    public Canvas Canvas_EquipProperty { get; set; }
    public Canvas Canvas_EquipEnchantment { get; set; }
    public Button Button_close { get; set; }
    public Button Button_get { get; set; }
    private EquipNode equip;
    private Canvas_EquipEnchantment equipEnchantment;
    private Canvas_EquipProperty equipProperty;

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Smith modelSmith = FrameCore.instance.Model.getModel<Model_Smith>();

    protected override void initialize()
    {
        this._LayerID = PanelLayer.POPUP_3;
        this.uiPath = "UIRes/SMith/View_SMithComplete";
    }

    protected override void onCreate()
    {
        // The helper components are added once here in onCreate, so onOpen only feeds them data;
        // adding them on each open would stack duplicate components on the same objects.
        equip = EquipNode.gameObject.AddComponent<EquipNode>();
        equipEnchantment = Canvas_EquipEnchantment.gameObject.AddComponent<Canvas_EquipEnchantment>();
        equipProperty = Canvas_EquipProperty.gameObject.AddComponent<Canvas_EquipProperty>();

        Button_close.onClick.AddListener(closeView);
        Button_get.onClick.AddListener(closeView);
    }

    protected override void onOpen()
    {
        equip.SetData(model.ForgeEquip, null);
        Text_title.text = model.ForgeEquip.Name;
        Text_title.color = EquipTools.getEquipColor(model.ForgeEquip.Color);
        equipProperty.setEquipmentData(model.ForgeEquip);
        equipEnchantment.setEquipmentData(model.ForgeEquip);
        Core.closeView<View_SMith>();
        Core.closeView<View_SMithHome>();
    }

    public override void closeView()
    {
        base.closeView();
        // The effect uses the icon for the item's MouldId and starts from the equipment node's
        // world position, which is read after base.closeView has run.
        EffectManager.getInstance().RewardItemEffect(Assets.getIconUrl(1, model.ForgeEquip.MouldId), EquipNode.transform.position, 1);
        if(model.user.NewValue == 8006)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
    } 
}
