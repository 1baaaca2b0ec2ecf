/*
 * Shows one event banner and, when clicked, passes itself to the callback set by Init so the owner
 * can read its eventData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventStoryBannerItem : MonoBehaviour
{
    [Header("--Banner圖像")]
    [SerializeField] Image m_BannerImage;
    Action<EventStoryBannerItem> m_OnSelect;

    public Data_EventData eventData { get; private set; }

    public void Init(Data_EventData _eventData, Sprite bannerSprite, Action<EventStoryBannerItem> onSelect)
    {
        eventData       = _eventData;
        m_OnSelect      = onSelect;
        m_BannerImage.sprite   = bannerSprite;
    }

    public void OnClick()
    {
        // Nothing happens if Init has not run.
        if(m_OnSelect != null)
        {
            m_OnSelect(this);
        }
    }
}
