// Stand-in for Unity's Instantiate: copies a GameObject tree field by field, remapping references inside the tree into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly standIn = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source is null)
            {
                Object copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            return Loop.Deferred(null, () =>
            {
                GameObject root = Shell(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                    if (pair.Key is Component from) CopyComponent(from, (Component)pair.Value, map);
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (parent is null)
                {
                    t.localPos = source.transform.position;
                    t.localRot = source.transform.rotation;
                }
                else t.SetParent(parent, false);
                if (place)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                return map[original];
            });
        }

        // The copy's objects and components, not yet filled in; they wake when the whole copy is done.
        static GameObject Shell(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            if (!(parent is null))
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    map[c] = copy;
                    go.Attach(copy);
                }
            foreach (Transform child in source.transform.children) Shell(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                CopyFields(t, from, to, map, 0);
            if (from is Transform a && to is Transform b)
            {
                b.localPos = a.localPos;
                b.localRot = a.localRot;
                b.localScl = a.localScl;
            }
            if (from is Behaviour x && to is Behaviour y) y.enabledSelf = x.enabledSelf;
        }

        // Scripts copy what Unity serializes (public or [SerializeField] fields of serializable types); the stand-in's own types copy every field but delegates.
        static void CopyFields(Type t, object from, object to, Dictionary<Object, Object> map, int depth)
        {
            bool own = t.Assembly == standIn;
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!own && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || !Serializable(f.FieldType))) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static bool Marked(Type t) => t.IsDefined(typeof(SerializableAttribute), false);

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t.IsInterface) return false;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Marked(t) || t.Assembly == standIn;
        }

        // Objects in the tree map to their copies; arrays, lists, dictionaries and [Serializable] plain objects are copied deep.
        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the copy here, while Unity's serializer fills a null
                // field of a [Serializable] plain class with a new instance.
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Delegate _:
                    return null;
                case Array array:
                    var a = (Array)array.Clone();
                    for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    return a;
            }
            Type t = value.GetType();
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                object c = Activator.CreateInstance(t);
                if (value is IDictionary d)
                    foreach (DictionaryEntry e in d) ((IDictionary)c)[e.Key] = CopyValue(e.Value, map, depth);
                else
                    foreach (object item in (IList)value) ((IList)c).Add(CopyValue(item, map, depth));
                return c;
            }
            if (t.IsPrimitive || t.IsEnum || !Marked(t) || depth >= 10 || t.IsValueType && t.Assembly == standIn) return value;
            // The copy takes the value's runtime type, while Unity rebuilds a plain [Serializable]
            // field as its declared type and drops the data of a subclass.
            object n = t.IsValueType || t.GetConstructor(Type.EmptyTypes) == null ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t);
            for (Type k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType) CopyFields(k, value, n, map, depth + 1);
            return n;
        }
    }
}
