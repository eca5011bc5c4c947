// Stand-in for UnityEngine.Keyframe: one key of an AnimationCurve (tangents are not kept).
namespace UnityEngine
{
    [System.Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
}
