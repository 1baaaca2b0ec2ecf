// Stand-in for the Unity engine (UnityEngine.UI.BaseMeshEffect, UnityEngine.UI.Shadow, UnityEngine.UI.Outline):
// plain headless version for this project. Meshes are never built headless, so ModifyMesh is not called by the engine.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        protected Shadow()
        {
        }

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }

        public Vector2 effectDistance
        {
            get => m_EffectDistance;
            set => m_EffectDistance = value;
        }

        public bool useGraphicAlpha
        {
            get => m_UseGraphicAlpha;
            set => m_UseGraphicAlpha = value;
        }

        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }

    public class Outline : Shadow
    {
        protected Outline()
        {
        }
    }
}
