// Stand-in for the Unity engine: UnityEvent and UnityAction.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);

    public class UnityEventBase<D> where D : System.Delegate
    {
        protected List<D> calls = new List<D>();
        public void AddListener(D call) => calls.Add(call);
        protected D[] Calls => calls.ToArray();
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        /// <summary>
        /// Only AddListener calls run here; Unity also runs persistent listeners.
        /// </summary>
        public void Invoke() { foreach (var c in Calls) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 a) { foreach (var c in Calls) c(a); }
    }
}
