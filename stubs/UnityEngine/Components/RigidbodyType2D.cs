// Stand-in for UnityEngine.RigidbodyType2D: how a 2D body moves.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }
}
