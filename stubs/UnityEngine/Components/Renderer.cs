// Stand-in for UnityEngine.Renderer: its enabled flag and materials (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        MaterialPropertyBlock m_PropertyBlock;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }

        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_Material != null && m_Material.owner != this) m_Material = new Material(m_Material) { owner = this };
                return m_Material;
            }
            set => m_Material = value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_PropertyBlock = properties;
    }
}
