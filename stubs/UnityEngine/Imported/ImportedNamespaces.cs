// Stand-in for namespaces src/ imports but takes nothing from: UnityEngine.Video, UnityEngine.Serialization and
// UnityEngine.InputSystem.Utilities. A placeholder type in each lets the using directive resolve.
namespace UnityEngine.Video
{
    internal static class VideoPlaceholder { }
}

namespace UnityEngine.Serialization
{
    internal static class SerializationPlaceholder { }
}

namespace UnityEngine.InputSystem.Utilities
{
    internal static class UtilitiesPlaceholder { }
}
