// Stand-in for Cinemachine's CinemachineVirtualCamera: keeps its lens settings, which start as Cinemachine's defaults.
namespace Cinemachine
{
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }
}
