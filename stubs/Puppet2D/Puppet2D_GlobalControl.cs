// Stand-in for Puppet2D's Puppet2D_GlobalControl: keeps whether the rig is flipped (no rig is posed).
using UnityEngine;

namespace Puppet2D
{
    public class Puppet2D_GlobalControl : MonoBehaviour
    {
        public bool flip;
    }
}
