// Stand-in for UnityEngine.AnimatorControllerParameter: one of an Animator's parameters, with its current value.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        // Bools and triggers as 1 or 0, ints as whole numbers.
        internal float value;
    }
}
