/*
 * Pages event banners into MenuEventSelectItem slots through PagingListBase. Init stores the list
 * and callbacks, then its coroutine loads every banner sprite one after another, builds the pages
 * with CommonInit and refreshes the button group so click indices line up with items. Clicks
 * arrive from m_ButtonGroup as indices and are passed on as the matching event. Load keys are kept
 * so OnDestroy can unload the loaded banners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EventStoryBannerList : PagingListBase<MenuEventSelectItem>
{
    [Header("--按鈕管理")]
    [SerializeField] MenuButtonGroup m_ButtonGroup;
    [Header("--是否顯示new")]
    [SerializeField] bool m_NewFlg;

    Action<Data_EventData> m_OnEventSelect;
    Action m_OnPageInitFinish;

    List<Data_EventData> eventList;

    Dictionary<string, Sprite> m_BannerSprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Load keys per banner path, used only to unload in OnDestroy.
    /// </summary>
    Dictionary<string, ulong> m_BannerKeys = new Dictionary<string, ulong>();

    void Start()
    {
        m_ButtonGroup.onClickEvent += OnClickBanner;
    }

    void OnDestroy()
    {
        var list = m_BannerKeys.Values.ToList();
        for(int i = 0;i < list.Count;i++)
        {
            ResourceLoad.Unload(list[i]);
        }
    }

    public YieldInstruction Init(List<Data_EventData> _eventList, Action<Data_EventData> onEventSelect, Action onFinish = null, Action onPageInitFinish = null)
    {
        this.eventList = _eventList;
        m_OnEventSelect = onEventSelect;
        m_OnPageInitFinish = onPageInitFinish;
        return StartCoroutine(InitCoroutine(onFinish));
    }

    IEnumerator InitCoroutine(Action onFinish)
    {
        // Sprites must be loaded before CommonInit, because OnItemInit only looks them up and
        // never loads.
        yield return StartCoroutine(LoadResourcesCoroutine());

        yield return CommonInit(eventList.Count);
        m_ButtonGroup.ResetChildReference();
        if(onFinish != null)    onFinish();
    }

    protected override void OnInitPageFinish(int direction)
    {
        base.OnInitPageFinish(direction);
        if(m_OnPageInitFinish != null)  m_OnPageInitFinish();
    }

    protected override IEnumerator OnItemInit(int index, MenuEventSelectItem item, Action onFinish)
    {
        // Slots past the end of eventList are hidden and report finished at once; with 7 events,
        // every slot from index 7 on is hidden.
        item.gameObject.SetActive(index < eventList.Count);

        if(index >= eventList.Count)
        {
            onFinish();
            yield break;
        }

        Sprite sprite;
        // A path with no loaded sprite leaves sprite null.
        m_BannerSprites.TryGetValue(eventList[index].banner_image, out sprite);
        // The new badge shows only when m_NewFlg is set and the event itself is flagged.
        item.Init(index, sprite, m_NewFlg ? eventList[index].newflag : false);
        onFinish();
    }

    IEnumerator LoadResourcesCoroutine(Action onFinish = null)
    {   
        for(int i = 0;i < eventList.Count;i++)
        {
            var path = eventList[i].banner_image;
            yield return StartCoroutine(ResourceLoad.LoadBannerTexture(path, (key, resObj, sprite) =>{
                // Keyed by path, so a later load of the same path replaces the earlier entry.
                m_BannerSprites[path] = sprite;
                m_BannerKeys[path] = key;
            }));
        }
        if(onFinish != null)    onFinish();
    }

    void OnClickBanner(int i)
    {
        SoundManager.PlaySE(2u);
        if(m_OnEventSelect != null)
        {
            m_OnEventSelect(eventList[i]);
        }
    }

    public List<MenuEventSelectItem> GetItemList()
    {
        return  GetItemAll();
    }
}
