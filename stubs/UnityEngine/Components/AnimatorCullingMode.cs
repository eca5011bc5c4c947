// Stand-in for UnityEngine.AnimatorCullingMode: when an off-screen Animator stops animating.
namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }
}
