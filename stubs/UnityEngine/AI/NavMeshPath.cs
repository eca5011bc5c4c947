// Stand-in for UnityEngine.AI.NavMeshPath and NavMeshPathStatus: every path is complete, as every point is reachable.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public NavMeshPathStatus status => NavMeshPathStatus.PathComplete;
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
}
