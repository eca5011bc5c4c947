// Stand-in bookkeeping for one scene behind UnityEngine.SceneManagement.Scene: name, build index, loaded.
namespace UnityStandIn
{
    internal sealed class SceneData
    {
        internal string name;
        internal int buildIndex = -1;
        // Prefab assets live in a scene that is never loaded, so nothing in it wakes or is found.
        internal bool loaded;
    }
}
