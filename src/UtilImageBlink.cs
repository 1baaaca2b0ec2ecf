/*
 * Fades an Image's alpha back and forth between a minimum and a maximum, each sweep taking m_Time
 * seconds. Pause and Resume stop and continue the fade by toggling the flag that LateUpdate
 * checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// UIImageのチカチカ点灯を行うクラス
/// </summary>
public class UtilImageBlink : MonoBehaviour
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

    private Image m_TagerImage;
    private Color m_ImageColor;
    private float m_Alpha;
    private float m_TimeValue;
    private float m_CalcAlphaValue;

    private bool isPlayOK = true;


    void Start()
    {
        m_TagerImage = GetComponent<Image>();
        // Only alpha changes later, so the image's own RGB is captured once here and reused on
        // every frame.
        m_ImageColor = m_TagerImage.color;
        m_Alpha = 0.0f;
        m_ImageColor.a = m_Alpha;
    }


    void LateUpdate()
    {
        if (isPlayOK)
        {
            m_TimeValue += TimeManager.deltaTime;

            // PingPong runs from 0 up to m_Time and back; dividing by m_Time gives a 0..1 ratio.
            // With m_Time 0.5 and 0.75 s elapsed, PingPong gives 0.25, the ratio is 0.5, and alpha
            // sits midway between min and max. m_Time must be above zero.
            m_CalcAlphaValue = Mathf.PingPong(m_TimeValue, m_Time);

            m_CalcAlphaValue = m_CalcAlphaValue / m_Time;

            m_Alpha = Mathf.Lerp(m_MinAlpha, m_MaxAlpha, m_CalcAlphaValue);

            m_ImageColor.a = m_Alpha;

            m_TagerImage.color = m_ImageColor;

            //本当に必要なのかは不明
            if (m_TimeValue >= 1000) m_TimeValue -= 1000;
        }
    }


    public void Pause()
    {
        isPlayOK = false;
    }

    public void Resume()
    {
        isPlayOK = true;
    }
}
