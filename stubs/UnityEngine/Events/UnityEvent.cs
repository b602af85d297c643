// Stand-in for Unity's UnityEngine.Events: the UnityAction delegates and UnityEvent, a list of listeners
// called in the order they were added. A listener that throws stops the call and the exception propagates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> _calls = new List<Delegate>();

        private protected void AddCall(Delegate call) => _calls.Add(call);

        private protected void RemoveCall(Delegate call) => _calls.RemoveAll(c => c.Equals(call));

        /// <summary>The listeners as they are when the invocation starts.</summary>
        private protected Delegate[] Calls() => _calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
        }
    }
}
