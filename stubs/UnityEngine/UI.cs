// Stand-in for the Unity engine: UI components (state and events only, nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class GraphicRaycaster : BaseRaycaster { }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
    }

    /// <summary>A pointer press selects it (when interactable and navigable). Not interactable under a CanvasGroup
    /// that is not interactable. A move selects the nearest other navigable one in that direction, by position.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IMoveHandler
    {
        static readonly List<Selectable> live = new List<Selectable>();
        bool canInteract = true;
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
        public bool interactable
        {
            get => canInteract;
            set
            {
                canInteract = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }
        public virtual bool IsInteractable() => canInteract && CanvasGroup.Allows(gameObject, false);
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        public virtual void OnMove(AxisEventData eventData)
        {
            var d = eventData.moveDir;
            bool across = d == MoveDirection.Left || d == MoveDirection.Right;
            var mode = navigation.mode;
            // Explicit mode returns here without moving, since this Navigation has no target
            // fields, whereas Unity's Explicit mode follows selectOnUp, selectOnDown, selectOnLeft
            // and selectOnRight.
            if (mode != Navigation.Mode.Automatic && mode != (across ? Navigation.Mode.Horizontal : Navigation.Mode.Vertical)) return;
            float dx = d == MoveDirection.Right ? 1 : d == MoveDirection.Left ? -1 : 0, dy = d == MoveDirection.Up ? 1 : d == MoveDirection.Down ? -1 : 0;
            Selectable best = null;
            float bestScore = 0;
            foreach (var s in live)
            {
                if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                Vector3 off = s.transform.position - transform.position;
                float along = off.x * dx + off.y * dy, score = along > 0 ? along / off.sqrMagnitude : 0;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            if (best != null) best.Select();
        }

        protected override void OnEnable() => live.Add(this);
        internal override void EngineOnDisable() => live.Remove(this);
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// These are plain fields, so changing them does not re-clamp value, whereas Unity's
        /// minValue and maxValue setters re-clamp it.
        /// </summary>
        public float minValue = 0, maxValue = 1;
        float v;
        public float value
        {
            get => v;
            set { float n = Mathf.Clamp(value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(n); }
        }
        // Left/right step the value by a tenth of its range; up/down navigate.
        public override void OnMove(AxisEventData eventData)
        {
            var d = eventData.moveDir;
            if (d != MoveDirection.Left && d != MoveDirection.Right) base.OnMove(eventData);
            else if (IsInteractable()) value += (d == MoveDirection.Right ? 0.1f : -0.1f) * (maxValue - minValue);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        int v;
        /// <summary>
        /// Setting value raises no event, as this Dropdown has no onValueChanged, whereas Unity's
        /// Dropdown invokes onValueChanged when the value changes.
        /// </summary>
        public int value { get => v; set => v = Mathf.Clamp(value, 0, Math.Max(options.Count - 1, 0)); }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    /// <summary>Normalized positions place content (a child of the viewport) between its two ends in the viewport:
    /// 0 = left/bottom edges aligned, 1 = right/top edges aligned. Drags move the content, clamped to its ends.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        RectTransform View => viewport != null ? viewport : transform as RectTransform;

        public float horizontalNormalizedPosition { get => Get(0); set => Set(0, value); }
        public float verticalNormalizedPosition { get => Get(1); set => Set(1, value); }

        float Range(int axis, out float viewMin)
        {
            Rect v = View.rect, c = content.rect;
            viewMin = axis == 0 ? v.xMin : v.yMin;
            return axis == 0 ? c.width - v.width : c.height - v.height;
        }
        float ContentMin(int axis) => axis == 0 ? content.localPosition.x + content.rect.xMin : content.localPosition.y + content.rect.yMin;
        float Get(int axis)
        {
            if (content == null || View == null) return 0;
            float r = Range(axis, out float vm);
            return r <= 0 ? (vm > ContentMin(axis) ? 1 : 0) : (vm - ContentMin(axis)) / r;
        }
        void Set(int axis, float n)
        {
            if (content == null || View == null) return;
            float r = Range(axis, out float vm);
            if (r <= 0) return;
            var p = content.localPosition;
            float min = vm - n * r - (axis == 0 ? content.rect.xMin : content.rect.yMin);
            content.localPosition = axis == 0 ? new Vector3(min, p.y, p.z) : new Vector3(p.x, min, p.z);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var d = eventData.delta;
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
        }
        /// <summary>
        /// Release puts the content straight back inside its ends, with no elastic easing and no
        /// inertia, whereas Unity's ScrollRect defaults to elastic movement with inertia.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (content == null) return;
            if (horizontal) horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition);
            if (vertical) verticalNormalizedPosition = Mathf.Clamp01(verticalNormalizedPosition);
        }
    }
}
