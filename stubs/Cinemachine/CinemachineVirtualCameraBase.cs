// Stand-in for Cinemachine's CinemachineVirtualCameraBase: keeps the target it follows; with no priorities set, the
// live camera is the one on an active object that was activated last.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        static int activations;
        int activated;

        public virtual Transform Follow { get; set; }

        internal static CinemachineVirtualCamera Live =>
            FindObjectsOfType<CinemachineVirtualCamera>().Where(c => c.enabled).OrderBy(c => c.activated).LastOrDefault();

        void OnEnable() => activated = ++activations;
    }
}
