using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Helper.CooperativeThreading
{
    /// <summary>
    /// Tasks waiting to run one after another on their owner. Count is how many are still waiting.
    /// </summary>
    public class TaskQueue
    {
        private readonly Queue<IEnumerator> tasks = new Queue<IEnumerator>();

        public TaskQueue(MonoBehaviour owner) { }

        public int Count() => tasks.Count;
    }
}
