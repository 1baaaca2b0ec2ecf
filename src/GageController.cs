/*
 * Animates a fill gauge and its value label toward a target. The gauge drives a Slider when one is
 * set and otherwise an Image fill amount. SetValue updates m_Value to the target at once and eases
 * the display from the old value over time, or applies it instantly when the object is inactive.
 * OnDisable snaps a running animation to the target, and SetFullValue tops the gauge up to
 * m_MaxValue.
 */
using UnityEngine;
using System.Runtime.ExceptionServices;
using UnityEngine.UI;

/// <summary> 表示用の値と最大値で赤色ゲージを制御するクラス </summary>
public class GageController : MonoBehaviour {

    /// <summary> 表示値フォーマットのテキストキー </summary>
    private const string TXT_KEY_VALUE_FORMAT = "raid_boss_hp_format";

    /// <summary> レイド厄災ライフバー </summary>
    [SerializeField] private Slider m_Slider;

    /// <summary> レイド厄災ライフバー敵残HP </summary>
    [SerializeField] private UnityEngine.UI.Text m_SliderValuelbl;

    /// <summary>
    /// Fallback gauge, used only when m_Slider is null.
    /// </summary>
    [SerializeField] private Image m_ImageGuage;

    /// <summary> 現在値表示コルーチン管理 </summary>
    private Coroutine m_AddGaugeCoroutine = null;

    /// <summary>  現在値  </summary>
    public long m_Value { get; private set; }

    /// <summary>  最大値  </summary>
    public long m_MaxValue { get; private set; }

    /// <summary>  現在のゲージ  </summary>
    private float m_GuageValue {
        // The Slider wins when both are set; with neither the gauge reads 0.
        get
        {
            if (m_Slider != null) return m_Slider.value;
            if (m_ImageGuage != null) return m_ImageGuage.fillAmount;
            return 0;
        }
        set
        {
            // Writes only one target, with the same priority as the getter; with neither set the
            // value is dropped.
            if (m_Slider != null)
                m_Slider.value = value;
            else if (m_ImageGuage != null)
                m_ImageGuage.fillAmount = value;
        }
    }

    /// <summary> 非アクティブ化で変化途中のゲージと表示値を最終値まで反映する </summary>
    private void OnDisable()
    {
        // m_Value already holds the target, because SetValue sets it before animating, so snapping
        // here shows the final state of an unfinished animation.
        if (m_AddGaugeCoroutine != null)
        {
            m_GuageValue = (float)m_Value / m_MaxValue;
            valueText(m_Value, m_MaxValue);
            m_AddGaugeCoroutine = null;
        }
    }

    /// <summary>
    /// 赤色ゲージの初期化
    /// </summary>
    /// <param name="value">初期現在値</param>
    /// <param name="maxValue">初期最大値</param>
    /// <param name="dispValue">初期表示値</param>
    public void Initialize(long value, long maxValue, string dispValue)
    {
        m_Value = value;
        m_MaxValue = maxValue;

        var wariai = (float)m_Value / (float)m_MaxValue;
        m_GuageValue = wariai;
        
        // Initialize shows dispValue as given, while later updates build the text from the format
        // key.
        m_SliderValuelbl.text = dispValue;
    }

    /// <summary>  指定の秒数内までにゲージをパーセント位置まで移動する  </summary>
    /// <param name="value">変化分の量</param>
    /// <param name="time">経過秒数</param>
    public void SetValue(long value, float time = 1.0f)
    {
        // レイド終了等でActiveが解除されていた場合
        if (! gameObject.activeInHierarchy)
        {
            // When inactive no coroutine is started, and the change is applied at once.
            m_Value += value;
            m_GuageValue = (float) m_Value / m_MaxValue;
            valueText(m_Value, m_MaxValue);
            return;
        }


        long addValue = value;

        long oldNowValue = m_Value;
        long aftValue = m_Value;
        // m_Value becomes the target immediately; the animation below uses oldNowValue and
        // addValue instead.
        m_Value += value;

        m_AddGaugeCoroutine = StartCoroutine(Easing.RateTimeEasing(time, (r) =>
        {
            // Example: old 1000, change -300, r 0.5 gives 850; a drop past zero is clamped to 0.
            float value2 = Mathf.Max(0, oldNowValue + r * addValue);
            m_GuageValue = value2 / m_MaxValue;

            // The shown value is truncated toward zero.
            aftValue = (long)value2;

            valueText(aftValue, m_MaxValue);
        }, () =>
        {
            // Clearing the handle at the end keeps OnDisable from snapping again after the
            // animation is done.
            m_AddGaugeCoroutine = null;
        }));

    }

    /// <summary>  現在のパーセントを最大値まで上げる  </summary>
    /// <param name="time">経過秒数</param>
    public void SetFullValue(float time = 1.0f)
    {
        // Nothing happens when the gauge is already full or above its maximum.
        if (m_MaxValue <= m_Value)
        {
            return;
        }

        // Example: value 700 of 1000 animates a +300 change.
        SetValue(m_MaxValue - m_Value, time);
    }

    /// <summary> 表示値変更 </summary>
    private void valueText(long value, long maxValue) {
        // Both values are cast to int for the format, so values beyond the int range do not show
        // as the longs they are.
        m_SliderValuelbl.text = string.Format(GlobalText.GetText(TXT_KEY_VALUE_FORMAT), (int)value, (int)maxValue);
    }
}
