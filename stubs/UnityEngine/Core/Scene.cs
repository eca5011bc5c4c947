// Stand-in for UnityEngine.SceneManagement.Scene: a handle on a loaded (or once loaded) scene.
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Has no IsValid, path or GetRootGameObjects, which Unity's Scene offers.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;

        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object other) => other is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }
}
