/*
 * Percentage slider row with mute buttons. Init sets the localized title, mute and percent texts,
 * shows the starting value and passes slider changes to the caller. The listener added in Start
 * keeps the percent label and the mute switch in step with the slider. Both buttons share onClick,
 * which toggles between mute and full volume.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameOptionParameterSlider : MonoBehaviour
{
    private const string TEXT_KEY_MUTE = "option_gameoption_button_mute";
    private const string TEXT_KEY_PARCENT = "option_gameoption_parcent";

    private const string TEXT_KEY_MUTE_EMPTY = "靜音";
    /// <summary>
    /// Fallback format: {0} is the value, so 75 shows as 75 followed by a smaller % sign.
    /// </summary>
    private const string TEXT_KEY_PARCENT_EMPTY = "{0}<size=16>%</size>";

    [Header("--標題")]
    [SerializeField] private Text m_TextTitle;          // 標題

    [Header("--拖動條")]
    [SerializeField] private UtilSlider m_Slider;       // スライダー

    [Header("--按鈕")]
    [SerializeField] private UtilButton m_Button;  // ボタン
    [Header("--按鈕")]
    [SerializeField] private UtilButton m_Button2; // ボタン

    [Header("--按鈕文字")]
    [SerializeField] private Text m_TextButton;                 // テキスト
    [Header("--按鈕文字")]
    [SerializeField] private Text m_TextOffButton;              // テキスト

    [Header("--數值文字")]
    [SerializeField] private Text m_TextParcent;                // テキスト

    [Header("--靜音按鈕")]
    [SerializeField] private SwitchObject m_MuteSwichObj;   // スイッチ用オブジェクト


    public float SliderValue { set { m_Slider.SeOffValueChange(value); } }
    public void setSe(uint id)
    {
        m_Slider.Se = id;
    }

    // スタート時
    private void Start()
    {
        // Registered in Start and separate from the caller's listener, which Init adds.
        m_Slider.slider.onValueChanged.AddListener((float val) => { onValueChanged(val); });

        // ボタンを押した時の処理を設定
        m_Button.m_OnClick.AddListener(onClick);
        m_Button2.m_OnClick.AddListener(onClick);
    }

    private string m_StrParcent;


    //<summary>初始化</summary>
    public void Init(string strKeyTitle, float fValue, Action<float> sliderValueChanged, string strKeyNullTitle = "")
    // 初期化
    {
        // ミュート系テキスト設定
        m_TextButton.text = GlobalText.GetText(TEXT_KEY_MUTE, TEXT_KEY_MUTE_EMPTY);
        // The second button label is optional and copies the first one.
        if (null != m_TextOffButton)
        {
            m_TextOffButton.text = m_TextButton.text;
        }

        // パーセント系テキスト
        m_TextTitle.text = GlobalText.GetText(strKeyTitle, strKeyNullTitle);
        m_StrParcent = GlobalText.GetText(TEXT_KEY_PARCENT, TEXT_KEY_PARCENT_EMPTY);

        // Called directly so the label and switch match fValue even when the Start listener is not
        // attached yet.
        ValueSet(fValue);

        m_Slider.slider.value = fValue;
        m_Slider.slider.onValueChanged.AddListener((float val) =>
        {
            sliderValueChanged.Invoke(val);
        });
    }


    private void onClick()
    {
        // スイッチのON/OFFに
        if (null != m_MuteSwichObj)
        {
            // ValueSet turns the switch on at 0, so on means muted: a press while muted sets 100,
            // otherwise it sets 0; with no switch every press mutes.
            SliderValue = m_MuteSwichObj.isOn ? 100 : 0;
        }
        else
        {
            SliderValue = 0;
        }
    }


    private void onValueChanged(float val)
    {
        //　スライダー値を変えたとき
        ValueSet(val);
    }


    private void ValueSet(float val)
    {
        // テキストに反映
        m_TextParcent.text = string.Format(m_StrParcent, val.ToString());

        // ミュート状態に応じて切り替え
        if (null != m_MuteSwichObj)
        {
            // Approximately absorbs tiny float error, so only a value at 0 counts as muted.
            m_MuteSwichObj.isOn = Mathf.Approximately(val, 0f) ? true : false;
        }
    }
}
