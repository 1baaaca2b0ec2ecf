/*
 * Shows a paged event ranking for a cooperative raid or a union battle. The "type" entry passed to
 * Init indexes the parallel API_NAME, EVENT_KEY_NAME, LAYOUT and BACK_MENU arrays. A sort index
 * picks a rank range from the server's sortList, where index 0 means the range holding the
 * player's own rank. OnTapSortButton loads the first page, OnUpDateCoro requests more pages when
 * the list creator reaches an item at or past either end, and CombineList merges each page without
 * duplicates. Card icons load in the background into a shared cache whose resource keys are
 * released in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuRanking : BaseMenu
{
    public enum eRankingType
    {
        Coop,
        UnionBattle,
        Etc,
    }

    private static readonly string[] API_NAME = new string[] { "eventRaid/ranking", "eventSupporter/userChoiceUnionRanking", "Etc" };
    private static readonly string[] EVENT_KEY_NAME = new string[] { "mstEventRaidID", "mstEventSupporterID", "Etc" };
    private static readonly CommonUI.eButtonLayout[] LAYOUT = new CommonUI.eButtonLayout[] { CommonUI.eButtonLayout.LayoutD, CommonUI.eButtonLayout.LayoutA };
    private static readonly eMenu[] BACK_MENU = new eMenu[] { eMenu.MenuCoopMain, eMenu.UnionBattleMainMenu };

    /// <summary>
    /// Number of ranks stepped back from the first loaded rank when requesting the page above it.
    /// </summary>
    private const long APIRANKINGNUM = 150;
    private const string TITLE_MENU = "coop_title";
    private const string TITLE_RANKFORMAT = "coop_ranking_title";

    [Header("--標題")]
	[SerializeField]
	private Text m_Title;
    [SerializeField]
	private Text m_TitleRankStart;
	[SerializeField]
	private Text m_TitleRankEnd;
	[SerializeField]
	private GameObject m_TitleRankRoot;

    [Header("--排名表")]
    [SerializeField]
    private ItemListCreator m_List;
    [Header("--排名表道具")]
    [SerializeField]
    private RectTransform m_ListItem;
    [Header("")]
    [SerializeField]
	private GameObject m_NotUserText;
    [Header("--捲動軸")]
    [SerializeField]
    private Scrollbar m_Scrollbar;
    [Header("--捲動軸")]
    [SerializeField]
    private ScrollRect m_ScrollRect;


	/// <summary>
	/// Loaded entries in display order; an index here is the item index the list creator passes to
	/// OnUpdate.
	/// </summary>
	private List<Data_Ranking_User> m_UserDataList = new List<Data_Ranking_User>();
    private eRankingType m_Type = eRankingType.Coop;
    private uint m_EventId;
    private Data_Ranking m_Data;
    /// <summary>
    /// Set while a paging request is in flight, so OnUpDateCoro hides items instead of starting
    /// another request.
    /// </summary>
    private bool isReqNow;
    /// <summary>
    /// Stays false until the first load's callback runs, so paging cannot start while the list is
    /// first built.
    /// </summary>
    private bool isInitEnd;
    /// <summary>
    /// Index into m_Data.sortList of the selected range; 0 is the player's own range.
    /// </summary>
    private int m_NowSelectIndex;
	/// <summary>
	/// Sprite cache keyed by card id, so a card that appears in several entries is loaded once.
	/// </summary>
	private Dictionary<uint, Sprite > m_CardThumDic;
	/// <summary>
	/// Resource keys of every icon loaded by CardResourceLoad, unloaded together in OnDestroy.
	/// </summary>
	private List<ulong> m_uKeyList;
    /// <summary>
    /// Pending Initend coroutine; it is stopped when a new request starts, so scrolling is not
    /// unlocked early.
    /// </summary>
    private Coroutine m_ScrollShowCoro;
    /// <summary>
    /// True while the own-rank view is rebuilt with the extra page above it; it blocks paging in
    /// OnUpDateCoro.
    /// </summary>
    private bool m_IsReInit;


    /// <summary>
    /// Restores the shared UI and releases every icon loaded by CardResourceLoad.
    /// </summary>
    private void OnDestroy()
    {
        CommonUI.HideSp();
        CommonUI.ShowFooter();
        CommonUI.HideHome();

        for ( int i = 0; i < m_uKeyList.Count; i++ )
        {
            ResourceLoad.Unload( m_uKeyList[i] );
        }
    }
	
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);

        // A "cardStatus" entry only fades in without reloading. Any other hash starts a fresh load
        // of sort index 0, and the fade-in and isInitEnd wait for that load's end callback.
        if (hash.ContainsKey("cardStatus")) 
        {
            ScreenManager.FadeIn(() =>
            {
                ScreenManager.touchGuardEnable = false;
            });
        }
        else
        {
            m_Type = DataGetter.GetDicValue<eRankingType>(hash, "type");
            m_EventId = DataGetter.GetDicValue<uint>(hash, "id", 0);
            m_uKeyList = new List<ulong>();
            m_CardThumDic = new Dictionary<uint, Sprite>();
            m_NowSelectIndex = 0;

            OnTapSortButton(m_NowSelectIndex, () =>
            {
                ScreenManager.FadeIn(() =>
                {
                    ScreenManager.touchGuardEnable = false;
                });
                isInitEnd = true;
            });
        }
        
        CommonUI.SetButtonLayout(LAYOUT[(int)m_Type]);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(TITLE_MENU, string.Empty) );
        CommonUI.ShowHome();
	}

	private void RankingRequest(uint rank, System.Action<object> endCall)
	{
		// The event id goes under the key the selected type's API expects; rank is the first rank
		// of the page to fetch.
		Hashtable hash = new Hashtable();
        hash[EVENT_KEY_NAME[(int)m_Type]] = m_EventId;
		hash["rank"] = rank;
        Api.Request(API_NAME[(int)m_Type], hash, endCall, null);
	}
	
	private void DispUpdate()
	{
        // Index 0 shows the plain title; other ranges show their start and end ranks through the
        // same format text.
        if (m_NowSelectIndex == 0)
        {
			m_Title.gameObject.SetActive(true);
			m_TitleRankRoot.SetActive(false);
		}
        else
        {
			m_Title.gameObject.SetActive(false);
			m_TitleRankRoot.SetActive(true);
            string template = GlobalText.GetText(TITLE_RANKFORMAT, string.Empty);
			m_TitleRankStart.text = string.Format(template,m_Data.sortList[m_NowSelectIndex].start.ThousandsSep());
			m_TitleRankEnd.text = string.Format(template,m_Data.sortList[m_NowSelectIndex].end.ThousandsSep());
		}

		// The no-users message shows whenever no entry is loaded.
		m_NotUserText.SetActive(!(m_UserDataList != null && m_UserDataList.Count > 0));
	}
	
	private void AddApiSuccess(object result, bool isUpper)
	{
		// Handles a paging response; isUpper is true when the page lies above the loaded entries.
		Data_Ranking data = new Data_Ranking(result);
		int addNum;
		List<Data_Ranking_User> tempList = RemoveOutOgRange(data.rankingList);

		// A page with no entries in the current range changes no list, though m_Data is still
		// replaced below.
		if (tempList.Count <= 0)
		{
		}
		else if (data.lastUpdateTime != m_Data.lastUpdateTime)
		{
			// When lastUpdateTime differs from the stored one, the loaded entries are replaced by
			// this page alone and the list creator is re-initialised instead of merged.
			m_UserDataList.Clear();
            m_UserDataList = new List<Data_Ranking_User>();
            m_UserDataList = tempList;
            StartCoroutine(CardResourceLoad(m_UserDataList));
			m_List.Init(m_UserDataList.Count, m_ListItem, OnUpdate,null,false);
		}
        else
        {
			// Same lastUpdateTime: merge, then tell the list how many items were added and at
			// which end.
			addNum = this.CombineList(isUpper,data);
			m_List.AddList(addNum, isUpper );
		}

		m_Data = data;
		DispUpdate();
	}
	
	/// <summary>
	/// Merges a page into m_UserDataList and returns how many entries were added; the overlap
	/// arithmetic treats recordIDs as consecutive along the list.
	/// </summary>
	private int CombineList(bool isUpper, Data_Ranking newData)
	{
		List<Data_Ranking_User> tempList = null;
		int retNum = 0;

        if (isUpper)
        {
			// Upper page overlaps when its last recordID reaches our first. Example: our first
			// recordID is 150 and the page ends at 152, so removeNum is 3 and the page's last
			// three entries (150 to 152) are dropped before prepending.
			if (m_UserDataList[0].recordID <= newData.rankingList[newData.rankingList.Count - 1].recordID)
			{
				int removeNum = (int)(newData.rankingList[newData.rankingList.Count - 1].recordID - m_UserDataList[0].recordID) + 1;
				newData.rankingList.RemoveRange(newData.rankingList.Count - removeNum, removeNum);
			}
			tempList = RemoveOutOgRange(newData.rankingList);
			retNum = tempList.Count;
			StartCoroutine(CardResourceLoad(tempList));
			// Prepending shifts every existing index up by retNum.
			tempList.AddRange(m_UserDataList.ToArray());
			m_UserDataList = tempList;
		}
		else
		{
			// Lower page example: our last recordID is 300 and the page starts at 298, so
			// removeNum is 3 and its first three entries are dropped.
			if (m_UserDataList[m_UserDataList.Count - 1].recordID >= newData.rankingList[0].recordID)
			{
				int removeNum = (int)(m_UserDataList[m_UserDataList.Count - 1].recordID - newData.rankingList[0].recordID) + 1;
				newData.rankingList.RemoveRange(0, removeNum);
			}
			tempList = RemoveOutOgRange(newData.rankingList);
			retNum = tempList.Count;
			StartCoroutine(CardResourceLoad(tempList));
			m_UserDataList.AddRange(tempList.ToArray());
		}

		return retNum;
	}
	/// <summary>
	/// Item callback from the list creator; num at or past the end of the loaded list, or at or
	/// below 0, is what can trigger paging.
	/// </summary>
	public void OnUpdate(int num,GameObject obj)
	{
		StartCoroutine(OnUpDateCoro(num, obj));
	}

    private IEnumerator OnUpDateCoro(int num,GameObject obj)
    {
        if (obj != null)
        {
            obj.name = num.ToString();
        }

        if (isReqNow)
        {
            obj.SetActive(false);
            yield break;
        }

        bool endLimit = false;
        // endLimit tells whether the range end has been reached, counting entries tied with the
        // last rank. Example: last rank 300 with two earlier entries also at 300 gives setrank 2,
        // and 302 >= an end of 300 stops paging.
        if (m_UserDataList.Count > 0 && m_UserDataList.Count <= num)
        {
            uint setrank = 0;
            for (int i = m_UserDataList.Count -  2; i >= 0; i--)
            {
                if (m_UserDataList[m_UserDataList.Count - 1].rank == m_UserDataList[i].rank) setrank++;
            }
            endLimit = ( m_UserDataList[m_UserDataList.Count - 1].rank + setrank ) >= GetNowSort().end;
        }
        if (isInitEnd && m_UserDataList != null && m_UserDataList.Count > 0 && !this.m_IsReInit)
        {
            // Fetch when the list scrolls past the last entry before the range end, or reaches
            // index 0 while the first entry is not flagged up_limit.
            if ( (m_UserDataList.Count <= num && !endLimit) || (0 >= num && !m_UserDataList[0].up_limit))
            {
                obj.SetActive(false);
                // Touch and scrolling stay locked until the response arrives.
                ScreenManager.touchGuardEnable = true;

                m_Scrollbar.enabled = false;
                m_ScrollRect.enabled = false;

                isReqNow = true;
                
                if (m_ScrollShowCoro != null)
                {
                    StopCoroutine(m_ScrollShowCoro);
                    m_ScrollShowCoro = null;
                }

                uint addRank;
                if (num <= 0)
                {
                    // The upward page starts 150 ranks above the first entry, clamped to the range
                    // start: first rank 400 asks for 250, and first rank 100 asks for the start.
                    // The downward page starts at the rank after the last entry.
                    addRank = (long)(m_UserDataList[0].rank - APIRANKINGNUM) < GetNowSort().start ? GetNowSort().start : (uint)(m_UserDataList[0].rank - APIRANKINGNUM);
                }
                else
                {
                    addRank = (uint)(m_UserDataList[m_UserDataList.Count - 1].rank + 1);
                }

                if (num == 0)
                {
                    // Index 0 is filled with the current first entry so that it shows while the
                    // page loads.
                    obj.GetComponent<MenuRankingItem>().Init(m_UserDataList[num], (m_UserDataList[num].recordID == m_Data.userRecordID), m_Type);
                }

				RankingRequest(addRank, (result) =>
				{
                    this.isReqNow = false;
					// Scrolling is unlocked one frame later by Initend.
					m_ScrollShowCoro = StartCoroutine(this.Initend());
					AddApiSuccess(result,num <= 0);
					ScreenManager.touchGuardEnable = false;

					// After an upward merge the same index holds a different entry, so the item is
					// re-initialised from the merged list.
					if (num >= 0 && m_UserDataList.Count > num)
					{
						obj.SetActive(true);
						obj.GetComponent<MenuRankingItem>().Init(m_UserDataList[num], (m_UserDataList[num].recordID == m_Data.userRecordID), m_Type);
					}
				});
                yield break;
            }
        }
        // No fetch is needed: show the entry, or hide the item when num has no entry.
        if (0 <= num && m_UserDataList.Count > num)
        {
			if (obj != null)
			{
				obj.SetActive(true);
				obj.GetComponent<MenuRankingItem>().Init(m_UserDataList[num], (m_UserDataList[num].recordID == m_Data.userRecordID), m_Type);
			}
		}
		else
		{
			if (obj != null)
			{
				obj.SetActive(false);
			}
        }
    }
    
    private IEnumerator Initend()
    {
        yield return null;
        this.m_ScrollRect.enabled = true;
        this.m_Scrollbar.enabled = true;
    }
	
	/// <summary>
	/// Returns a new list holding only the entries whose rank lies inside the current range, both
	/// ends included; the input list is not changed.
	/// </summary>
	private List<Data_Ranking_User> RemoveOutOgRange(List<Data_Ranking_User> _dataList)
	{
		List<Data_Ranking_User> retList = new List<Data_Ranking_User>();
        for (int i = 0; i < _dataList.Count; i++) 
        {
            if (_dataList[i].rank >= GetNowSort().start && _dataList[i].rank <= GetNowSort().end)
			{
				retList.Add(_dataList[i]);
			}
		}
		
		return retList;
	}
	
	/// <summary>
	/// For index 0 the range containing the player's rank is picked, with the last match winning;
	/// with no match it falls back to sortList[0]. Needs m_Data to be loaded.
	/// </summary>
	private Data_RankingSort GetNowSort()
	{
        int retNum = m_NowSelectIndex;
        if (m_NowSelectIndex == 0)
        {
            for (int i = 0; i < m_Data.sortList.Count; i++)
            {
                if(m_Data.sortList[i].start <= m_Data.userRank && m_Data.userRank <= m_Data.sortList[i].end)
                {
                    retNum = i;
                }
            }
        }
		return m_Data.sortList[retNum];
	}
	
	public void OnClickSort()
	{
		SoundManager.PlaySE(1);
        // The popup calls back into OnTapSortButton with the tapped index.
        PopupManager.ShowPopupRankingSort(m_Data, m_NowSelectIndex, OnTapSortButton);
	}
	
	private void OnTapSortButton(int _num)
	{
        OnTapSortButton(_num, null);
    }

    /// <summary>
    /// Reloads the list for range _num and calls end once the list creator has finished. On the
    /// first load m_Data is null, so rank 0 is requested.
    /// </summary>
    private void OnTapSortButton(int _num, System.Action end)
    {
        m_NowSelectIndex = _num;

		m_UserDataList.Clear();
		m_UserDataList = new List<Data_Ranking_User>();

        Hashtable apiHash = new Hashtable();
        apiHash[EVENT_KEY_NAME[(int)m_Type]] = m_EventId;
        apiHash["rank"] = (m_Data != null) ? m_Data.sortList[_num].start : 0;

        Api.Request(API_NAME[(int)m_Type], apiHash, (result) =>
        {
			m_Data = new Data_Ranking(result);
            Data_Ranking_User user = null;
            // If the player's record is absent from the own-rank page, the view switches to range
            // 1.
            if (m_NowSelectIndex == 0 && m_Data.rankingList.Count > 0)
            {
                for (int i = 0; i < m_Data.rankingList.Count; i++)
                {
                    if (m_Data.userRecordID == m_Data.rankingList[i].recordID)
                    {
                        user = m_Data.rankingList[i];
                        break;
                    }
                }
                if (user == null)
                {
                    m_NowSelectIndex = 1;
                }
            }

            List<Data_Ranking_User> tempList = RemoveOutOgRange(m_Data.rankingList);
            m_UserDataList.AddRange(tempList.ToArray());

			StartCoroutine(CardResourceLoad(tempList));
			// For the own-rank view a second request fetches the page above, so the player's entry
			// is not at the top, and the list scrolls to the player's index once built. m_IsReInit
			// blocks paging meanwhile.
			if (m_NowSelectIndex == 0 && m_UserDataList.Count > 0)
			{
				m_IsReInit = true;
				
				apiHash[EVENT_KEY_NAME[(int)m_Type]] = m_EventId;
				apiHash["rank"] = (m_UserDataList[0].rank - APIRANKINGNUM) < GetNowSort().start ? GetNowSort().start : m_UserDataList[0].rank - APIRANKINGNUM;
				Api.Request(API_NAME[(int)m_Type], apiHash, (result2) =>
				{
					Data_Ranking dataupper = new Data_Ranking(result2);
					int addNum = this.CombineList(true, dataupper);
					
					// The player's index is looked up after the merge because prepending shifted
					// the indices.
					int userIndex = m_UserDataList.IndexOf(user);
                    m_List.Init(m_UserDataList.Count, m_ListItem, OnUpdate, () =>
                    {
						m_List.MoveItem(userIndex);
						m_IsReInit = false;
						if (end != null)
                        {
                            end();
                        }
                    },false);
					
					DispUpdate();
				});
			}
            else
			{
                m_List.Init(m_UserDataList.Count, m_ListItem, OnUpdate , () =>
                {
                    if (end != null)
                    {
                        end();
                    }
                },false);
				DispUpdate();
			}
		});
	}

	protected override void OnBack()
	{
		base.OnBack();

		ScreenManager.touchGuardEnable = true;
		Dictionary<string, object> dic = new Dictionary<string, object>();
		// The event id is passed back so the previous menu opens for the same event.
		dic["id"] = m_EventId;
		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(BACK_MENU[(int)m_Type], dic, true);
		});
	}


	/// <summary>
	/// Loads icons one at a time, and a cached card id reuses its sprite at once. Entries get their
	/// icon asynchronously, and MenuRankingItem.ResourceInit waits for it.
	/// </summary>
	private IEnumerator CardResourceLoad(List<Data_Ranking_User> _dataList)
	{
        for (int idx = 0; idx < _dataList.Count; ++idx)
        {
            if (m_CardThumDic.ContainsKey(_dataList[idx].mst_card_id))
            {
            _dataList[idx].icon = m_CardThumDic[_dataList[idx].mst_card_id];
            }
            else
            {
                yield return StartCoroutine(ResourceLoad.LoadCharaIcon(_dataList[idx].mst_card_id, (ulong ukey, ResourceObj obj, Sprite sp) =>
                {
                    if (_dataList.Count > idx)
                    {
                        _dataList[idx].icon = sp;
                        if (!m_CardThumDic.ContainsKey(_dataList[idx].mst_card_id))
                        {
                            m_CardThumDic.Add(_dataList[idx].mst_card_id, sp);
                        }

                    }
                    // Every key is recorded, even when the sprite was already cached by another
                    // load, so each one is unloaded.
                    m_uKeyList.Add(ukey);
                }));
            }
        }
    }
}
