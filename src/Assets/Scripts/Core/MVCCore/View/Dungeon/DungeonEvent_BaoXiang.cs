/*
 * Popup for one dungeon adventure event. When it opens, it reads the current event from the shared
 * ModelData, looks up that event's config entry by its CId, and fills the title, description,
 * button caption and icon from it. Pressing the confirm button sends request 9004 with the event's
 * Id. The reply arrives as the ServerData_9004 event, which closes the popup. The listener is
 * added in onOpen and removed in onClose, so a reply is handled only while the popup is open.
 */
using System.Collections.Generic;
using wage;
using UnityEngine;
using UnityEngine.UI;

public class DungeonEvent_BaoXiang : ViewBase
{
    private AdvenEventAPI api;

    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    public Text titles { get; set; }
    public Image Image_Icon { get; set; }
    public Button okBut { get; set; }
    public Button close { get; set; }
    public Canvas TextBar { get; set; }
    private TextBar textBar { get; set; }

    protected override void initialize()
    {
        this._LayerID = PanelLayer.POPUP_1;

        this.uiPath = "UIRes/Dungeon/DungeonEvent_BaoXiang";
    }

    protected override void onCreate()
    {
        okBut.onClick.AddListener(OKClick);
        close.onClick.AddListener(closeView);
    }

    protected override void onOpen()
    {
        Core.addEvent("ServerData_9004", this.ServerData_9004);

        this.api = Config.instance.getApiNode("cd5a6c3f0b924ce663e8d48e44eecf2c", this.model.advenVO.CId) as AdvenEventAPI;
        textBar = this.TextBar.gameObject.AddComponent<TextBar>();

        titles.text = this.api.Name;
        textBar.setText(api.Desc);

        this.okBut.GetComponentInChildren<Text>().text = this.api.Button;

        Image_Icon.sprite = DungeonEventNode.getDoungeonEventIcon(this.api.ID);
    }

    protected override void onClose()
    {
        Core.removeEvent("ServerData_9004", this.ServerData_9004);
    }

    private void OKClick()
    {
        Core.call("9004", new Dictionary<string, string>() { { "id", this.model.advenVO.Id.ToString() } });
    }
    private void ServerData_9004(FrameEvent evt)
    {

        closeView();

        // ClickTarget is dispatched through FrameCore only when the player's NewValue is exactly
        // 3002.
        if (this.model.user.NewValue == 3002)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
    }
}
