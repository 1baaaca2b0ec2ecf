/*
 * Plays a sound effect on click when the SE number is nonzero, then invokes the serialized
 * m_OnClick event followed by the onClick property event. OnSubmit has an empty body, so submit
 * input from the event system does nothing here.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// SE付きのボタンクリック用
/// </summary>
public class UtilButton : Selectable, IPointerClickHandler, ISubmitHandler
{
    [SerializeField]
    [Header("SE編號")]
    private uint m_SEID = 0;

    // クリック時に処理を行うイベントトリガー
    public UnityEvent m_OnClick = new UnityEvent();

    [Serializable]
    public class ButtonClickedEvent : UnityEvent {}

    protected UtilButton() { onClick = new ButtonClickedEvent(); }

    public ButtonClickedEvent onClick { get; set; }

    public void OnPointerClick (PointerEventData eventData)
    {
        // Clicks on a non-interactable button are dropped before any sound or event.
        if (IsInteractable() == false)
            return;
        // Zero means no sound, so a button left at the default plays nothing.
        if (m_SEID != 0)
            SoundManager.PlaySE(m_SEID);
        m_OnClick.Invoke();
        // onClick has a public setter, so it may hold null by the time a click arrives.
        if (onClick != null)
            onClick.Invoke();
    }

    private IEnumerator OnFinishSubmit ()
    {
        yield break;
    }

    public virtual void OnSubmit (BaseEventData eventData)
    {
    }

    private void Press () {
    }
}
