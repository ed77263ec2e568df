// Stand-in for UnityEngine.Events (UnityAction, UnityEvent), written for this project: listeners kept and invoked as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>The listeners of an event. They sit in a serialized list, so Instantiate gives the copy a list of
    /// its own with the same listeners (as Unity copies the listeners set up in the editor).</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<Delegate> m_Calls = new List<Delegate>();

        public void RemoveAllListeners() => m_Calls.Clear();

        private protected void AddCall(Delegate call) => m_Calls.Add(call);

        /// <summary>Removes every listener with this target and method, as Unity does.</summary>
        private protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            m_Calls.RemoveAll(d => d != null && Equals(d.Target, call.Target) && d.Method == call.Method);
        }

        /// <summary>The listeners as they are when Invoke starts (added or removed ones count from the next Invoke),
        /// without those whose target is a destroyed Object.</summary>
        private protected IEnumerable<T> Calls<T>() where T : Delegate
        {
            foreach (var call in m_Calls.ToArray())
                if (call is T typed && (!(call.Target is Object target) || target != null)) yield return typed;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (var call in Calls<UnityAction>()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls<UnityAction<T0>>()) call(arg0);
        }
    }
}
