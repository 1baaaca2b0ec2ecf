using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UtilScrollRectEx : ScrollRect
{
	public bool m_IsDrag
	{
		get;
		private set;	
	}
	
	UtilPressButton m_PressButton;

	const float MAX_DRAG_DISTANCE = 20.0f;

	Vector2 m_StartPos;

	void Start()
	{
		// Child press buttons get this scroll directly, so they never search the scene.
		base.Start();

		UtilPressButton[] buttons = GetComponentsInChildren<UtilPressButton>();
		for(int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].scroll = this;
		}
	}

	/// <summary>
	/// Remembers the asking button so a later DragReset can end its press.
	/// </summary>
	public bool IsDrag(UtilPressButton _button)
    {
	    m_PressButton = _button;

        if (m_IsDrag)
        {
            return true;
        }
		return false;
	}

    public override void OnBeginDrag(PointerEventData eventData)
    {
        
        base.OnBeginDrag(eventData);

        m_StartPos = eventData.position;

        m_IsDrag = true;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        float distance = Vector2.Distance(m_StartPos, eventData.position);

        // Past 20 units the registered button's press is ended and the drag flag stays set until
        // the drag ends, so a release fires no tap.
        if(distance > MAX_DRAG_DISTANCE)
        {
            DragReset();
            m_IsDrag = true;
        }
   }
    
    /// <summary>
    /// Ending the drag also ends the registered button's press and forgets the button.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        DragReset();
    }

    /// <summary>
    /// A drag cut off by hiding the scroll gets no OnEndDrag, so its flag is cleared here.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        DragReset();
    }

    public void DragReset()
    {
        m_IsDrag = false;
        if (m_PressButton)
        {
            m_PressButton.EndPress();
        }

        m_PressButton = null;
    }
}
