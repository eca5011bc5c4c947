using System;
using System.Collections;
using UnityEngine;

namespace Helper.CooperativeThreading
{
    /// <summary>
    /// Calls back after a number of frames; null means the next frame.
    /// </summary>
    public class DelayCallForFrames : CooperativeCall
    {
        public Coroutine Start(int? frames, Action completed, MonoBehaviour host) => Run(Frames(frames ?? 1), completed, host);

        private static IEnumerator Frames(int frames)
        {
            for (int i = 0; i < frames; i++)
                yield return null;
        }
    }
}
