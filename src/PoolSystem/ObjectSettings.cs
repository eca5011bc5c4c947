using UnityEngine;

namespace PoolSystem
{
    /// <summary>
    /// What Pool.Load hands out and where it puts it.
    /// </summary>
    public class ObjectSettings<T>
    {
        public T Key { get; set; }
        public Transform Parent { get; set; }
        public Vector3 Position { get; set; }
        public bool WorldPositionStays { get; set; }

        public ObjectSettings() { }

        public ObjectSettings(T key) => Key = key;

        /// <summary>
        /// Back to the defaults.
        /// </summary>
        public void Clean()
        {
            Key = default;
            Parent = null;
            Position = Vector3.zero;
            WorldPositionStays = false;
        }
    }
}
