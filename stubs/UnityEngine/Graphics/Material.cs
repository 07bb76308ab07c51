// Stand-in for Unity's Material (UnityEngine): keeps its shader and the int and vector property
// values set on it, so they can be read back; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> m_floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        // The renderer whose Renderer.material made this instance.
        internal Renderer m_owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyValues(source, this);
        }

        public Shader shader { get; set; }

        public void SetInt(string name, int value) { m_floats[name] = value; }
        public int GetInt(string name) { return m_floats.TryGetValue(name, out float v) ? (int)v : 0; }
        public void SetVector(string name, Vector4 value) { m_vectors[name] = value; }
        public Vector4 GetVector(string name) { return m_vectors.TryGetValue(name, out Vector4 v) ? v : new Vector4(0f, 0f, 0f, 0f); }

        static void CopyValues(Material from, Material to)
        {
            to.m_floats = new Dictionary<string, float>(from.m_floats);
            to.m_vectors = new Dictionary<string, Vector4>(from.m_vectors);
        }

        // Instantiate: the copy gets its own property values and no owner.
        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            CopyValues(this, copy);
            copy.m_owner = null;
            return copy;
        }
    }
}
