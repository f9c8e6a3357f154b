// Stand-in for the Unity engine: the event system (selection) and pointer events delivered to handler interfaces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void OnEnable() { }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped. Unity's BaseEventData keeps it and reads the
        /// current selection and input module through it. This stub also has no Use or used flag.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public MoveDirection moveDir { get; set; }
    }

    /// <summary>The last enabled one is <see cref="current"/>. On its first frame it selects
    /// <see cref="firstSelectedGameObject"/> if nothing is selected, as the input module does. Its Update is the
    /// input module's: when the move axes leave 0 the selected object gets a move, and Submit submits it.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> on = new List<EventSystem>();
        public static EventSystem current => on.LastOrDefault();
        public GameObject firstSelectedGameObject;
        public string horizontalAxis = "Horizontal", verticalAxis = "Vertical", submitButton = "Submit";
        [System.NonSerialized] GameObject selected;
        [System.NonSerialized] bool started, selecting, moving;
        public GameObject currentSelectedGameObject => selected;
        public bool alreadySelecting => selecting;

        public void SetSelectedGameObject(GameObject go)
        {
            if (selecting) { Debug.LogError("Attempting to select " + go + " while already selecting an object."); return; }
            if (go == selected) return;
            selecting = true;
            var data = new BaseEventData(this);
            Execute<IDeselectHandler>(selected, h => h.OnDeselect(data));
            selected = go;
            Execute<ISelectHandler>(selected, h => h.OnSelect(data));
            selecting = false;
        }

        // Sends to the active, enabled handlers on the object itself.
        internal static bool Execute<T>(GameObject go, System.Action<T> send)
        {
            if (go == null) return false;
            var hs = go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
            foreach (var h in hs) try { send(h); } catch (System.Exception e) { Debug.LogException(e); }
            return hs.Count > 0;
        }

        // The object itself or its nearest parent with an active handler of T.
        internal static GameObject Handler<T>(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
                if (t.GetComponents<Component>().Any(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))) return t.gameObject;
            return null;
        }

        protected virtual void Update()
        {
            float x = Input.GetAxis(horizontalAxis), y = Input.GetAxis(verticalAxis);
            bool was = moving;
            moving = x != 0 || y != 0;
            if (moving && !was)
            {
                var e = new AxisEventData(this) { moveDir = Mathf.Abs(x) > Mathf.Abs(y) ? (x > 0 ? MoveDirection.Right : MoveDirection.Left) : (y > 0 ? MoveDirection.Up : MoveDirection.Down) };
                Execute<IMoveHandler>(selected, h => h.OnMove(e));
            }
            if (Input.GetButtonDown(submitButton)) Execute<ISubmitHandler>(selected, h => h.OnSubmit(new BaseEventData(this)));
        }

        internal override void EngineOnEnable() { on.Remove(this); on.Add(this); }
        internal override void EngineOnDisable() { on.Remove(this); started = false; }
        internal override void EngineTick(float dt, float unscaledDt)
        {
            if (started) return;
            started = true;
            if (selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
        }
    }

    public abstract class BaseRaycaster : UIBehaviour { }
    public class PhysicsRaycaster : BaseRaycaster { }

    /// <summary>Stand-in only: the host's pointer. Each event goes to the object's handlers, or to its nearest parent's
    /// that handles it; nothing reaches an inactive object or one under a CanvasGroup that blocks no raycasts.</summary>
    public static class Pointer
    {
        static PointerEventData Data(GameObject go) => new PointerEventData(EventSystem.current) { position = go.transform.position };
        static bool Reachable(GameObject go) => go != null && go.activeInHierarchy && CanvasGroup.Allows(go, true);
        static GameObject Send<T>(GameObject go, System.Action<T> send)
        {
            var h = EventSystem.Handler<T>(go);
            EventSystem.Execute(h, send);
            return h;
        }

        public static void Down(GameObject go)
        {
            if (!Reachable(go)) return;
            var es = EventSystem.current;
            if (es != null && EventSystem.Handler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null);
            var e = Data(go);
            e.pointerPress = Send<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? EventSystem.Handler<IPointerClickHandler>(go);
        }

        public static void Up(GameObject go)
        {
            if (!Reachable(go)) return;
            var e = Data(go);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
        }

        /// <summary>The end of a tap whose Down came a frame before: up, then the click if the object is still there.</summary>
        public static void Click(GameObject go)
        {
            if (!Reachable(go)) return;
            Up(go);
            if (!go.activeInHierarchy) return;
            var e = Data(go);
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
        }

        public static void Enter(GameObject go) { if (Reachable(go)) { var e = Data(go); Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(e)); } }
        public static void Exit(GameObject go) { if (Reachable(go)) { var e = Data(go); Send<IPointerExitHandler>(go, h => h.OnPointerExit(e)); } }

        public static void Drag(GameObject go, Vector2 delta)
        {
            if (!Reachable(go)) return;
            var target = EventSystem.Handler<IDragHandler>(go);
            if (target == null) return;
            var e = Data(go);
            EventSystem.Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(e));
            e.delta = delta;
            e.position += delta;
            EventSystem.Execute<IDragHandler>(target, h => h.OnDrag(e));
            EventSystem.Execute<IEndDragHandler>(target, h => h.OnEndDrag(e));
        }
    }
}
