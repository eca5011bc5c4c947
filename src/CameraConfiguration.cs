using Cinemachine;

/// <summary>
/// The lens of a virtual camera, kept so it can be put back.
/// </summary>
public class CameraConfiguration
{
    public CinemachineVirtualCamera cinemachineVirtualCamera;
    public float ortographicSize;
    public float fieldOfView;
    public float nearClipPlane;
    public float farClipPlane;
    public float dutch;
}
