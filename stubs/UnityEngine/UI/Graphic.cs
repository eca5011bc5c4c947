// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element's color and material (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;

        static Material defaultMaterial;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        // With none set, the default UI material that all such graphics share.
        public virtual Material material
        {
            get => m_Material ? m_Material : defaultMaterial ? defaultMaterial : defaultMaterial = new Material { name = "Default UI Material" };
            set => m_Material = value;
        }
        public RectTransform rectTransform => transform as RectTransform;

        // Sizes the RectTransform to the graphic's own content; a plain graphic has none.
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
