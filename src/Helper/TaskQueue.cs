using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Helper.CooperativeThreading
{
    /// <summary>
    /// Tasks that run one after another on the owner. Count is how many are still waiting.
    /// </summary>
    public class TaskQueue
    {
        private readonly MonoBehaviour owner;
        private readonly Queue<IEnumerator> tasks = new Queue<IEnumerator>();

        public TaskQueue(MonoBehaviour owner) => this.owner = owner;

        public int Count() => tasks.Count;
    }
}
