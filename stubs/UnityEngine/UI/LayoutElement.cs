// Stand-in for UnityEngine.UI.LayoutElement: whether layout groups skip the object (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] bool m_IgnoreLayout;

        public bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
    }
}
