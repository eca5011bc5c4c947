// Stand-in for Cinemachine's CinemachineBrain: the component only (no camera is driven).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
    }
}
