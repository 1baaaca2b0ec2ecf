/*
 * Lists events for voice-data deletion. Init requests the event list from the server, and
 * OnSuccessEventList applies the saved filter switches, sorts by start_time and fills
 * m_EventItemList. Sorting and filtering rebuild the list with the touch guard and a loading count
 * held until the rebuild reports finished. Choosing one event, or deleting all, passes "event/"
 * plus each mst_event_id to VoiceMangeUtil.DeleteVoiceCoroutine. The sort direction lives only in
 * the sign of the sort icon's Y scale, and the filter switches sit in a static field so they carry
 * over to later openings of this menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventStoryVoiceMenu : BaseMenu
{
    [Header("--活動一覽")]
    [SerializeField] EventStoryBannerList m_EventItemList;
    [Header("--順序排列按鈕icon")]
	[SerializeField] RectTransform m_SortOrderIcon;
    [Header("--無顯示物時的顯示物")]
    [SerializeField] GameObject m_EmptyObj;

    Data_Event m_EventData;

    /// <summary>
    /// Static, so the filter switches outlive this menu object and are handed back to
    /// PopupSelectPeriod before the next filtering; null until a filter has been applied.
    /// </summary>
    static bool[] s_SwitchStatus;

    List<Data_EventData> eventList { get; set; }

    /// <summary>
    /// Positive Y scale means ascending; the setter flips the icon to 1 or -1.
    /// </summary>
    bool isAscendingOrder
    {
        get
        {
            return m_SortOrderIcon.GetScaleY() > 0;;
        }
        set
        {
            m_SortOrderIcon.SetScaleY(value ? 1 : -1);
        }
    }

    public void OnClickSort()
    {
        SoundManager.PlaySE(8u);
		isAscendingOrder = !isAscendingOrder;

        // Sorts the same list object in place with the new direction before it is handed to Init
        // again.
        eventList.Sort(Compare);

        //リストが初期化されるまでboxColliderでのクリックをさせない 
        ScreenManager.touchGuardEnable = true;
        ScreenManager.Loading.AddCount();
        m_EventItemList.Init(eventList, OnSelectEvent, ()=>{
            ScreenManager.touchGuardEnable = false;
            ScreenManager.Loading.SubCount();
        });
    }

    public void OnClickFilter()
    {
        SoundManager.PlaySE(2u);

        PopupManager.ShowPopupSelectPeriod(
            GlobalText.GetText(eTextFileId.Menu, "common_filter"),
            m_EventData.filterList, () =>
            {
                // Replaces eventList with a freshly filtered list and stores the switches the
                // popup ended with, so reopening the filter shows them.
                eventList = PopupSelectPeriod.Filtering(m_EventData);
                s_SwitchStatus = PopupSelectPeriod.SwitchStatus;
                //リストが初期化されるまでboxColliderでのクリックをさせない 
                ScreenManager.touchGuardEnable = true;
                ScreenManager.Loading.AddCount();
                eventList.Sort(Compare);
                m_EventItemList.Init(eventList, OnSelectEvent, ()=>{
                    ScreenManager.touchGuardEnable = false;
                    ScreenManager.Loading.SubCount();
                });
                m_EmptyObj.SetActive(eventList.Count == 0);
            },
            s_SwitchStatus
        );
    }

    /// <summary>
    /// Orders by start_time only: ascending returns -1 when a starts earlier, descending inverts
    /// that, and equal times return 0. Example: a=100, b=200 ascending returns -1 so a comes first;
    /// descending returns 1 so b comes first.
    /// </summary>
    int Compare(Data_EventData a, Data_EventData b)
    {
        int ret = 0;

        if(a.start_time == b.start_time) {
            ret = 0;
        } else if(a.start_time > b.start_time) {
            if(isAscendingOrder)  ret = 1;
            if(!isAscendingOrder) ret = -1;
        } else {
            if(isAscendingOrder)  ret = -1;
            if(!isAscendingOrder) ret = 1;
        }

        return ret;
    }

    public void OnAllDelete()
    {
        SoundManager.PlaySE(2u);
        // One "event/" path per event currently listed, so an active filter narrows what this
        // removes.
        var dataList = new string[eventList.Count];

        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] = "event/" + eventList[i].mst_event_id;
        }

        StartCoroutine(VoiceMangeUtil.DeleteVoiceCoroutine(GlobalText.GetText("voice_all_event"), GlobalText.GetText(EVENT_NON_KEY),
            null, dataList));
    }
    
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        CommonUI.ShowTitle(CommonUI.eMenuArea.Story, GlobalText.GetText(eTextFileId.Menu, "eventstory_title"));
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowHome();

        var hashTable = new System.Collections.Hashtable();
        hashTable["userID"] = Global.UserId;
        Api.Request("story/eventList", hashTable, OnSuccessEventList);
    }

    void OnSuccessEventList(object result)
    {
        m_EventData = new Data_Event(result);
        // Restores the last switches into PopupSelectPeriod before Filtering so the first list
        // honours the previous filter.
        PopupSelectPeriod.SwitchStatus = s_SwitchStatus;
        eventList = PopupSelectPeriod.Filtering(m_EventData);
        m_EmptyObj.SetActive(eventList.Count == 0);
        eventList.Sort(Compare);

        // Only this first build fades the screen in; later rebuilds use the touch guard and
        // loading count instead.
        m_EventItemList.Init(eventList, OnSelectEvent, ()=>{
            ScreenManager.FadeIn();
        });
    }

    protected override void OnBack()
    {
        base.OnBack();
        ScreenManager.FadeOut(()=>{
            UnitySceneManager.LoadMenu(eMenu.VoiceManageMenu);
        });
    }

    void OnSelectEvent(Data_EventData eventData)
    {
        DeleteEventVoice(eventData);
    }

    void DeleteEventVoice(Data_EventData data)
    {
        var key = data.mst_event_id.ToString();

        var path = "event/" + key;
        var text = string.Format(GlobalText.GetText(eTextFileId.Menu, "voice_event"), data.eventName);

        StartCoroutine(VoiceMangeUtil.DeleteVoiceCoroutine(text, GlobalText.GetText(EVENT_NON_KEY),
            null, new [] {path}));
    }
    private static readonly string EVENT_NON_KEY = "voice_non_text";

}
