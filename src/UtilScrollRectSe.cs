/*
 * Plays a sound effect while a ScrollRect scrolls. Each value change compares the content's local
 * position with the stored one. When the content moved at least m_fDistance and no wait is
 * running, a coroutine plays the sound and blocks further sounds for m_fWaitSec seconds. ActiveSe
 * turns the sound off, and Reset makes the next change only record the position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// ScrollRectのSEを鳴らすクラス
/// </summary>
public class UtilScrollRectSe : MonoBehaviour
{
	/// <summary> 動画像スクロール区域 </summary>
	[SerializeField]
	[Header("--Scroll Rect")]
	private ScrollRect m_ScrollRect;
	//SE周期不良反應用
    public bool SeWaitFlg { get; set; }

    private Coroutine m_Cor;

    //判断继续又怎樣移動之前的座標
    private Vector2 m_PrevContentPos;

    /// <summary> 内容体 </summary>
    private RectTransform m_RctContent;

	//first決定

	private bool m_bFirst;


	[SerializeField]
	[Header("--SE")]
	private uint m_uiSe = 7;


	[SerializeField]
	[Header("--距離")]
	private float m_fDistance = 5;


	[SerializeField]
	[Header("--間隔（s）")]
	private float m_fWaitSec = 0.2f;


	private bool m_bActiveSe = true;
	public bool ActiveSe
	{
		get
		{
			return m_bActiveSe;
		}
		set
		{
			m_bActiveSe = value;
		}
	}

    private void Start()
    {
        if(null == m_ScrollRect)
        {
            m_ScrollRect = GetComponent<ScrollRect>();
        }

        m_RctContent = m_ScrollRect.content.GetComponent<RectTransform>();

		m_PrevContentPos =new Vector2(m_RctContent.localPosition.x,m_RctContent.localPosition.y);

		m_ScrollRect.onValueChanged.AddListener (onScrollSe);

		// The distance is squared once because onScrollSe compares squared distances; with 5 the
		// threshold becomes 25, so a move of 3 by 4 plays.
		m_fDistance *= m_fDistance;
        SeWaitFlg = true;

        m_bFirst = false;
    }


    public void Reset()
    {
        m_bFirst = true;
    }


    void OnDestroy()
    {
        if(null == m_Cor) return ;
        StopCoroutine(m_Cor);
    }


	private void onScrollSe(Vector2 mov)
    {
        if (!ActiveSe) return;

        // After Reset the first change only updates the stored position, so a jump right after
        // Reset plays no sound.
        if(m_bFirst)
        {
            m_bFirst = false;
        }
        else if (Mathf.Pow (m_PrevContentPos.x - m_RctContent.localPosition.x, 2) + Mathf.Pow (m_PrevContentPos.y -m_RctContent.localPosition.y, 2) >=m_fDistance
				&& SeWaitFlg) {
			m_Cor = StartCoroutine (SeWait ());
		}
		// The position is stored on every change, so the distance is measured per change and is
		// not summed over several changes.
		m_PrevContentPos.Set (m_RctContent.localPosition.x,m_RctContent.localPosition.y);
	}


    /// <summary>
    /// SE不良反應時間
    /// </summary>
    /// <returns></returns>
	private IEnumerator SeWait(){

		// The flag is cleared before the sound plays so that changes during the wait start no
		// second coroutine.
		SeWaitFlg = false;
		SoundManager.PlaySE(m_uiSe);
		yield return new WaitForSeconds(m_fWaitSec);
		SeWaitFlg = true ;

	}
}
