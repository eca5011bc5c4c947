/*
 * Runs an action after a delay: every Start overload ends in Start(float, ...), which passes the
 * inherited Run a coroutine that yields one WaitForSeconds, together with the action and the
 * MonoBehaviour hosting it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Helper.CooperativeThreading
{
    /// <summary>
    /// Calls back after a number of seconds (scaled time).
    /// </summary>
    public class DelayCall : CooperativeCall
    {
        private readonly float seconds;

        /// <summary>
        /// Leaves seconds at 0, so the two-argument Start then uses no delay.
        /// </summary>
        public DelayCall() { }

        public DelayCall(float seconds) => this.seconds = seconds;

        /// <summary>
        /// Starts at once and hands back the coroutine through routine.
        /// </summary>
        public DelayCall(float seconds, Action action, MonoBehaviour host, out Coroutine routine) : this(seconds) => routine = Start(action, host);

        public Coroutine Start(Action completed, MonoBehaviour host) => Start(seconds, completed, host);

        public Coroutine Start<T>(T param, Action<T> completed, MonoBehaviour host) => Start(() => completed(param), host);

        public Coroutine Start(float seconds, Action completed, MonoBehaviour host) => Run(Wait(seconds), completed, host);

        private static IEnumerator Wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }
    }
}
