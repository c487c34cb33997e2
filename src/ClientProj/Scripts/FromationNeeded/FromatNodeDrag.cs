/*
 * Lets a filled formation slot be dragged inside its parent and reports the drop target through
 * FrameCore events. During the drag, the node ignores raycasts so the object under the pointer can
 * be found at drop time. Dropping on a group cell sends Changepoint, on the delete area sends
 * DeleteHero, and on another slot sends SwapHeroPoint. Anywhere else that is hit, it sends
 * gotoOldPoint. A click opens the hero info view unless the user's NewValue is one of three
 * excluded values.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using wage;
using System.Collections.Generic;

public class FromatNodeDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, ICanvasRaycastFilter, IPointerClickHandler {

    /// <summary>
    /// Static and set once, from the parent of the first node ever dragged.
    /// </summary>
    private static Transform canvasTra;
    private Vector3 OldP;
    private Vector3 OffP;
    private Camera canvasCamera;
    public bool isRaycastLocationValid = true;
    /// <summary>
    /// Resolved when the component is created, so FrameCore must already hold its model by then.
    /// </summary>
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    public void OnBeginDrag(PointerEventData eventData) {
        if (canvasTra == null) {
            canvasTra = transform.parent;
        }
        canvasCamera = Common.cam;
        Vector2 tl;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform,Input.mousePosition, Common.cam, out tl);
        OldP = transform.localPosition;

        // The offset keeps the grab point under the pointer. For example, a node at (100,50)
        // grabbed at (90,40) gets an offset of (10,10), and moving the pointer to (200,0) places
        // it at (210,10).
        OffP = new Vector3(OldP.x - tl.x, OldP.y - tl.y, 0);

        // Moving the node to the last sibling draws it above the other slots, and turning off
        // raycasts lets the drop target under it be hit.
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        isRaycastLocationValid = false;

        FrameCore.instance.dispatchEvent("OnBeginDragHero", null);

    }

    public void OnDrag(PointerEventData eventData) {

        Vector2 tl;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, Input.mousePosition, Common.cam, out tl);
        transform.localPosition = new Vector3(tl.x + OffP.x, tl.y + OffP.y, 0);
    }

   
    public void OnEndDrag(PointerEventData eventData) {
        int cacheHeroId = transform.GetComponent<FromatNode>().vo.getIntV("Id");
        GameObject go = eventData.pointerCurrentRaycast.gameObject;
        

        // When nothing is hit, no drop event is sent and the node is not moved back here.
        if (go) {
            if (go.tag == "FromatNodeGroup") {

                Fromation_yinziTag temp = go.GetComponent<Fromation_yinziTag>();
                if (temp != null) {
                    FrameCore.instance.dispatchEvent("Changepoint",
                        new Dictionary<int, int>() { { cacheHeroId, temp.index } });
                }

            }
            else if (go.tag == "FormatNodeDelete")
            {
                FrameCore.instance.dispatchEvent("DeleteHero", cacheHeroId);
            }
            else
            {
                // The hit object is expected to be a child of another slot, so FromatNode is
                // looked up on its parent.
                FromatNode otherFromatNode = go.transform.parent.GetComponent<FromatNode>();
                if (otherFromatNode)
                {
                    VO otherVO = otherFromatNode.vo;
                    FrameCore.instance.dispatchEvent("SwapHeroPoint", new List<int> { cacheHeroId , otherVO.getIntV("Id")});
                }
                else {

                    // The node moves back to where the drag started before the event is sent.
                    transform.localPosition = OldP;
                    FrameCore.instance.dispatchEvent("gotoOldPoint", cacheHeroId);
                }
            }
            
        }
           
        isRaycastLocationValid = true;
        FrameCore.instance.dispatchEvent("OnEndDragHero", null);
    }




    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
        return isRaycastLocationValid;
    }

    public void OnPointerClick(PointerEventData eventData) {

        // For these three NewValue values, the click does nothing.
        if (model.user.NewValue == 15009)
        {
            return;
        }

        if (model.user.NewValue == 20003)
        {
            return;
        }

        if (model.user.NewValue == 20006)
        {
            return;
        }
        // HeroindexVO is null when this slot holds a non-hero VO.
        FrameCore.instance.Model.getModel<ModelData>().HeroindexVO = transform.GetComponent<FromatNode>().vo as HeroVO;
        FrameCore.instance.Model.getModel<ModelData>().FromatHeroType = 2;
        FrameCore.instance.openView<View_FromatHeroInfo>();
        FrameCore.instance.View.getView<View_FromatHeroInfo>().setFrameData(false);
    }
}
