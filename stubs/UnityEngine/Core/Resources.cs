// Stand-in for UnityEngine.Resources: text files under Host.ResourcesRoot, prefabs the host registered, blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        static Dictionary<string, string> files;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        // Unity hands out one asset per path (in any case), so a path loads once.
        public static Object Load(string path, Type systemTypeInstance)
        {
            (string, Type) key = (path.ToLowerInvariant(), systemTypeInstance);
            if (!loaded.TryGetValue(key, out Object asset) || !asset)
                loaded[key] = asset = Find(path, systemTypeInstance);
            return asset;
        }

        // A sheet's sprites are not known, so a sheet gives one placeholder named after it.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one ? new[] { one } : new T[0];
        }

        static Object Find(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (prefabs.TryGetValue(path, out Func<GameObject> build))
                {
                    if (type == typeof(GameObject)) return Loop.Deferred(SceneManagement.SceneManager.assets, build);
                    var prefab = (GameObject)Load(path, typeof(GameObject));
                    return type == typeof(Object) ? prefab : prefab.GetComponent(type);
                }
                if (type != typeof(Object)) return null;
            }
            if (files == null)
            {
                files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (Directory.Exists(Host.ResourcesRoot))
                    foreach (string f in Directory.GetFiles(Host.ResourcesRoot, "*", SearchOption.AllDirectories))
                        if (!f.EndsWith(".meta"))
                            files[Path.ChangeExtension(Path.GetRelativePath(Host.ResourcesRoot, f), null).Replace('\\', '/')] = f;
            }
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                return files.TryGetValue(path, out string file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
            // For a concrete type, a missing asset gives a blank instance named after the path's
            // last part, where Unity's Resources.Load gives null. Abstract types still give null.
            if (type.IsAbstract) return null;
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        internal static void Reset()
        {
            prefabs.Clear();
            loaded.Clear();
            files = null;
        }
    }
}
