// Stand-in for UnityEngine.EventSystems (engine): EventSystem delivering host pointer events to handler interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    // Host hook: the kinds of pointer event EventSystem.Send delivers.
    public enum PointerEvent { Down, Up, Click, BeginDrag, Drag, EndDrag, Enter, Exit, Scroll }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        static EventSystem() { EngineLoop.Resetting += () => { s_Current = null; InputFilter = null; }; }

        // Host hook: null lets every target through; the modality stand-in narrows it to the top modal.
        public static Func<GameObject, bool> InputFilter;

        // Created on demand, kept across scene loads. Stays current while disabled (it then drops events).
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public int pixelDragThreshold { get; set; } = 10;
        bool pointerOver; // the pointer is on an object: from a hit until the press ends

        void OnEnable() { if (s_Current == null) s_Current = this; }
        void OnDestroy() { if (ReferenceEquals(s_Current, this)) s_Current = null; }

        // An open modal's full-screen blocker takes the pointer wherever it is (this object is in no modal).
        public bool IsPointerOverGameObject() { return pointerOver || (InputFilter != null && !InputFilter(gameObject)); }
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }

        public void Tap(GameObject target, Vector2 pos)
        {
            Send(target, PointerEvent.Down, pos);
            Send(target, PointerEvent.Up, pos);
            Send(target, PointerEvent.Click, pos);
        }

        // Host delivery, like the engine's input module after its raycast hit `target`: the first object
        // from target up its parents with an enabled handler of the kind gets it.
        public void Send(GameObject target, PointerEvent kind, Vector2 screenPos, Vector2 delta = default(Vector2))
        {
            if (!enabled || target == null || !target.activeInHierarchy) return;
            // Down/Click/Enter/Scroll come from a raycast; up and drag events go to the object pressed before.
            bool raycast = kind == PointerEvent.Down || kind == PointerEvent.Click || kind == PointerEvent.Enter || kind == PointerEvent.Scroll;
            if (raycast && !RaycastTarget(target)) return;
            pointerOver = true;
            if (InputFilter == null || InputFilter(target))
            {
                PointerEventData data = new PointerEventData(this) { position = screenPos, delta = delta };
                switch (kind)
                {
                    case PointerEvent.Down: Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data)); break;
                    case PointerEvent.Up: Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data)); break;
                    case PointerEvent.Click: Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data)); break;
                    case PointerEvent.BeginDrag: Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data)); break;
                    case PointerEvent.Drag: Execute<IDragHandler>(target, h => h.OnDrag(data)); break;
                    case PointerEvent.EndDrag: Execute<IEndDragHandler>(target, h => h.OnEndDrag(data)); break;
                    case PointerEvent.Enter: Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data)); break;
                    case PointerEvent.Exit: Execute<IPointerExitHandler>(target, h => h.OnPointerExit(data)); break;
                    case PointerEvent.Scroll:
                        data.delta = Vector2.zero;
                        data.scrollDelta = delta;
                        Execute<IScrollHandler>(target, h => h.OnScroll(data));
                        break;
                }
            }
            if (kind == PointerEvent.Up || kind == PointerEvent.Click || kind == PointerEvent.EndDrag || kind == PointerEvent.Exit)
                pointerOver = false;
        }

        static void Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
                if (handlers.Count == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return;
            }
        }

        // A target the raycast can hit: its graphics (if any) include an enabled raycast target and no
        // CanvasGroup above it has blocksRaycasts off.
        static bool RaycastTarget(GameObject go)
        {
            bool hasGraphic = false, hit = false;
            foreach (Graphic g in go.GetComponents<Graphic>())
            {
                hasGraphic = true;
                hit |= g.isActiveAndEnabled && g.raycastTarget;
            }
            if (hasGraphic && !hit) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup cg in t.gameObject.GetComponents<CanvasGroup>())
                    if (cg.enabled && !cg.blocksRaycasts) return false;
            return true;
        }
    }
}
