/*
 * Shows the menu news list and opens a chosen entry in a built-in web view. Init asks the server
 * for the info list and, when the reply comes, builds the full list and subscribes to item taps.
 * The category handlers later rebuild the list from that same downloaded data, filtered by info
 * type. Tapping an item hides the list and reports the entry as read; when that reply arrives, the
 * web view opens at the entry's link. m_WebviewFlag decides whether the close button returns to
 * the list or closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//menu画面で使うニュースポップアップ
public class PopupNews : PopupBase {

	//ニュースポップアップのnewsアイテム生成生成用
	[SerializeField] private GameObject m_NewsItem;
	private List<GameObject> m_NewsItemList;
	[SerializeField] private NewsItemListCreator m_NewsItemListCreator;
	[SerializeField] private MenuButtonGroup m_ScrollListBtnGroup;
	[SerializeField] private GameObject m_Scrollview;
	[SerializeField] private UtilImageOnOff[] m_CategoryBtImg;
	[SerializeField] private UtilImageOnOff m_CloseBtImg;
	[SerializeField] private Transform m_TopLeftTrans;
	[SerializeField] private Transform m_BottomRightTrans;
	[SerializeField] private UtilScrollRectSe m_ScrollSe;
	[SerializeField] private GameObject m_EmptyLblObj;

	private const string CONST_TITLE = "option_news_title";	//お知らせ
	private Data_NewsList m_NewsList;
	private List<Data_NewsInfo> m_NowNewsInfoList;

	/// <summary>
	/// The values are also indices into m_CategoryBtImg through ChangeCategoryButtonImg, so their
	/// order must match the category image array: All is 0, Event 1, Bug 2.
	/// </summary>
	enum eNewsPageType
	{
		All = 0,
		Event,
		Bug,
	}
	private eNewsPageType m_NewsPageType;

	/// <summary>
	/// True from an item tap until CloseWebview runs; OnClose and the read reply both branch on it.
	/// </summary>
	private bool m_WebviewFlag;
	// Incremented on every item tap so that only the latest read response opens the web view.
	private int m_ReadRequestCount;

	/// <summary>
	/// opで呼ばれるため、直接呼ばないこと
	/// </summary>
	public void Open()
	{
		Open(GlobalText.GetText(CONST_TITLE), OnClose);
	}

	public override void Init()
	{
		m_NewsPageType = eNewsPageType.All;
		m_WebviewFlag = false;

		System.Collections.Hashtable parameters = new System.Collections.Hashtable();
		parameters["userID"] = Global.UserId;

		//相容性を高める為、バイパスして処理を進める
		Api.Request
		(
			"common/infolist",
			parameters,
			( result ) =>
			{
				m_NewsList = new Data_NewsList( result );
				// CreateList reads m_NewsList, so it must be set on the line above first.
				CreateFirstList();
			},
			null,
			true
		);
	}

	/// <summary>
	/// 初回のリスト作成
	/// </summary>
	void CreateFirstList()
	{
		CreateList(Configuration.eInfoType.Normal);
		// Subscribed only here, once per Init reply, and not in CreateList, so rebuilding the list
		// for a category adds no second handler.
		m_ScrollListBtnGroup.onClickEvent += OnClickItem;
	}

	/// <summary>
	/// ボタンアイテムに値を入れるコールバック
	/// </summary>
	/// <param name="count">ボタンの生成数</param>
	/// <param name="obj">生成されたボタンオブジェクト</param>
	void OnItemUpdateCallback(int count, GameObject obj)
	{
		// アイテム情報を渡す
		obj.GetComponent<PopupNewsItem>().Init(count, m_NowNewsInfoList[count]);
	}

	/// <summary>
	/// ボタン押したら呼ばれるコールバック
	/// </summary>
	/// <param name="index">押されたボタンのindex</param>
	void OnClickItem(int index)
	{
		SoundManager.PlaySE( 2u );

		//戻りボタンをモードチェンジ
		m_CloseBtImg.ImageSet(true);
		//リストを無効化
		m_Scrollview.SetActive(false);
		// Set before the read request so the reply can tell whether the user has already left the
		// item.
		m_WebviewFlag = true;

		//既読を通知してからwebviewを開く
		System.Collections.Hashtable parameters = new System.Collections.Hashtable();
		parameters.Add("userID", Global.UserId);
		Data_NewsInfo info = m_NowNewsInfoList[index];
		// Each tap takes a new number and the reply closure keeps its own; when several replies
		// come back, only the one matching the latest count opens the web view.
		int requestNo = ++m_ReadRequestCount;
		parameters.Add("mstInfoID", info.mst_info_id);

		Api.Request
		(
			"common/readInfo",
			parameters,
			( result ) =>
			{
				// Also drops the reply when a close or category button left the item before it
				// arrived.
				if (!m_WebviewFlag || requestNo != m_ReadRequestCount)
				{
					return;
				}
				// The web view's bounds come from the local positions of two marker transforms.
				SingletonMonoBehaviour<WebviewManager>.Instance.CreateBuiltIn
				(
					m_TopLeftTrans.localPosition,
					m_BottomRightTrans.localPosition,
					GlobalText.GetText(CONST_TITLE),
					null,
					CloseWebviewCallback
				);
				SingletonMonoBehaviour<WebviewManager>.Instance.DirectLoadUrl(info.link_url, null);
			},
			null
		);
	}

	//ウェブビューを閉じる際のコールバック
	void CloseWebviewCallback()
	{
	}

	/// <summary>
	/// 閉じる（ポップアップの関数経由で呼ばれるため、直接呼ばないこと）
	/// </summary>
	public void OnClose()
	{
		SoundManager.PlaySE( 3u );
		// While a web view is open, the back button only returns to the list; the popup closes
		// only when the list is showing.
		if (m_WebviewFlag)
		{
			CloseWebview();
		}
		else
		{
			//戻るボタンを押すので、殺す
			m_ScrollSe.ActiveSe = false;
			Close();
		}
	}

	/// <summary>
	/// Webviewを閉じて、リストを表示する処理
	/// </summary>
	void CloseWebview()
	{
		// This guard lets the category handlers call it whether or not a web view is open.
		if (m_WebviewFlag)
		{
			m_WebviewFlag = false;
			SingletonMonoBehaviour<WebviewManager>.Instance.Delete();
			m_Scrollview.SetActive(true);
			m_CloseBtImg.ImageSet(false);
		}
	}

	/// <summary>
	/// 全てのカテゴリ表示処理
	/// </summary>
	public void OnAllNewsCategory()
	{
		SoundManager.PlaySE(1u);
		CloseWebview();
		m_NewsPageType = eNewsPageType.All;
		// This cast works only because the eNewsPageType values equal the image array indices.
		ChangeCategoryButtonImg((int)m_NewsPageType);
		CreateList(Configuration.eInfoType.Normal);
	}

	/// <summary>
	/// お知らせカテゴリ表示処理
	/// </summary>
	public void OnEventNewsCategory()
	{
		SoundManager.PlaySE(1u);
		CloseWebview();
		m_NewsPageType = eNewsPageType.Event;
		ChangeCategoryButtonImg((int)m_NewsPageType);
		CreateList(Configuration.eInfoType.Event);
	}

	/// <summary>
	/// 不具合カテゴリ表示処理
	/// </summary>
	public void OnBugNewsCategory()
	{
		SoundManager.PlaySE(1u);
		CloseWebview();
		m_NewsPageType = eNewsPageType.Bug;
		ChangeCategoryButtonImg((int)m_NewsPageType);
		CreateList(Configuration.eInfoType.Bug);
	}



	/// <summary>
	/// リスト作成メソッド
	/// </summary>
	/// <param name="infoType"></param>
	void CreateList(Configuration.eInfoType infoType)
	{
		// 表示するためのリスト
		if (infoType == Configuration.eInfoType.Normal)
		{
			// Normal uses the whole list. OnItemUpdateCallback and OnClickItem index into
			// whichever list is set here, so the indices stay in step with the buttons.
			m_NowNewsInfoList = m_NewsList.m_NewsInfoList;
		}
		else
		{
			// Keeps the entries whose info_type equals the category's enum value cast to uint; for
			// example, Event keeps only the items of that type.
			m_NowNewsInfoList = m_NewsList.m_NewsInfoList.FindAll(item => item.info_type == (uint)infoType);
		}

		// ここでリスト作成
		m_NewsItemListCreator.Init(
			m_NowNewsInfoList.Count,
			m_NewsItem.GetComponent<RectTransform>(),
			OnItemUpdateCallback,
			null
			);

		// Re-scans the generated buttons so the group reports the new items' indices.
		m_ScrollListBtnGroup.ResetChildReference();

		// The empty label shows only when the filter leaves no entries.
		m_EmptyLblObj.SetActive(m_NowNewsInfoList.Count == 0);
	}

	/// <summary>
	/// カテゴリボタンの画像変更
	/// </summary>
	/// <param name="infoType"></param>
	void ChangeCategoryButtonImg(int infoType)
	{
		for (int i = 0; i < m_CategoryBtImg.Length; i++)
		{
			// The selected category gets ImageSet(false) and every other one gets ImageSet(true).
			if (i == infoType)
			{
				m_CategoryBtImg[i].ImageSet(false);
			}
			else
			{
				m_CategoryBtImg[i].ImageSet(true);
			}
		}
	}
}
