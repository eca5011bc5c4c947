// Stand-in for UnityEngine.Animator: keeps the parameters set on it (no controller or state machine runs).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // In the order first set; a parameter set before any declaration takes its setter's type.
        [SerializeField] List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();

        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorControllerParameter[] parameters => m_Parameters.ToArray();
        public int parameterCount => m_Parameters.Count;

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        // Nothing consumes a trigger here, so it stays set.
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1f);
        public bool GetBool(string name) => Get(name) != 0f;
        public float GetFloat(string name) => Get(name);

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            AnimatorControllerParameter p = m_Parameters.Find(q => q.name == name);
            if (p == null) m_Parameters.Add(p = new AnimatorControllerParameter { name = name, type = type });
            p.value = value;
        }

        float Get(string name) => m_Parameters.Find(q => q.name == name)?.value ?? 0f;
    }
}
