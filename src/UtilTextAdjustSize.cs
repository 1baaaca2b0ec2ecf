/*
 * Shrinks a UI Text's best-fit minimum font size in fixed steps until its preferred height fits
 * the rect height or the minimum is reached. Update takes one step per frame while isAuto is set;
 * ConvertCoroutine takes every step at once and then invokes its callback. Start must run first to
 * find the Text and reset the size to the maximum.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UtilTextAdjustSize : MonoBehaviour {
	private Text m_Lbl;

	private int m_TextNowSize;

	[Header("--可顯示的最大字型尺寸")]
	[SerializeField]
	private int m_TextMaxSize = 55;

	[Header("--可顯示的最小字型尺寸")]
	[SerializeField]
	private int m_TextMinSize = 35;

	[Header("--縮小字型變化值")]
	[SerializeField]
	private int m_TextAdjustSize = 10;

	public bool isAuto = true;

	void Start ()
	{
		m_Lbl = GetComponent<Text>();
	
		if( m_Lbl != null )
		{
			m_TextNowSize = m_TextMaxSize;

			m_Lbl.resizeTextMaxSize = m_TextMaxSize;

			m_Lbl.verticalOverflow = VerticalWrapMode.Truncate;
		}
	}

	void Update ()
	{
		if( isAuto && m_Lbl != null )
		{
			// With the defaults 55, 10 and 35, the size goes 55 to 45 to 35, then stops because 25
			// is below the minimum.
			if( m_Lbl.preferredHeight > m_Lbl.rectTransform.sizeDelta.y && ( m_TextNowSize - m_TextAdjustSize ) >= m_TextMinSize )
			{
				m_TextNowSize -= m_TextAdjustSize;

				m_Lbl.resizeTextMinSize = m_TextNowSize;

				m_Lbl.resizeTextForBestFit = true;
			}
		}
	}

	// 如果要立刻執行
	public IEnumerator ConvertCoroutine(System.Action _endCallback = null)
	{
		// Start is called again so that the size restarts at the maximum before the loop runs.
		Start();

		if(m_Lbl != null)
		{
			bool isDone = false;
			
			do
			{			
				if( m_Lbl.preferredHeight > m_Lbl.rectTransform.sizeDelta.y )
				{
					if( ( m_TextNowSize - m_TextAdjustSize ) >= m_TextMinSize )
					{
						m_TextNowSize -= m_TextAdjustSize;
						
						m_Lbl.resizeTextMinSize = m_TextNowSize;
						
						m_Lbl.resizeTextForBestFit = true;
					}
					else
					{
						isDone = true;
					}	
				}
				else
				{
					isDone = true;
				}

			}while(isDone == false);
		}

		// Coroutine Callback
		_endCallback?.Invoke();

		yield break;
	}
}
