// Stands in for Unity's UnityEngine.Events (UnityAction, UnityEvent): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners added at run time are not serialized, so a clone made by Instantiate starts with none.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> m_Calls;
        List<UnityAction> calls { get { return m_Calls ?? (m_Calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        // Listeners added or removed while invoking take effect from the next Invoke.
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls;
        List<UnityAction<T0>> calls { get { return m_Calls ?? (m_Calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        [NonSerialized] List<UnityAction<T0, T1>> m_Calls;
        List<UnityAction<T0, T1>> calls { get { return m_Calls ?? (m_Calls = new List<UnityAction<T0, T1>>()); } }

        public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in calls.ToArray()) call(arg0, arg1);
        }
    }
}
