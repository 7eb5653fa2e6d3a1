// A stand-in for the Unity engine: UnityEvent and UnityAction, events that call their listeners when invoked.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners are runtime state: a clone starts with none.
        [NonSerialized] List<Delegate> m_Calls = new List<Delegate>();
        // Listeners saved with a view, called before the added ones.
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        List<Delegate> calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        protected void AddCall(Delegate call) { if (call != null) calls.Add(call); }
        protected void RemoveCall(Delegate call) { calls.RemoveAll(d => d.Equals(call)); }
        public void RemoveAllListeners() { calls.Clear(); }
        // A copy, so that listeners may add or remove listeners while the event runs.
        protected Delegate[] GetCalls() { return calls.ToArray(); }
        protected void InvokePersistentCalls(params object[] args)
        {
            if (m_PersistentCalls == null) return;
            foreach (PersistentCall call in m_PersistentCalls.ToArray()) call.Invoke(args);
        }
    }

    // A listener saved with a view, as Unity saves it: the target object (a component; in a view's JSON {"$ref":".."}
    // with m_TargetAssemblyTypeName naming the component's type on that object) and the name of its method, called
    // with the event's arguments.
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] Object m_Target;
        [SerializeField] string m_TargetAssemblyTypeName;
        [SerializeField] string m_MethodName;

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (!(m_Target is GameObject go) || string.IsNullOrEmpty(m_TargetAssemblyTypeName)) return;
            Type type = Resources.FindType(m_TargetAssemblyTypeName.Split(',')[0].Trim(), typeof(Component));
            if (type != null) m_Target = go.GetComponent(type);
        }

        internal void Invoke(object[] args)
        {
            // This stub calls any method with a matching name and parameter count, passing the
            // event's arguments; Unity's persistent calls also honour each call's state and
            // argument mode, which can pass a fixed stored argument instead.
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
            for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == m_MethodName && m.GetParameters().Length == args.Length)
                    {
                        try { m.Invoke(m_Target, args); }
                        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                        return;
                    }
            Debug.LogError("No method " + m_MethodName + " on " + m_Target.GetType().Name + " for a persistent call");
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate d in GetCalls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(arg0);
            foreach (Delegate d in GetCalls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistentCalls(arg0, arg1);
            foreach (Delegate d in GetCalls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokePersistentCalls(arg0, arg1, arg2);
            foreach (Delegate d in GetCalls()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            InvokePersistentCalls(arg0, arg1, arg2, arg3);
            foreach (Delegate d in GetCalls()) ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
        }
    }
}
