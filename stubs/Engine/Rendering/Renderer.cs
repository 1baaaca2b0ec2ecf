// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SpriteRenderer, ParticleSystemRenderer): plain headless
// version for this project.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        // Each renderer has its own material, made on first use.
        public Material material
        {
            get => m_Material ?? (m_Material = new Material((Shader)null));
            set => m_Material = value;
        }

        public Material sharedMaterial
        {
            get => material;
            set => m_Material = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // The renderer every particle system has beside it.
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
