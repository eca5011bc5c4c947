// Stand-in for UnityEngine.Application: Quit only tells the host.
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit() => UnityStandIn.Host.QuitRequested = true;
    }
}
