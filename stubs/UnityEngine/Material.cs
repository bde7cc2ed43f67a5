// Stand-in for UnityEngine.Material: a shader's named colours, floats and textures. A material has
// the properties that have been given to it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors;
        private readonly Dictionary<string, float> floats;
        private readonly Dictionary<string, Texture> textures;

        public Material(Shader shader)
        {
            // The shader is ignored. The material starts empty instead of with the shader's
            // properties, as in Unity.
            colors = new Dictionary<string, Color>();
            floats = new Dictionary<string, float>();
            textures = new Dictionary<string, Texture>();
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public bool HasProperty(string name)
        {
            // This is true only for names set on this material; Unity answers from the shader.
            return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name);
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : default;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return textures.TryGetValue(name, out Texture value) ? value : null;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }
    }
}
