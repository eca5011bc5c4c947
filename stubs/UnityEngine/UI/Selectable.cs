// Stand-in for UnityEngine.UI.Selectable: interactable, and the Image it tints.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Image m_Image;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        // As the editor does when the component is added, the Image on the same object unless one is set.
        public Image image { get => m_Image ? m_Image : m_Image = GetComponent<Image>(); set => m_Image = value; }

        // What the event system lets through: no enabled CanvasGroup above it (itself included) is non-interactable
        // or lets the pointer's raycasts through.
        protected bool Clickable
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                    foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                        if (group.enabled && (!group.interactable || !group.blocksRaycasts)) return false;
                return interactable;
            }
        }
    }
}
