// Stand-in for UnityEngine.AI.NavMeshObstacle: keeps its carving settings (there is no NavMesh to carve).
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public bool carveOnlyStationary { get; set; } = true;
    }
}
