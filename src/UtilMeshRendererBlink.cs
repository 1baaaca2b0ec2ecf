/*
 * Fades the alpha of a MeshRenderer's material colour back and forth between a minimum and a
 * maximum, each sweep taking m_Time seconds. It uses the same timing as the image blink but writes
 * the colour to the material each frame.
 */
using UnityEngine;

/// <summary>
/// メッシュレンダラーをチカチカさせるためのクラス
/// </summary>
public class UtilMeshRendererBlink : MonoBehaviour
{
    //点灯させるのにかかる時間
    [SerializeField]
    private float m_Time;
    //最大α
    [SerializeField]
    private float m_MaxAlpha = 1;
    //最小α
    [SerializeField]
    private float m_MinAlpha;

    private MeshRenderer m_TargetMesh;
    private Color m_ImageColor;
    private float m_Alpha;
    private float m_TimeValue;
    private float m_CalcAlphaValue;
    private string propertyName;

    void Start()
    {
        m_TargetMesh = GetComponent<MeshRenderer>();
        // _TintColor is preferred over _Color when the shader has both, and the name found is
        // reused in LateUpdate.
        if(m_TargetMesh.material.HasProperty("_TintColor"))
        {
            m_ImageColor = m_TargetMesh.material.GetColor("_TintColor");
            propertyName = "_TintColor";
        }
        else if(m_TargetMesh.material.HasProperty("_Color"))
        {
            m_ImageColor = m_TargetMesh.material.GetColor("_Color");
            propertyName = "_Color";
        }

        m_Alpha = 0.0f;
        m_ImageColor.a = m_Alpha;
    }


    void LateUpdate()
    {
        m_TimeValue += TimeManager.deltaTime;

        // PingPong over m_Time, divided by m_Time, gives a 0..1 ratio; with m_Time 1 and 2.5 s
        // elapsed the ratio is 0.5.
        m_CalcAlphaValue = Mathf.PingPong( m_TimeValue, m_Time );

        m_CalcAlphaValue = m_CalcAlphaValue / m_Time;

        m_Alpha = Mathf.Lerp( m_MinAlpha, m_MaxAlpha, m_CalcAlphaValue );

        m_ImageColor.a = m_Alpha;

        // Reading .material gives this renderer its own material instance, so other objects that
        // share the asset do not blink.
        m_TargetMesh.material.SetColor(propertyName, m_ImageColor);

        //本当に必要なのかは不明
        if(m_TimeValue >= 1000)
            m_TimeValue -= 1000;
    }
}
