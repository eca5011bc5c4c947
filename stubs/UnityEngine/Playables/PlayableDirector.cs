// Stand-in for UnityEngine.Playables.PlayableDirector: while playing, its time advances by the scaled frame time up
// to its asset's duration, where it stops (wrap mode None). Nothing is animated.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public double time { get; set; }
        public double duration => playableAsset ? playableAsset.duration : 0d;
        public PlayState state { get; private set; }

        public event Action<PlayableDirector> played, paused, stopped;

        public void Play()
        {
            state = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Pause()
        {
            state = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (state == PlayState.Paused) Play();
        }

        // Playback ends; time stays where it was.
        public void Stop()
        {
            state = PlayState.Paused;
            stopped?.Invoke(this);
        }

        // The graph would be rebuilt from the asset's tracks; there is nothing to rebuild.
        public void RebuildGraph() { }

        internal override void StandInTick()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time < duration) return;
            time = 0d;
            Stop();
        }
    }
}
