// Stand-in for UnityEngine.AudioClip: a sound's name and length (no samples; a placeholder from Resources is 0 s long until the host sets it).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds.
        public float length { get; set; }
    }
}
