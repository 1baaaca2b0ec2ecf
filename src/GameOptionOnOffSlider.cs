/*
 * On/off option row built on a slider: Init writes the localized ON/OFF labels and the title, sets
 * the slider from a bool, and passes later slider changes to the caller's callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class GameOptionOnOffSlider : MonoBehaviour
{
    private static readonly string[] ms_TextKeys = new string[] { "option_gameoption_on", "option_gameoption_off" };
    private static readonly string[] ms_TextNull = new string[] { "ON", "OFF" };

    [Header("--標題")]
    [SerializeField] private Text m_TextTitle;      // 標題

    [Header("--拖動條")]
    [SerializeField] private UtilSlider m_Slider;    // スライダー

    [Header("--文字")]
    [SerializeField] private Text[] m_Texts;        // テキスト 0:ON 1:OFF

    public float SliderValue { set { m_Slider.SeOffValueChange(value); } }
    public void setSe(uint id)
    {
        m_Slider.Se = id;
    }


    //<summary>初始化</summary>
    public void Init(string strTitleKey, bool bflag, Action<float> sliderValueChanged, string strKeyNull = "")
    // 初期化
    {
        // Index j also reads ms_TextKeys and ms_TextNull, so at most two texts are allowed: entry
        // 0 is ON and entry 1 is OFF.
        for (int i = m_Texts.Length, j = 0; j < i; ++j)
        {
            m_Texts[j].text = GlobalText.GetText(ms_TextKeys[j], ms_TextNull[j]);
        }

        // タイトルテキスト
        m_TextTitle.text = GlobalText.GetText(strTitleKey, strKeyNull);
        // The value is set before the listener is added, so the starting value does not reach the
        // callback; each further Init call adds another listener.
        m_Slider.slider.value = UtilMath.ToFloat(bflag);
        m_Slider.slider.onValueChanged.AddListener((float value) =>
        {
            sliderValueChanged.Invoke(value);
        });
    }
}
