// Stand-in for Cinemachine's CinemachineBrain: each LateUpdate its camera takes the live virtual camera's place (x and y
// of its Follow target when it has one, else its own; the camera's own z kept) and its lens's orthographic size.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        void LateUpdate()
        {
            CinemachineVirtualCamera live = CinemachineVirtualCameraBase.Live;
            if (!live) return;
            Vector3 at = live.Follow ? live.Follow.position : live.transform.position;
            transform.position = new Vector3(at.x, at.y, transform.position.z);
            if (TryGetComponent(out Camera camera)) camera.orthographicSize = live.m_Lens.OrthographicSize;
        }
    }
}
