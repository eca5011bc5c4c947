using System;
using System.Collections;
using UnityEngine;

namespace Helper.CooperativeThreading
{
    /// <summary>
    /// A call made once a wait ends, run as a coroutine on the host it is started on. Starting it
    /// again stops the wait still running, so only the last start calls back.
    /// </summary>
    public abstract class CooperativeCall
    {
        private MonoBehaviour host;
        private Coroutine routine;

        protected Coroutine Run(IEnumerator wait, Action completed, MonoBehaviour host)
        {
            if (routine != null)
                this.host.StopCoroutine(routine);

            this.host = host;
            return routine = host.StartCoroutine(Run(wait, completed));
        }

        private IEnumerator Run(IEnumerator wait, Action completed)
        {
            while (wait.MoveNext())
                yield return wait.Current;

            // Cleared first, so the callback may start this call again.
            routine = null;
            completed();
        }
    }
}
