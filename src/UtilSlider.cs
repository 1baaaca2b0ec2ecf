/*
 * Adds a sound effect and an off-state handle sprite to a Slider. Value changes play the sound at
 * most once per 0.2 s. The handle shows the off sprite at exactly zero and its original sprite
 * otherwise. SeOffValueChange sets the value without playing a sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// スライダーにSEを付加させるクラス
/// </summary>
[RequireComponent(typeof(Slider))]
public class UtilSlider : MonoBehaviour
{
    [SerializeField]
	[Header("--拖動條方向桿OFF圖像")]
	private Sprite m_HandleOffSprite;
	
	//SE用
	private const float SE_WAIT_TIME = 0.2f;
    [SerializeField]
	[Header("--SE")]
	private uint m_Se;

	//スライダー
	private Slider m_Slider;
	//再生画像
	private Image m_HandleImage;
	//再生中の画像
	private Sprite m_HandleOnSprite;



	private bool m_bSEWait = false;

    public uint Se
    {
        get { return m_Se; }
        set { m_Se = value; }
    }

    public Slider slider
    {
        // The slider is looked up once and cached; Start reads this getter before it uses m_Slider
        // directly, so the field is filled by then.
        get { return m_Slider ?? (m_Slider = GetComponent<Slider>()); }
    }


    void Start()
    {
        RectTransform handle = slider.handleRect;
        if (handle)
        {
            m_HandleImage = handle.GetComponent<Image>();
            if (m_HandleImage)
            {
                m_HandleOnSprite = m_HandleImage.sprite;
            }
        }

        // The first call sets the handle sprite for the starting value with the sound blocked;
        // sound is enabled before the listener is added.
        m_bSEWait = false;
        
        onValueChanged(m_Slider.value);

        m_bSEWait = true;

        m_Slider.onValueChanged.AddListener((float value) =>
            {
                onValueChanged(value);
            }
        );
    }


	/// <summary>
	/// 数値変更時処理
	/// </summary>
	/// <param name="value"></param>
	public void onValueChanged(float value)
    {
		// Sprites swap only when an off sprite is assigned, and the swap also needs the handle
		// Image that Start found.
		if(m_HandleOffSprite)
        {
			if(value!= 0)
            {
				m_HandleImage.sprite = m_HandleOnSprite;
			}
            else 
            {
				m_HandleImage.sprite = m_HandleOffSprite;
			}
		}
		
		// m_bSEWait also acts as the cooldown flag: SeWait clears it for 0.2 s, so a fast drag
		// gives one sound per window.
		if(m_bSEWait && m_Se != 0)
        {
			StartCoroutine(SeWait());
		}
	}


    /// <summary>
    /// SE不良反應時間
    /// </summary>
    /// <returns></returns>
    private IEnumerator SeWait()
    {
        m_bSEWait = false;

        SoundManager.PlaySE(m_Se);

        yield return new WaitForSeconds(SE_WAIT_TIME);

        m_bSEWait = true;
    }


	/// <summary>
    /// Se再生停止して変更数値
    /// </summary>
    /// <param name="value"></param>
	public void SeOffValueChange(float value)
    {
		// Setting slider.value raises onValueChanged at once, so with the flag cleared around it
		// the sprite still updates but no sound plays.
		m_bSEWait = false;

        slider.value = value;

        m_bSEWait = true;
    }
}
