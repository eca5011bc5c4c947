// Stand-in for Cinemachine's CinemachineVirtualCamera: keeps its lens settings.
namespace Cinemachine
{
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens;
    }
}
