/*
 * Separates a tap from a long press on one object. OnPointerDown starts a timer of m_IntervalVal
 * seconds. If the timer runs out while the pointer is held, Update fires the long-tap event once;
 * otherwise OnPointerUp fires the tap. A UtilScrollRectEx that reports a drag suppresses the tap
 * and later ends the press through EndPress.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 短/長按したイベントを独立させたスクリプト
/// </summary>
public class UtilPressButton : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 滚动区域
    /// </summary>
    public UtilScrollRectEx scroll { get; set; }

    /// <summary>
    /// 长按处理
    /// </summary>
    [SerializeField]
    private UnityEvent m_OnLongTapEvent = new UnityEvent();

    /// <summary>
    /// 短按处理
    /// </summary>
    [SerializeField]
    private UnityEvent m_OnTapEvent = new UnityEvent();

    /// <summary>
    /// 长按时间间隔
    /// </summary>
    [SerializeField]
    private float m_IntervalVal = 0.5f;

    float m_NextTime = 0;

    bool m_IsPressed = false;

    bool m_IsLongPress = false;


    void Update()
    {

        m_NextTime -= TimeManager.deltaTime;

        // Clearing m_IsPressed and setting m_IsLongPress stop both a second long tap and a tap on
        // release.
        if (m_IsPressed && m_NextTime < 0)
        {
            m_IsPressed = false;

            if (m_OnLongTapEvent != null && !m_IsLongPress)
            {
                m_OnLongTapEvent.Invoke();
                m_IsLongPress = true;
            }
        }
    }

    /// <summary>
    /// 手指按下处理
    /// </summary>
    /// <param name="eventData"></param>
	public void OnPointerDown(PointerEventData eventData)
	{
		m_IsPressed = true;
        m_IsLongPress = false;

		m_NextTime = m_IntervalVal;
	}

    /// <summary>
    /// 手指松开处理/短按处理
    /// </summary>
    /// <param name="eventData"></param>
	public void OnPointerUp(PointerEventData eventData)
    {
        // When no scroll was assigned, one is looked up anywhere in the scene.
        if(scroll == null)
        {
           scroll = FindObjectOfType<UtilScrollRectEx>();
        }

        // IsDrag also registers this button with the scroll, so the scroll can call EndPress when
        // its drag resets; returning here leaves the press state for that call.
        if (scroll != null && scroll.IsDrag(this))
        {
            return;
        }

        if (!m_IsLongPress)
		{
			// m_IsPressed blocks a tap on a release that has no live press, for example after
			// EndPress.
			if(m_OnTapEvent != null && m_IsPressed)
            {
                m_OnTapEvent.Invoke();
			}
      	}

        //使用OnPointerUp手指松开之后关闭计时方法
        EndPress();
    }

    /// <summary>
    /// 使用OnPointerUp手指松开之后关闭计时方法
    /// </summary>
    public void EndPress()
    {
        // Setting m_IsLongPress blocks any tap until the next pointer down clears it.
        m_IsLongPress = true;
        m_IsPressed = false;
        m_NextTime = m_IntervalVal;
    }
}
