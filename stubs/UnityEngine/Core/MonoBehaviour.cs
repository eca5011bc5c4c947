// Stand-in for UnityEngine.MonoBehaviour: the frame loop sends its messages (found by name); coroutines and Invoke.
using System.Collections;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Loop.Method(GetType(), methodName, value == null ? 0 : 1) ?? Loop.Method(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Loop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Loop.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Loop.StopCoroutines(this, c => c == routine);
        // Only coroutines started by this name, as in Unity.
        public void StopCoroutine(string methodName) => Loop.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Loop.StopCoroutines(this, c => true);

        // Scaled time; an invoke still fires while the object is inactive, and stops when it is destroyed.
        public void Invoke(string methodName, float time) => Loop.Invoke(this, methodName, time);
        public void CancelInvoke() => Loop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => Loop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.methodName == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
