using System.Collections.Generic;
using UnityEngine;

namespace PoolSystem
{
    /// <summary>
    /// Objects kept per key under the parent: its i-th child holds the objects of keys[i], and its
    /// first object is the one copied when all are in use. Inactive objects there are free.
    /// </summary>
    public class Pool<T>
    {
        private readonly Dictionary<T, Transform> Containers = new Dictionary<T, Transform>();
        private readonly Dictionary<T, GameObject> Originals = new Dictionary<T, GameObject>();

        public Pool(T[] keys, Transform parent)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                Containers[keys[i]] = parent.GetChild(i);
                Originals[keys[i]] = parent.GetChild(i).GetChild(0).gameObject;
            }
        }

        /// <summary>
        /// Reuses a free object of the key, or copies one, and places it under settings.Parent (if
        /// any) at the local settings.Position. Returns null for a key this pool does not hold.
        /// </summary>
        public GameObject Load(ObjectSettings<T> settings)
        {
            if (!Containers.TryGetValue(settings.Key, out Transform container))
                return null;

            GameObject go = null;
            foreach (Transform child in container)
            {
                if (!child.gameObject.activeSelf)
                {
                    go = child.gameObject;
                    break;
                }
            }
            if (go == null)
                go = UnityEngine.Object.Instantiate(Originals[settings.Key], container);

            if (settings.Parent)
                go.transform.SetParent(settings.Parent, settings.WorldPositionStays);
            go.transform.localPosition = settings.Position;
            go.SetActive(true);

            if (go.TryGetComponent(out IPoolableObject poolable))
                poolable.OnLoad();
            return go;
        }

        /// <summary>
        /// Hands the object back: OnUnload, then it waits inactive under its key's child.
        /// </summary>
        public void UnLoad(T key, GameObject go)
        {
            if (go.TryGetComponent(out IPoolableObject poolable))
                poolable.OnUnload();
            go.SetActive(false);
            go.transform.SetParent(Containers[key], false);
        }
    }
}
