/*
 * Detects a long press. OnPointerDown arms a countdown of m_IntervalAction seconds, and Update
 * counts it down. If the pointer is still held when the countdown passes zero, Update fires
 * m_OnLongPress and the index callback once; on every frame before that it fires m_OnLongPressing.
 * Releasing, ending a drag or dragging more than 20 units from the drag start clears the press.
 * Clearing interactabale makes Update and both pointer handlers return at once.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 长按处理
/// </summary>
public class UtilLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private int m_Index;

    /// <summary>
    /// Write-only; the stored index is passed to m_LongClickCallback so one handler can tell
    /// several buttons apart.
    /// </summary>
    public int SetButtonIndex
    {
        set
        {
            m_Index = value;
        }
    }

    public event Action<int> m_LongClickCallback;

    //是否长按
    public bool pressed { get; private set; }

    //手指按下的类
    public UnityEvent m_OnPointerDown = new UnityEvent();
    //手指松开的类
    public UnityEvent m_OnPointerUp = new UnityEvent();
    //长按执行的类
    public UnityEvent m_OnLongPress = new UnityEvent();
    //长按中类
    public UnityEvent m_OnLongPressing = new UnityEvent();

    //1次长按的间隔时间
    public float m_IntervalAction = 0.2f;

    public bool interactabale = true;

    public bool m_DragCheckFlag = true;

    const float MAX_DISTANCE = 20.0f;

    Vector2 startPos;

    float m_NextTime;

    void Update()
    {
        if (!interactabale)
        {
            return;
        }

        // The countdown keeps running with no press, but OnPointerDown resets it before it is
        // checked again.
        m_NextTime -= TimeManager.deltaTime;

        if (pressed && m_NextTime < 0)
        {
            // Clearing pressed first makes the long press fire once per hold; with the 0.2 default
            // it fires about 0.2 s after the press.
            pressed = false;
            //长按执行的处理
            m_OnLongPress.Invoke();

            if(m_LongClickCallback != null)
            {
                m_LongClickCallback(m_Index);
            }
        }
        else if (pressed)
        {
            //长按中触发的处理
            m_OnLongPressing.Invoke();
        }
    }

	/// <summary>
	/// 手指按下的处理
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerDown(PointerEventData eventData)
	{
        if (!interactabale)
        {
            return;
        }

        pressed = true;
		if(m_OnPointerDown != null)
		{
			m_OnPointerDown.Invoke();
		}

		m_NextTime = m_IntervalAction;
	}
	
	/// <summary>
	/// 手指松开的处理
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerUp(PointerEventData eventData)
    {
        if (!interactabale)
        {
            return;
        }

        if (m_OnPointerUp != null)
        {
            m_OnPointerUp.Invoke();
        }

        pressed = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(!m_DragCheckFlag)
        {
            return;
        }

        // Distance is measured from where the drag began, as recorded in OnBeginDrag, not from the
        // press point.
        float distance = Vector2.Distance(startPos, eventData.position);
        if(distance > MAX_DISTANCE)
        {
            pressed = false;
            m_NextTime = m_IntervalAction;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        pressed = false;
        m_NextTime = m_IntervalAction;
    }
}
