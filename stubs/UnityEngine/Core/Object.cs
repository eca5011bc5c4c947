// Stand-in for UnityEngine.Object: names, instance ids, Unity's null (a destroyed object equals null), Instantiate, Destroy, Find.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Numbers objects from one shared counter, which Copy also draws on; the bool conversion
    /// counts a destroyed object as null and == builds on it. Instantiate defers to Cloner, Destroy
    /// to Loop, and finding scans each object from Loop.Found, then its components.
    /// </summary>
    public class Object
    {
        static int lastId;
        internal int instanceId = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastId;
            return copy;
        }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);

        // The object goes at the end of the frame (or t seconds later); outside a frame it goes at once.
        public static void Destroy(Object obj, float t = 0f) => Loop.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Loop.KeepOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Active objects in loaded scenes, in creation order; assets are never found.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Loop.Found())
            {
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                    if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }
    }
}
