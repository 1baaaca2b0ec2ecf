/*
 * Lists event stories as banners that can be filtered and sorted by start time. Init sets up the
 * common UI and requests "story/eventList"; APISuccess wraps the result in Data_Event, hands the
 * saved filter switches back to PopupSelectPeriod, and calls ChangeSortIndex. ChangeSortIndex
 * leads into SortUpdate and then PageUpdate, which feeds the sorted list to the banner list. The
 * sort button and the filter popup both re-enter that chain, and a banner click fades out into the
 * story select menu for that event. MenuEventSelectItem shows one banner and blinks its new
 * marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントストーリー一覧
/// </summary>
public class MenuEventSelect : BaseMenu
{
	private static readonly string[] TXT_KEYS = new string[]{
		"common_filter",
		"common_symbol_slash",
		"eventstory_non_text",
	};

	private static readonly float NEW_BIGTIME	= 0.2f;  //大きくなる秒数
	private static readonly float NEW_SMALLTIME	= 0.15f;  //小さくなる秒数
	private static readonly float NEW_WAITTIME	= 0.2f;  //間隔の秒数
	private static readonly float NEW_ADDSIZE	= 0.3f;  //膨らむサイズ

	const string TXT_KEY_TITLE			= "eventstory_title";
	const string TXT_KEY_POPUP_TITLE	= "common_filter";

	private static readonly int MAX_SHOW_CNT		= 6;		//一度に表示できる個数
	private static readonly int MAX_NEW_MOVE_CNT	= 4;		//最初に動かす個数

	[Header("--活動一覽")]			[SerializeField] private EventStoryBannerList				m_EventItemList;
	[Header("--排序icon")]			[SerializeField] private RectTransform						m_SortIcon;
	[Header("--無顯示項目時的文字")]	[SerializeField] private GameObject 						m_NoneText;
									[SerializeField] private MenuButtonGroup					m_ButtonGroup;
									[SerializeField] private Text[]								m_Texts;

													private List<Data_EventData>				m_ShowDataList = new List<Data_EventData>();
													private List<MenuEventSelectItem>			m_BannerItemList = new List<MenuEventSelectItem>();
	private Data_Event  m_Data = null;

	//ソートの条件
	static bool[] s_SwitchStatus = null;

	private List<Data_EventFilter> m_NowFilterList = null;
	private bool m_IsUpper = false;
	private int m_NowPageIndex = 0; // ページング用現在表示しているイベントストーリィのページ総数

	private Coroutine m_MoveNewCoro = null;
	private Coroutine m_MoveEasingCoro = null;

	private Dictionary<string,Sprite> m_BannerDic = new Dictionary<string, Sprite>();
	private List<ulong> m_uKeyList = new List<ulong>();
	bool m_IsInitEnd = false;

	/// <summary>
	/// Setting the flag also flips the sort icon vertically (scale Y 1 when true, -1 when false).
	/// Compare reads it on every comparison, so change it before sorting.
	/// </summary>
	private bool Isupper
	{
		set
		{
			m_IsUpper = value;
			int scaleY = value?1:-1;
			m_SortIcon.SetScale( 1f , scaleY , 1f);
		}

		get { return m_IsUpper; }
	}

	void Start()
	{
		// m_Texts is indexed by TXT_KEYS position, so it needs at least as many entries as
		// TXT_KEYS (three).
		for( int i = 0 , max = TXT_KEYS.Length ; i < max ; ++i )
		{
			m_Texts[i].text = GlobalText.GetText( TXT_KEYS[i] );
		}
	}

	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);

		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Story, GlobalText.GetText(TXT_KEY_TITLE));
		CommonUI.ShowHome();

		m_NowFilterList = new List<Data_EventFilter>();

		// Ascending is reset on every Init, so the first list shown is oldest first.
		Isupper = true;
		// Stays false until the first banner build finishes; PageUpdate uses it to pick fade-in on
		// the first build and the loading counter on later ones.
		m_IsInitEnd = false;

		Api.Request("story/eventList", null, (_result) => APISuccess(_result));
	}

	private void APISuccess( object result )
	{
		m_Data = new Data_Event( result );
		m_ShowDataList =m_Data.event_list;

		m_NowFilterList = m_Data.filterList;

		//各ページ戻る時に残す用
		PopupSelectPeriod.SwitchStatus = s_SwitchStatus;

		ChangeSortIndex();
	}

	private void PageUpdate()
	{
		if(m_IsInitEnd)
		{
			// Rebuilds after the first one raise the loading counter here; the completion callback
			// below lowers it again.
			ScreenManager.Loading.AddCount();
		}

		// The completion callback refreshes m_BannerItemList before calling MoveNew, so the blink
		// runs on the items that were just built.
		m_EventItemList.Init( m_ShowDataList , OnClickBunner , () => 
		{
			if(!m_IsInitEnd)
			{
				ScreenManager.FadeIn(null);
				m_IsInitEnd = true;
			}
			else
			{
				ScreenManager.Loading.SubCount();
			}
			m_BannerItemList = m_EventItemList.GetItemList();
			MoveNew();
		} , MoveNew );
		// The empty-list text is shown when filtering leaves no events.
		m_NoneText.SetActive(m_ShowDataList.Count <= 0);
	}

	/// <summary>
	/// ソート機能
	/// </summary>
	private void SortUpdate()
	{
		// A new sort or filter always restarts paging from the first page.
		m_NowPageIndex = 0;

		List<Data_EventData> list = new List<Data_EventData>();

		list = PopupSelectPeriod.Filtering(m_Data);

		list.Sort(Compare);

		m_ShowDataList = list;

		PageUpdate();
	}

	//開始時間の比較
	private int Compare(Data_EventData a , Data_EventData b)
	{
		// Example with Isupper true, a.start_time 200 and b.start_time 100: the result is 1, so a
		// sorts after b (oldest first). With Isupper false the result is -1 (newest first). Equal
		// times give 0.
		int num = 0;
		if( a.start_time == b.start_time)
		{
			num = 0;
		}
		else if(a.start_time > b.start_time)
		{
			if(Isupper){				num = 1;}
			if(!Isupper){ num = -1;}
		}
		else
		{
			if(Isupper){ num = -1;}
			if(!Isupper){ num = 1;}
		}
		return num;
	}

	private void MoveNew()
	{
		for (int i = 0; i < m_BannerItemList.Count; i++)
		{
			m_BannerItemList[i].MoveNew();
		}
	}
	/// <summary>
	/// バナーをクリックした時
	/// </summary>
	public void OnClickBunner(Data_EventData _data)
	{
		// These two keys are what MenuEventStorySelect receives to identify the event.
		Dictionary<string , object> hash = new Dictionary<string, object>();
		hash["mst_event_id"] = _data.mst_event_id;
		hash["event_type"] = _data.event_type;
		
		ScreenManager.FadeOut(()=>
		{
			UnitySceneManager.LoadMenu( eMenu.MenuEventStorySelect, hash, false);
		});
	}
	
	/// <summary>
	/// 昇降順ソート
	/// </summary>
	public void OnClickSort()
	{
		//音
		SoundManager.PlaySE(8u);

		// Toggling the direction re-runs the whole filter and sort, not just a reverse.
		Isupper = !Isupper;

		SortUpdate();
	}

	/// <summary>
	/// フィルター
	/// </summary>
	public void OnClickFilter()
	{
		//音
		SoundManager.PlaySE(2u);

		// The popup gets the current switches and calls ChangeSortIndex back when it closes with a
		// choice.
		PopupManager.ShowPopupSelectPeriod( GlobalText.GetText(TXT_KEY_POPUP_TITLE) , m_Data.filterList , ChangeSortIndex , s_SwitchStatus);
	}

	public void ChangeSortIndex()
	{
		// The popup's switch state is copied into the static field, so it outlives this menu;
		// APISuccess writes it back when the screen is entered again.
		s_SwitchStatus  = PopupSelectPeriod.SwitchStatus;

		m_NowFilterList = PopupSelectPeriod.Filtering( m_Data.filterList );

		SortUpdate();
	}

	protected override void OnBack()
	{
		base.OnBack();
		ScreenManager.FadeOut(()=>
		{
			UnitySceneManager.LoadMenu( eMenu.StoryMenuSelect, null, true );
		});
	}

	public override void OnExit()
	{
		base.OnExit();
		// Every resource key recorded in m_uKeyList is released on exit.
		for(int i = 0; i < m_uKeyList.Count;i++)
		{
			ResourceLoad.Unload(m_uKeyList[i]);
		}
	}
}

/// <summary>
/// One banner slot. Init fills it and resets the new marker, and MoveNew blinks that marker.
/// </summary>
public class MenuEventSelectItem : MonoBehaviour
{
	[SerializeField] private Image				m_Bunner = null;
	[SerializeField] private UtilObjectMove		m_NewObj = null;
	[SerializeField] private MenuButtonContents m_Button = null;

	private bool m_IsNew = false;
	
	//表示
	public void Init(int num , Sprite sp , bool isNew)
	{
		Show();
		m_Bunner.sprite = sp;
		m_IsNew = isNew;

		// The button number identifies which banner was pressed.
		m_Button.buttonNum = num;
		if(m_NewObj != null)
		{
			m_NewObj.gameObject.SetActive(m_IsNew);
			// The marker's motion is stopped whenever the slot is reused, so a stale blink does
			// not carry over.
			m_NewObj.StopMove();
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void MoveNew()
	{
		// The marker only blinks when it exists, is active and enabled, and the item was flagged
		// new in Init.
		if(m_NewObj != null && m_NewObj.isActiveAndEnabled && m_IsNew)
		{
			m_NewObj.Blink(0.5f);
		}
	}
}
