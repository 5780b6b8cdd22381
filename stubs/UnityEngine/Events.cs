// Stand-in for the Unity engine API: UnityEngine.Events (UnityAction, UnityEvent; runtime listeners and persistent calls to methods without parameters).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // a call set in a scene or prefab: the method of that name on the target
    [Serializable]
    internal class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void Add(Delegate d) { m_Calls.Add(d); }
        internal void Remove(Delegate d) { m_Calls.RemoveAll(c => c.Equals(d)); }
        internal Delegate[] Calls { get { return m_Calls.ToArray(); } }
        // the persistent calls run first, then the runtime listeners
        internal void InvokePersistent()
        {
            // Unlike Unity, whose persistent calls can pass a fixed argument or the event's own
            // arguments, this stub calls only a method with no parameters on each target that
            // still exists.
            foreach (var p in m_PersistentCalls.ToArray())
                if (p.m_Target) ((Action)Delegate.CreateDelegate(typeof(Action), p.m_Target, Engine.FindMethod(p.m_Target.GetType(), p.m_MethodName, 0)))();
        }
        public void RemoveAllListeners() { m_Calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> c in Calls) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(); foreach (UnityAction<T0, T1> c in Calls) c(arg0, arg1); }
    }
}
