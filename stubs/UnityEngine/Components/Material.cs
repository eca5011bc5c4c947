// Stand-in for UnityEngine.Material: keeps the shader properties set on it (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        // The renderer this copy was made for by Renderer.material.
        internal Renderer owner;

        /// <summary>
        /// Unity's Material has no parameterless constructor; it is built from a Shader or another
        /// Material.
        /// </summary>
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
            enableInstancing = source.enableInstancing;
        }

        public bool enableInstancing { get; set; }
        public Texture mainTexture { get => Get<Texture>("_MainTex"); set => properties["_MainTex"] = value; }
        public Color color { get => Get<Color>("_Color"); set => properties["_Color"] = value; }

        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetVector(string name, Vector4 value) => properties[name] = value;
        public void SetColor(string name, Color value) => properties[name] = value;

        T Get<T>(string name) => properties.TryGetValue(name, out object v) ? (T)v : default;
    }
}
