/*
 * Shows one adventure event slot on the main page, with the event icon and a "new" mark, or an
 * empty slot when SetData gets no AdvenEventVO. A click on a filled slot clears the new flag and
 * opens Alert_OpenDungeonNode for that event. When the alert calls back, the node passes the same
 * event to the callBack given in SetData.
 */
using System;
using wage;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 主页的冒险事件节点：点击后探索一会儿，再打开事件
/// </summary>
public class DungeonEventNode : MonoBehaviour, IPointerClickHandler, IAudoLayoutNode
{
    public Image Image_icon { get; set; }
    public Image Image_new { get; set; }

    /// <summary>
    /// Null both for an empty slot and when the VO passed in is not an AdvenEventVO; clicks are
    /// ignored then.
    /// </summary>
    private AdvenEventVO vo;
    /// <summary>
    /// Kept from the latest SetData and read only when the alert calls back, so a later SetData
    /// replaces the callback for an alert that is still open.
    /// </summary>
    private Action<VO> callBack;

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void SetData(VO vo, Action<VO> callBack = null)
    {
        // The as cast turns any other VO type into null, which shows the node as empty.
        this.vo = vo as AdvenEventVO;
        this.callBack = callBack;
        //空位不显示
        Image_icon.gameObject.SetActive(this.vo != null);
        // The new mark needs both a real event and IsNew equal to 1; any other value hides it.
        Image_new.gameObject.SetActive(this.vo != null && this.vo.IsNew == 1);
        if (this.vo != null)
        {
            Image_icon.sprite = getDoungeonEventIcon(this.vo.CId);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (vo == null)
        {
            return;
        }
        // The local copy is what the lambda captures, so the callback gets this event even if
        // SetData changes vo before the alert answers.
        AdvenEventVO _vo = vo;
        // IsNew is cleared on the shared VO itself, so other views holding the same object also
        // see it as read.
        _vo.IsNew = 0;
        Image_new.gameObject.SetActive(false);
        // The view is opened first, and SetData then goes to the instance that getView returns.
        FrameCore.instance.openView<Alert_OpenDungeonNode>();
        FrameCore.instance.View.getView<Alert_OpenDungeonNode>().SetData(_vo, () =>
        {
            if (callBack != null) callBack(_vo);
        });
    }

    //事件图标
    public static Sprite getDoungeonEventIcon(int CId)
    {
        // Icons are looked up by event CId, e.g. CId 12 gives UIRes/Dungeon/event_12.png through
        // Assets.getSprite.
        return Assets.getSprite("Assets/Resources/UIRes/Dungeon/event_" + CId + ".png");
    }
}
