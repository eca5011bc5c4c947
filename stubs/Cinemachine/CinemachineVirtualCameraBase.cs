// Stand-in for Cinemachine's CinemachineVirtualCameraBase: keeps the target it follows.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public virtual Transform Follow { get; set; }
    }
}
