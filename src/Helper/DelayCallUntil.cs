using System;
using System.Collections;
using UnityEngine;

namespace Helper.CooperativeThreading
{
    /// <summary>
    /// Calls back once the condition holds. It is first checked on the next frame, then every frame.
    /// </summary>
    public class DelayCallUntil : CooperativeCall
    {
        public Coroutine Start(Func<bool> condition, Action completed, MonoBehaviour host) => Run(Until(condition), completed, host);

        public Coroutine Start<T>(Func<bool> condition, T param, Action<T> completed, MonoBehaviour host) => Start(condition, () => completed(param), host);

        private static IEnumerator Until(Func<bool> condition)
        {
            do yield return null;
            while (!condition());
        }
    }
}
