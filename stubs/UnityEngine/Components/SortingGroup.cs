// Stand-in for UnityEngine.Rendering.SortingGroup: the sorting layer its renderers draw in.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
    }
}
