// Stand-in for the Unity engine (UnityEngine.Material, UnityEngine.Shader): plain headless version for this project.
// A material keeps the values set on it; it draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public Shader()
        {
        }

        // Every shader name is known headless; the same name gives the same shader.
        public static Shader Find(string name)
        {
            name = name ?? "";
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Shader shader;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source != null)
            {
                shader = source.shader;
                name = source.name;
                foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
                foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
                foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
                foreach (var pair in source.scales) scales[pair.Key] = pair.Value;
            }
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => textures["_MainTex"] = value;
        }

        // The common properties of the built-in shaders, and any property set on this material.
        public bool HasProperty(string name) =>
            name == "_Color" || name == "_MainTex" || colors.ContainsKey(name) || textures.ContainsKey(name);

        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;

        public void SetColor(string name, Color value) => colors[name] = value;

        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;

        public void SetTexture(string name, Texture value) => textures[name] = value;

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;

        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;

        /// <summary>
        /// Always true in this stub, whereas Unity's SetPass returns false when nothing should be
        /// drawn with that pass.
        /// </summary>
        public bool SetPass(int pass) => true;
    }
}
