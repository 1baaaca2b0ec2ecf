// Stand-in for the CircleOutline UI effect (a round outline around a UI graphic, made as extra
// copies of its mesh): keeps its colour. Headless: the mesh is left as it is.
using UnityEngine;
using UnityEngine.UI;

public class CircleOutline : BaseMeshEffect
{
    [SerializeField]
    Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

    public void SetColor(Color color)
    {
        m_EffectColor = color;
    }

    public void SetColor(Color32 color)
    {
        m_EffectColor = color;
    }

    public override void ModifyMesh(VertexHelper vh)
    {
    }
}
