// Stand-in for UnityEngine.Events.UnityEvent and its generic forms: runtime listeners called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not serialized, so a copy made by Instantiate starts without them.
        [NonSerialized] List<UnityAction> calls;
        List<UnityAction> Calls => calls ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Calls.Add(call);
        public void Invoke() { foreach (UnityAction c in Calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> calls;
        List<UnityAction<T0>> Calls => calls ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => Calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls.ToArray()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        [NonSerialized] List<UnityAction<T0, T1>> calls;
        List<UnityAction<T0, T1>> Calls => calls ??= new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => Calls.Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls.ToArray()) c(arg0, arg1); }
    }
}
