// The host's side of the UI stand-in (UnityEngine.EventSystems' input module), written for this project: a test or
// host clicks or drags a named UI object and the EventSystem handlers run inside the frames that follow.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Pointer actions on UI objects, delivered as Unity's input module does: in each frame, after Start and before
    /// any Update. The handler object is the target or its nearest ancestor with an active and enabled handler.
    /// A finger also touches the screen (Input: touch 0 Began/Moved/Ended, mouse button 0 on the press frame) and
    /// EventSystem.IsPointerOverGameObject is true through those frames, so scripts that skip touches over the UI
    /// skip these. Nothing is delivered to an inactive target, and then the touch is not over the UI.
    /// Events are delivered whether or not the scene has an EventSystem (scripts reading EventSystem.current need one).
    /// </summary>
    public static class UIInput
    {
        private static readonly Queue<Action> pending = new Queue<Action>();
        private static PointerEventData pointer;

        internal static bool PointerOverUI { get; private set; }

        /// <summary>Presses on the target in the next frame and releases in the one after, where IPointerClickHandler
        /// runs (a Button invokes onClick if it is active and interactable; a Toggle flips isOn). Runs both frames.
        /// Returns whether some object took the click.</summary>
        public static bool Click(GameObject target)
        {
            Vector2 at = target != null ? (Vector2)target.transform.position : Vector2.zero;
            bool clicked = false;
            Run(new List<(Action, Touch)>
            {
                (() => Press(target, at), new Touch { position = at, phase = TouchPhase.Began }),
                (() => clicked = Release(true), new Touch { position = at, phase = TouchPhase.Ended }),
            });
            return clicked;
        }

        /// <summary>Presses on the target at <paramref name="from"/> in the next frame, moves in equal steps to
        /// <paramref name="to"/> over the following <paramref name="steps"/> frames (OnBeginDrag with the first,
        /// then OnDrag each step, with delta the step's move), and releases in the frame after (OnEndDrag).
        /// Runs steps + 2 frames. A drag does not click.</summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps)
        {
            if (steps < 1) throw new ArgumentOutOfRangeException(nameof(steps), "A drag needs at least one step.");
            var frames = new List<(Action, Touch)> { (() => Press(target, from), new Touch { position = from, phase = TouchPhase.Began }) };
            Vector2 last = from;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 at = from + (to - from) * ((float)i / steps);
                frames.Add((() => Move(at), new Touch { position = at, deltaPosition = at - last, phase = TouchPhase.Moved }));
                last = at;
            }
            frames.Add((() => Release(false), new Touch { position = to, phase = TouchPhase.Ended }));
            Run(frames);
        }

        private static void Run(List<(Action step, Touch touch)> frames)
        {
            if (pending.Count > 0 || pointer != null) throw new InvalidOperationException("A UI pointer action is already running.");
            for (int i = 0; i < frames.Count; i++)
            {
                pending.Enqueue(frames[i].step);
                Input.Ahead(i).Touches.Add(frames[i].touch);
            }
            Input.Ahead(0).MouseDown.Add(0);
            try { EngineHost.Frames(frames.Count); }
            finally
            {
                pending.Clear();
                pointer = null;
                PointerOverUI = false;
            }
        }

        /// <summary>Called by EngineHost.Frame after Start and before Update.</summary>
        internal static void ProcessFrame()
        {
            if (pending.Count > 0) pending.Dequeue()();
        }

        private static void Press(GameObject target, Vector2 at)
        {
            pointer = new PointerEventData(EventSystem.current) { pointerId = 0, position = at, pressPosition = at, delta = Vector2.zero };
            PointerOverUI = target != null && target.activeInHierarchy;
            if (!PointerOverUI) return;
            pointer.pointerPress = HandlerObject<IPointerClickHandler>(target);
            pointer.pointerDrag = HandlerObject<IDragHandler>(target);
            pointer.eligibleForClick = true;
        }

        private static void Move(Vector2 at)
        {
            pointer.delta = at - pointer.position;
            pointer.position = at;
            if (pointer.pointerDrag == null || pointer.delta.sqrMagnitude <= 0f) return;
            if (!pointer.dragging)
            {
                Execute<IBeginDragHandler>(pointer.pointerDrag, h => h.OnBeginDrag(pointer));
                pointer.dragging = true;
            }
            if (pointer.pointerPress != pointer.pointerDrag)
            {
                pointer.eligibleForClick = false;
                pointer.pointerPress = null;
            }
            Execute<IDragHandler>(pointer.pointerDrag, h => h.OnDrag(pointer));
        }

        private static bool Release(bool click)
        {
            pointer.delta = Vector2.zero;
            bool clicked = click && pointer.eligibleForClick && pointer.pointerPress != null
                && Execute<IPointerClickHandler>(pointer.pointerPress, h => h.OnPointerClick(pointer));
            if (pointer.dragging && pointer.pointerDrag != null) Execute<IEndDragHandler>(pointer.pointerDrag, h => h.OnEndDrag(pointer));
            pointer.dragging = false;
            pointer.eligibleForClick = false;
            return clicked;
        }

        private static T[] Handlers<T>(GameObject go)
            => go.GetComponents<T>().Where(h => h is Behaviour b ? b != null && b.isActiveAndEnabled : (h as Object) != null).ToArray();

        /// <summary>The object or its nearest ancestor that has an active and enabled handler of this kind.</summary>
        private static GameObject HandlerObject<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }

        /// <summary>Runs the handlers on one object; an exception in one is logged and the others still run.</summary>
        private static bool Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null || !go.activeInHierarchy) return false;
            T[] handlers = Handlers<T>(go);
            foreach (var handler in handlers)
            {
                try { call(handler); }
                catch (Exception e) { Debug.LogError(e); }
            }
            return handlers.Length > 0;
        }
    }
}
