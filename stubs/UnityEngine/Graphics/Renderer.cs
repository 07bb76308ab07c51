// Stand-in for Unity's Renderer (UnityEngine): enabled, material and sorting are only kept.
// Reading material gives this renderer its own copy of a material it does not own yet, as in Unity.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get { return m_material; } set { m_material = value; } }

        public Material material
        {
            get
            {
                if (m_material == null || m_material.m_owner != this)
                {
                    m_material = m_material != null
                        ? new Material(m_material) { name = m_material.name + " (Instance)" }
                        : new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default (Instance)" };
                    m_material.m_owner = this;
                }
                return m_material;
            }
            set { m_material = value; }
        }
    }
}
