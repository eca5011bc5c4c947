// Stand-in for UnityEngine.AudioSource: plays its clip silently, in unscaled time as Unity's audio does: a clip that is
// not looped ends after its length.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing, paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        // Seconds into the clip.
        public float time { get; set; }
        public bool isPlaying => playing && !paused && Playable;

        // Disabling the component stops it, as in Unity.
        public override bool enabled { get => base.enabled; set { if (!value) Stop(); base.enabled = value; } }

        bool Playable => enabled && gameObject.activeInHierarchy && clip != null;

        // Restarts a playing clip, resumes a paused one; a disabled source or one without a clip does not play.
        public void Play()
        {
            if (!Playable) return;
            if (playing && !paused) time = 0f;
            playing = true;
            paused = false;
        }

        public void Stop() { playing = paused = false; time = 0f; }
        public void Pause() => paused = playing;

        internal override void StandInTick()
        {
            if (!playing || paused) return;
            time += Time.unscaledDeltaTime;
            if (clip == null || (!loop && time >= clip.length)) Stop();
            else if (loop && clip.length > 0f) time %= clip.length;
        }
    }
}
