using System;
using System.Collections;
using UnityEngine;

namespace Helper.CooperativeThreading
{
    /// <summary>
    /// Checks a condition each frame on its host. If it holds at the start, onAwake runs; onUpdate
    /// runs every frame it holds; once it fails, onAsleep runs and the poll ends. A null condition
    /// always holds, so that poll runs until Stop. Stop calls none of the callbacks.
    /// </summary>
    public class Poll
    {
        private readonly MonoBehaviour host;
        private Coroutine routine;

        public bool IsRunning { get; private set; }

        public Poll(MonoBehaviour host) => this.host = host;

        /// <summary>
        /// Stops the poll still running before starting this one.
        /// </summary>
        public void Start(Func<bool> condition = null, Action onAwake = null, Action onUpdate = null, Action onAsleep = null)
        {
            Stop();
            routine = host.StartCoroutine(Run(condition ?? (() => true), onAwake, onUpdate, onAsleep));
        }

        public void Stop()
        {
            if (IsRunning)
                host.StopCoroutine(routine);
            IsRunning = false;
        }

        private IEnumerator Run(Func<bool> condition, Action onAwake, Action onUpdate, Action onAsleep)
        {
            IsRunning = true;

            if (condition())
                onAwake?.Invoke();

            while (condition())
            {
                onUpdate?.Invoke();
                yield return null;
            }

            IsRunning = false;
            onAsleep?.Invoke();
        }
    }
}
