// Stand-in for the Fingers gesture library by Digital Ruby (namespace DigitalRubyShared), written for this
// project: no touches are tracked; a test fires a swipe with SwipeGestureRecognizer.SimulateSwipe (or the
// component's SimulateSwipe), which ends the gesture in that direction and raises its state callbacks as a
// recognised swipe does.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState
    {
        Possible = 1,
        Began = 2,
        Executing = 4,
        Ended = 8,
        EndPending = 16,
        Failed = 32
    }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; private set; } = GestureRecognizerState.Possible;

        public bool Enabled { get; set; } = true;

        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        /// <summary>Sets the state and tells the listeners, as the library does on each state change.</summary>
        protected void SetState(GestureRecognizerState state)
        {
            State = state;
            StateUpdated?.Invoke(this);
        }

        /// <summary>Back to Possible, ready for the next gesture (no callback).</summary>
        public void Reset() => State = GestureRecognizerState.Possible;
    }

    public enum SwipeGestureRecognizerDirection
    {
        Any,
        Left,
        Right,
        Down,
        Up
    }

    public class SwipeGestureRecognizer : GestureRecognizer
    {
        /// <summary>The direction the swipe must have to be recognised; Any takes all four.</summary>
        public SwipeGestureRecognizerDirection Direction { get; set; } = SwipeGestureRecognizerDirection.Any;

        public SwipeGestureRecognizerDirection EndDirection { get; private set; } = SwipeGestureRecognizerDirection.Any;

        /// <summary>Host: a finished swipe in the direction (Left, Right, Down or Up). A swipe the recognizer accepts
        /// ends it (State Ended, EndDirection set) and raises StateUpdated; one against its Direction fails it (State
        /// Failed, raised too). Then it is Possible again. False when disabled or failed.</summary>
        public bool SimulateSwipe(SwipeGestureRecognizerDirection direction)
        {
            if (direction == SwipeGestureRecognizerDirection.Any)
                throw new ArgumentException("A swipe has a direction: Left, Right, Down or Up.", nameof(direction));
            if (!Enabled) return false;
            bool accepted = Direction == SwipeGestureRecognizerDirection.Any || Direction == direction;
            if (accepted) EndDirection = direction;
            SetState(accepted ? GestureRecognizerState.Ended : GestureRecognizerState.Failed);
            Reset();
            return accepted;
        }
    }

    [Serializable]
    public class GestureRecognizerComponentStateUpdatedEvent : UnityEvent<GestureRecognizer> { }

    public abstract class GestureRecognizerComponentScriptBase : MonoBehaviour
    {
        public GestureRecognizer GestureBase { get; protected set; }
    }

    public abstract class GestureRecognizerComponentScript<T> : GestureRecognizerComponentScriptBase where T : GestureRecognizer, new()
    {
        /// <summary>Raised with the gesture on each of its state changes.</summary>
        public GestureRecognizerComponentStateUpdatedEvent GestureStateUpdated = new GestureRecognizerComponentStateUpdatedEvent();

        public T Gesture { get; private set; }

        protected virtual void Awake()
        {
            Gesture = new T();
            GestureBase = Gesture;
            Gesture.StateUpdated += gesture => GestureStateUpdated?.Invoke(gesture);
        }

        protected virtual void OnEnable()
        {
            if (Gesture != null) Gesture.Enabled = true;
        }

        protected virtual void OnDisable()
        {
            if (Gesture != null) Gesture.Enabled = false;
        }
    }

    public class SwipeGestureRecognizerComponentScript : GestureRecognizerComponentScript<SwipeGestureRecognizer>
    {
        public SwipeGestureRecognizerDirection Direction = SwipeGestureRecognizerDirection.Any;

        protected override void Awake()
        {
            base.Awake();
            Gesture.Direction = Direction;
        }

        // The host may set Direction after AddComponent; the recognizer takes it again before the first frame.
        protected virtual void Start() => Gesture.Direction = Direction;

        /// <summary>Host: fires a swipe on this component's recognizer; false if it is not awake, enabled and active,
        /// or the swipe is against its Direction.</summary>
        public bool SimulateSwipe(SwipeGestureRecognizerDirection direction)
            => Gesture != null && isActiveAndEnabled && Gesture.SimulateSwipe(direction);
    }
}
