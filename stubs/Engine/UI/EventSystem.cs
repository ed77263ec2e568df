// Stand-in for UnityEngine.EventSystems (EventSystem, PointerEventData, handler interfaces), written for this project:
// pointer events come from the host through UIInput, not from raycasts.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        /// <summary>How far the pointer moved since the last frame.</summary>
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }

        internal GameObject pointerPress;
        internal GameObject pointerDrag;
        internal bool dragging;
        internal bool eligibleForClick;
    }

    /// <summary>A scene needs one, as in Unity: <c>current</c> is the first enabled EventSystem, null without one.</summary>
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        private void OnEnable()
        {
            if (!systems.Contains(this)) systems.Add(this);
        }

        private void OnDisable() => systems.Remove(this);

        /// <summary>True while the host presses, drags or clicks on a UI object (UIInput), for any pointer.</summary>
        public bool IsPointerOverGameObject() => UIInput.PointerOverUI;

        public bool IsPointerOverGameObject(int pointerId) => UIInput.PointerOverUI;
    }
}
