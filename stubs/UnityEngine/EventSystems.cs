// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// UnityEngine.EventSystems: EventSystem (selection), StandaloneInputModule, event data, handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it and reads the
        /// selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
        public InputButton button { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem _current;
        GameObject selected;
        bool selecting;
        [SerializeField] GameObject m_FirstSelected;

        public static EventSystem current { get => _current; set => _current = value; }
        public GameObject currentSelectedGameObject => selected;
        public GameObject firstSelectedGameObject { get => m_FirstSelected; set => m_FirstSelected = value; }
        public bool alreadySelecting => selecting;

        /// <summary>
        /// Each newly enabled system becomes current here; in Unity, current is the first enabled
        /// system in its list.
        /// </summary>
        internal override void EngineEnable() { systems.Add(this); _current = this; }
        internal override void EngineDisable()
        {
            systems.Remove(this);
            if (_current == this) _current = systems.Count > 0 ? systems[systems.Count - 1] : null;
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            if (selected == this.selected) return;
            selecting = true;
            try
            {
                ExecuteEvents.Execute<IDeselectHandler>(this.selected, pointer, (h, d) => h.OnDeselect(d), false);
                this.selected = selected;
                ExecuteEvents.Execute<ISelectHandler>(selected, pointer, (h, d) => h.OnSelect(d), false);
            }
            finally { selecting = false; }
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        public virtual void ActivateModule() { }
        public virtual void DeactivateModule() { }
    }

    public class StandaloneInputModule : BaseInputModule
    {
        [SerializeField] bool m_ForceModuleActive;
        public bool forceModuleActive { get => m_ForceModuleActive; set => m_ForceModuleActive = value; }

        // Activation selects the current selection again, or the first selected object.
        public override void ActivateModule()
        {
            var es = eventSystem;
            if (es == null) return;
            var go = es.currentSelectedGameObject != null ? es.currentSelectedGameObject : es.firstSelectedGameObject;
            // Clearing first fires OnDeselect and then OnSelect again on an object that was
            // already selected; Unity passes the object straight to SetSelectedGameObject, which
            // changes nothing for an object already selected.
            es.SetSelectedGameObject(null);
            es.SetSelectedGameObject(go);
        }
        public override void DeactivateModule() { if (eventSystem != null) eventSystem.SetSelectedGameObject(null); }
    }

    // Runs a handler on the first object, from target up through its parents (when bubbling), that has one.
    internal static class ExecuteEvents
    {
        internal static GameObject Execute<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> f, bool bubble = true) where T : class, IEventSystemHandler
        {
            for (var t = target ? target.transform : null; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (var c in t.gameObject.components.ToArray())
                    if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
                if (handlers.Count == 0) { if (bubble) continue; return null; }
                foreach (var h in handlers)
                {
                    try { f(h, data); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return t.gameObject;
            }
            return null;
        }
    }
}
