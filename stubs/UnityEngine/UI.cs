// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the UI components keep their
// state (text, sprite, colour, toggle, input, scroll) and raise their events; nothing is drawn. Pointer events
// come from the player's commands.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// Each listener runs inside Engine.Guard, so in this stub a listener that throws may not
        /// stop the listeners after it; that depends on what Engine.Guard does.
        /// </summary>
        public void Invoke() { foreach (var l in listeners.ToList()) Engine.Guard(() => l()); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (var l in listeners.ToList()) Engine.Guard(() => l(arg)); }
    }
}

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public GameObject selectedObject;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public InputButton button;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public GameObject pointerEnter;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
        public int clickCount = 1;
        public bool dragging;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        static readonly Material defaultMaterial = new Material { name = "Default UI Material" };
        Material _material;
        public Color color = Color.white;
        /// <summary>The default UI material unless one is set, as in Unity.</summary>
        public Material material { get { return _material ?? defaultMaterial; } set { _material = value; } }
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>
        /// Image and RawImage do not override this here, so it never resizes anything, unlike
        /// Unity, where they size the rect to the sprite or texture.
        /// </summary>
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Duration and time scale are ignored: the alpha is written straight into color, whereas
        /// Unity tweens the canvas renderer's alpha over the duration and leaves color as it was.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        string _text = string.Empty;
        public virtual string text { get { return _text; } set { _text = value ?? string.Empty; } }
        public int fontSize = 14;
        public Font font;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public float lineSpacing = 1;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        /// <summary>
        /// This is only an estimate from the font size, not a glyph measurement as in Unity: each
        /// character below 0x2E80 counts as half the size and any other character as the full size,
        /// so "ab" at size 14 gives 14.
        /// </summary>
        public float preferredWidth { get { return _text.Sum(ch => ch < 0x2E80 ? fontSize / 2f : fontSize); } }
        /// <summary>
        /// Height is line count times font size times lineSpacing, so two lines at size 14 and
        /// spacing 1 give 28.
        /// </summary>
        public float preferredHeight { get { return (_text.Count(ch => ch == '\n') + 1) * fontSize * lineSpacing; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        /// <summary>
        /// Setting this overwrites sprite itself, unlike Unity, where the override is kept apart
        /// and clearing it shows the original sprite again.
        /// </summary>
        public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1;
        public bool preserveAspect;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button triggers the click here, while Unity only responds to the left
            // button.
            if (IsInteractable()) onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        internal void NotifyOn(Toggle on)
        {
            foreach (var t in toggles.ToList())
                if (t != on && t.isOn) t.isOn = false;
        }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
        public void SetAllTogglesOff() { foreach (var t in toggles.ToList()) t.isOn = false; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool _isOn;
        ToggleGroup _group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic;
        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.toggles.Remove(this);
                _group = value;
                if (_group != null) { _group.toggles.Add(this); if (_isOn) _group.NotifyOn(this); }
            }
        }
        /// <summary>Setting it to a new value raises onValueChanged.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && _group != null) _group.NotifyOn(this);
                onValueChanged.Invoke(value);
            }
        }
        /// <summary>
        /// As with Button, this stub accepts every button, while Unity toggles only on a left
        /// click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            if (_isOn && _group != null && !_group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public enum ContentType { Standard, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin }
        string _text = string.Empty;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit;
        public ContentType contentType;
        public Text textComponent;
        public Graphic placeholder;
        public bool readOnly;
        /// <summary>Setting it to a new value raises onValueChanged, as typing does.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? string.Empty;
                // Only the length limit is applied: contentType does not filter characters,
                // although Unity validates the characters of an IntegerNumber, Name or similar
                // field.
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>What typing the text and leaving the field does.</summary>
        public void Type(string value)
        {
            if (readOnly || !IsInteractable()) return;
            text = value;
            onEndEdit.Invoke(_text);
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        RectTransform Content { get { return content != null ? content : (RectTransform)(transform.childCount > 0 ? transform.GetChild(0) : transform); } }
        RectTransform View { get { return viewport != null ? viewport : (RectTransform)transform; } }
        Vector2 Room
        {
            get
            {
                return new Vector2(Math.Max(0, Content.sizeDelta.x - View.sizeDelta.x), Math.Max(0, Content.sizeDelta.y - View.sizeDelta.y));
            }
        }

        /// <summary>(0,0) is the bottom left, (0,1) the top: moving it moves the content and raises onValueChanged.</summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetContent(new Vector2(-value.x * Room.x, (1 - value.y) * Room.y)); }
        }
        public float horizontalNormalizedPosition
        {
            get { return Room.x <= 0 ? 0 : Mathf.Clamp01(-Content.anchoredPosition.x / Room.x); }
            set { normalizedPosition = new Vector2(value, verticalNormalizedPosition); }
        }
        public float verticalNormalizedPosition
        {
            get { return Room.y <= 0 ? 1 : Mathf.Clamp01(1 - Content.anchoredPosition.y / Room.y); }
            set { normalizedPosition = new Vector2(horizontalNormalizedPosition, value); }
        }

        void SetContent(Vector2 p)
        {
            var r = Room;
            p = new Vector2(horizontal ? Mathf.Clamp(p.x, -r.x, 0) : Content.anchoredPosition.x,
                            vertical ? Mathf.Clamp(p.y, 0, r.y) : Content.anchoredPosition.y);
            Content.anchoredPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }

        public void StopMovement() { velocity = Vector2.zero; }
        public void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// The drag moves the content by the pointer delta and clamps it at once, without the
        /// elastic overshoot or inertia Unity gives by default, and velocity stays at whatever was
        /// set.
        /// </summary>
        public void OnDrag(PointerEventData eventData) { SetContent(Content.anchoredPosition + eventData.delta); }
        public void OnEndDrag(PointerEventData eventData) { }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }

    /// <summary>
    /// No layout is computed here: layout groups, ContentSizeFitter and LayoutRebuilder leave child
    /// positions and sizes unchanged, whereas Unity arranges and resizes them.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit;
        public FitMode verticalFit;
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
        public bool useGraphicAlpha = true;
    }
    public class Outline : Shadow { }
}
