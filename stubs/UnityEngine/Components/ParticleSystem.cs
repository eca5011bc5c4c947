// Stand-in for UnityEngine.ParticleSystem: whether it plays and its main settings (no particles are simulated).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        bool playing;

        public MainModule main => new MainModule(this);
        public bool isPlaying => playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;
        // There are no simulated particles to remove.
        public void Clear() { }

        // Writes through to its system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public bool loop { get => system.m_Loop; set => system.m_Loop = value; }
            public bool playOnAwake { get => system.m_PlayOnAwake; set => system.m_PlayOnAwake = value; }
        }
    }
}
