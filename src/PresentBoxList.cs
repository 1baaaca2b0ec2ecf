/*
 * Shows the player's present box as a scrolling list of either unclaimed presents or the claim
 * history. Init sets the texts and request tables, then CreatePresentBoxList posts the list mode,
 * sort order and type filter to the server. The success coroutine rebuilds the item data,
 * reinitialises ItemListCreator, and updates the claim-all button and the empty-list text. Toggle,
 * sort and filter changes update the state and request the list again. Claiming one or all
 * presents passes a billing check, posts a receive request, logs each reward and shows a message;
 * dismissing that message requests the list again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Firebase.Analytics;

// プレゼントボックスリスト
[RequireComponent(typeof(ItemListCreator))]
[RequireComponent(typeof(UnityEngine.UI.ToggleGroup))]
public class PresentBoxList : MonoBehaviour
{
	#region  Enum
	/// <summary>
	/// The values start at 1 so they can index the text-ID arrays, whose slot 0 holds an empty
	/// placeholder. They are also sent as the list mode.
	/// </summary>
	public enum E_LISTMODE		// リスト表示
	{
		eLook = 1,				// 未受け取り
		eHistory,				// 受け取り記録
		Length,
	}

	/// <summary>
	/// These values are the type codes sent in the filter CSV; eAll is 0.
	/// </summary>
	public enum E_PRESENTTYPE	// 受け取り記録表示
	{
		eAll = 0,
		eCard,
		eItem,
		eStone,
		eIncense,
		eOther,
		Length,
	}
	#endregion

	#region Const
	private enum E_BUTTON	// ボタン
	{
		eSortNewOld,		// 新旧切り替えボタン
		eFilterType,		// 受け取り記録切り替えボタン
		eAllRecieve,		// 全部受け取るボタン
	}

	/// <summary>
	/// Sent as the sort parameter; eOldSort also flips the sort icon vertically.
	/// </summary>
	private enum E_SORT					// 新旧表示
	{
		eNewSort = 1,					// New
		eOldSort,						// Old
	}

	/// <summary>
	/// Sent as receiveType to the receive API.
	/// </summary>
	private enum E_RECEIVETYPE			// 受け取りタイプ
	{
		eOneReceive = 1,				// 個別受け取り
		eAllReceive,					// 全部受け取り
	}

	/// <summary>
	/// Indexed by whether the list has items: 0 when it is empty and 1 when claiming all is
	/// possible. The text and colour arrays below use the same index.
	/// </summary>
	private static readonly string[]	fileNameAllReceiveBtn	= new string[]{ "com_btn_s_gray","com_btn_s_off_yellow" };	// 全部受け取るボタンに使うアイコン

	private const string	TXT_ID_BTN_TAB_LIST			= "menu_prebox_btn_tab_list";		// 未受け取り：タブ文言
	private const string	TXT_ID_BTN_TAB_RECIEVED		= "menu_prebox_recieved_title";		// 受け取り記録タブ文言
	/// <summary>
	/// Indexed by the E_LISTMODE value; the modes set in this class are 1 and 2.
	/// </summary>
	private static readonly string[]	TXT_ID_SUBTITLE	= new string[] { ""	,"menu_prebox_list_subtitle" , "menu_prebox_recieved_subtitle" };	// 説明
	private static readonly string		TXT_ID_WARNINGTITLE		= "menu_prebox_list_warningtitle"; 													// 注意文
	private static readonly string[]	TXT_ID_LISTMODE	= new string[] { ""	,"menu_prebox_list_title"    , "menu_prebox_recieved_title" };		// リスト表示
	private const string	TXT_ID_BTN_RECIEVE			= "menu_prebox_btn_recieve";		// 受取ボタン
	private const string	TXT_ID_BTN_RECIEVED			= "menu_prebox_btn_recieved";		// 既受取ボタン
	private static readonly string[]	TXT_ID_ALL_RECEIVED	= new string[]{ TXT_ID_BTN_RECIEVED,"menu_prebox_btn_recieve_all" };	// 全部受け取るボタンの文言
	private const string	TEXT_ID_GETTING_TITLE		= "menu_prebox_gettitle";			// 受け取ったポップアップのタイトル
	private static readonly string[]	TEXT_ID_EMPTY	= new string[] { "" , "menu_prebox_list_empty" , "menu_prebox_recieved_empty" };	// リストに何もない時のテキスト

	//全部受け取るボタンテキストカラー
	private static readonly Color32[]	COLOR_ALL_RECEIVE_FONT  = new Color32[]
	{
		new Color32( 180, 180, 180, 255 ),
		new Color32(255, 255, 255, 255)
	};

	#endregion

	#region SerializeField
	[Header("--未領取獎勵按鈕")]							[SerializeField] private UnityEngine.UI.Toggle	m_TgglNotReceive;			// 未受け取り按鈕
	[Header("--未領取獎勵按鈕文字")]						[SerializeField] private UnityEngine.UI.Text		m_TxtNotReceive;			// 未受け取り按鈕テキスト
	[Header("--領取記錄按鈕")]							[SerializeField] private UnityEngine.UI.Toggle	m_TgglHistoryReceive;		// 受け取り記録按鈕
	[Header("--領取記錄按鈕文字")]						[SerializeField] private UnityEngine.UI.Text 		m_TxtHistoryReceive;		// 受け取り記録按鈕テキスト
	[Header("--標題")]								[SerializeField] private UnityEngine.UI.Text		m_TxtTitle;					// タイトル
	[Header("--副標題")]							[SerializeField] private UnityEngine.UI.Text		m_TxtSubTitle;				// 説明文
	[Header("--警告內容標題")]						[SerializeField] private UnityEngine.UI.Text		m_TxtWarningTitle;			// 注意文
	[Header("--排序按鈕")]							[SerializeField] private UnityEngine.UI.Button	m_BtnSort;					// 並び替えボタン
	[Header("--排序圖像transform")]						[SerializeField] private RectTransform			m_TraSort;					// 並び替えのアイコン
	[Header("--切換篩選按鈕")]						[SerializeField] private UnityEngine.UI.Button	m_BtnFilter;				// 切り替えボタン
	[Header("--篩選按鈕文字")]						[SerializeField] private UnityEngine.UI.Text		m_TxtFilter;				// 切り替えボタン文字
	[Header("--全部領取按鈕")]							[SerializeField] private UnityEngine.UI.Button	m_BtnAllRecieve;			// 全部受け取りボタン
	[Header("--全部領取按鈕圖像")]							[SerializeField] private UnityEngine.UI.Image		m_ImgAllReceive;			// 全部受け取りボタン画像
	[Header("--全部領取按鈕文字")]						[SerializeField] private UnityEngine.UI.Text		m_TxtAllReceive;			// 全部受け取りボタンテキスト
	[Header("--清單道具（原檔）")]					[SerializeField] private PresentBoxListItem		m_ListItemOrigin;			// リスト表示アイテム
	[Header("--無道具文字")]						[SerializeField] private UnityEngine.UI.Text		m_TxtEmpty;					// リスト表示なしの時のテキスト
	[SerializeField] private UtilScrollRectSe	m_ScrollSe;	// スクロールSE
	#endregion

	#region MemberVariables
	private RectTransform				m_RectListItem;				// リスト表示アイテムのRectTransform
	private ItemListCreator			m_ItemListCreator;			// リストクリエイター
	private UnityUIAtlas				m_Atlas;					// アトラス
	private E_LISTMODE				m_eListMode;				// 現在リスト表示
	private E_SORT					m_eSort;					// リスト並び替え状態
	private E_PRESENTTYPE				m_ePresentType;				// 切り替えボタンの現在状態表示
	/// <summary>
	/// A null or empty list means no filter, and a list that contains eAll overrides any other
	/// entries.
	/// </summary>
	private List<E_PRESENTTYPE>		m_ePresentTpyeList=new List<E_PRESENTTYPE>();		// 絞り込み中のプレゼントタイプ
	private Data_PresentBox			m_PresentBoxData;			// プレゼントボックスのデータ
	/// <summary>
	/// Holds one entry per present in the latest response, indexed by list row.
	/// </summary>
	public PresentBoxListItemData[]		m_ListItemsData;			// リストにセットするデータ

	private Hashtable					m_RequestHash;				// プレゼントボックスAPIに送る要求
	private Hashtable					m_RequestHash_Receive;		// プレゼントボックス受取りAPIに送る要求
	/// <summary>
	/// Rebuilt on each GetSortTypeCSV call that names specific types.
	/// </summary>
	private StringBuilder				types;						// 受取りタイプ
	#endregion
	#region LifecycleMethods

	// 切り替えボタンに処理登録
	private void Start()
	{
		m_BtnSort.onClick.AddListener( OnSortListNewOld );
		m_BtnFilter.onClick.AddListener( OnFilterListType );
		m_BtnAllRecieve.onClick.AddListener( OnAllReceive );
	}

	private void OnDestroy()
	{
		// Releases the item sprites from the latest list; nothing happens if no list has loaded
		// yet.
		if ( m_ListItemsData == null )
			return;

		for ( int i = 0; i < m_ListItemsData.Length; i++ )
		{
			m_ListItemsData[i].UnloadSprite();
		}
	}
	#endregion

	#region Function

	/// <summary>
	/// リスト初期化
	/// </summary>
	public void Init( UnityUIAtlas atlas,System.Action succes )
	{
		// 定数
		m_eListMode = E_LISTMODE.eLook;
		m_ePresentTpyeList = PopupPresentFilter.RunFilter();
		m_TxtSubTitle.text = GlobalText.GetText( TXT_ID_SUBTITLE[(int)m_eListMode] );
		m_TxtWarningTitle.text = GlobalText.GetText( TXT_ID_WARNINGTITLE );
		m_TxtFilter.text = GlobalText.GetText( GlobalTextID.COMMON_FILTER );

		m_Atlas = atlas;
		m_eSort = E_SORT.eNewSort;

		// タイトル
		m_TxtTitle.text = GlobalText.GetText( TXT_ID_LISTMODE[(int)E_LISTMODE.eLook] );

		// 切り替えボタン
		m_TxtNotReceive.text= GlobalText.GetText( TXT_ID_BTN_TAB_LIST );
		m_TxtHistoryReceive.text = GlobalText.GetText( TXT_ID_BTN_TAB_RECIEVED );

		// 並び替え
		setNewOldList();
		
		// リストのクリエイターとリスト表示アイテムのRectTransformを取得
		m_ItemListCreator = GetComponent<ItemListCreator>();
		m_RectListItem = m_ListItemOrigin.GetComponent<RectTransform>();

		// 受け取ってない受け取った記録切り替えボタンに処理登録
		m_TgglNotReceive.onValueChanged.AddListener(
			(value) => 
			{
				// Only the unclaimed toggle has a listener, and its off state is treated as
				// selecting the history tab.
				onValueChanged( value );
			}
		);

		//ハッシュごと初期化
		m_RequestHash =new Hashtable();
		// Each request table keeps userID; the other keys are overwritten before every call.
		m_RequestHash[ "userID" ] = Global.UserId;

		m_RequestHash_Receive =new Hashtable();
		m_RequestHash_Receive[ "userID" ] = Global.UserId;

		// まとめて生成する
		CreatePresentBoxList(succes);
	}

	/// <summary>
	/// プレゼントボックスリウエスト
	/// </summary>
	/// <param name="succes">処理の成功後イベント.</param>
	/// サーバー取得通信
	private void CreatePresentBoxList( System.Action succes = null )
	{
		// Touch input stays blocked until APISucsess finishes.
		ScreenManager.touchGuardEnable = true;
		m_RequestHash[ "mode" ] = (uint)m_eListMode;
		m_RequestHash[ "sort" ] = (uint)m_eSort;
		// The filter is sent as a CSV string of type numbers; eCard and eStone give 1,3.
		m_RequestHash[ "presentType" ] = GetSortTypeCSV() ;

		//API処理
		Api.Request( "presentBox/presentList",m_RequestHash,
			( result ) => StartCoroutine( APISucsess( result ,succes) ), Failed );
	}

	/// <summary>
	/// APIの成功後イベント
	/// </summary>
	/// <returns>The sucsess.</returns>
	/// <param name="result">Result.</param>
	/// <param name="succes">処理の成功後イベント.</param>
	private IEnumerator APISucsess( object result ,System.Action succes = null)
	{
		//データ取得
		m_PresentBoxData = new Data_PresentBox( result );

		//リストアイテム数
		int itemCount = m_PresentBoxData.presentList.Count;

		//全部受け取るボタン
		if ( m_eListMode == E_LISTMODE.eHistory )
		{
			// History entries cannot be claimed, so the claim-all button is hidden.
			m_BtnAllRecieve.gameObject.SetActive( false );
		}
		else
		{
			m_BtnAllRecieve.gameObject.SetActive( true );

			// With no items, the button is disabled and index 0 picks the grey sprite, the
			// received text and the grey font. With items, index 1 picks the active look.
			bool viledBtn = itemCount != 0;
			m_BtnAllRecieve.enabled = viledBtn;

			int i = System.Convert.ToInt32 ( viledBtn );
			
			m_ImgAllReceive.sprite = m_Atlas.GetSprite( fileNameAllReceiveBtn[i] );
			m_TxtAllReceive.text = GlobalText.GetText( TXT_ID_ALL_RECEIVED[i] );
			m_TxtAllReceive.color = COLOR_ALL_RECEIVE_FONT[i];
		}

		//リストアイテムのデータ数により、プレゼントのデータ初期化
		m_ListItemsData = new PresentBoxListItemData[itemCount];
		// Each item's Set runs as its own coroutine, so sprites may still be loading when rows
		// first draw; PresentBoxListItem waits for them.
		for ( int i = 0; i < itemCount; i++ )
		{
			m_ListItemsData[i] = new PresentBoxListItemData();
			StartCoroutine( m_ListItemsData[i].Set( m_PresentBoxData.presentList[i] , onReceive,this,m_Atlas,m_eListMode ) );
		}

		//リストの初期化
		m_ItemListCreator.Init( itemCount, m_RectListItem, onItemUpdateCallback );

		// スクロールSEを鳴らすようにリストを再設定する
		m_ScrollSe.Reset();

		// リストが0だったら注釈文入れ込む
		if ( itemCount == 0 )
		{
			m_TxtEmpty.gameObject.SetActive( true );
			m_TxtEmpty.text = GlobalText.GetText( TEXT_ID_EMPTY[(int)m_eListMode] );
		}
		else
		{
			m_TxtEmpty.gameObject.SetActive( false );
		}

		// The caller's action runs after the list is rebuilt, so the sort icon flips only once the
		// re-sorted data has arrived.
		if ( succes != null )
			succes();
		ScreenManager.touchGuardEnable = false;
		yield return null;
	}

	/// <summary>
	/// APIの失敗後イベント
	/// </summary>
	private IEnumerator Failed()
	{
		yield return null;
	}

	/// <summary>
	/// リストのアイテム情報を更新するイベント
	/// </summary>
	/// <param name="count">Count.</param>
	/// <param name="obj">Object.</param>
	private void onItemUpdateCallback( int count, GameObject obj )
	{
		// ItemListCreator calls this for each visible row. Count indexes m_ListItemsData, so rows
		// must not exceed the item count passed to Init.
		PresentBoxListItem item = obj.GetComponent< PresentBoxListItem >();
		item.Set( m_ListItemsData[ count ] , m_eListMode );
	}

	/// <summary>
	/// 新しいもの・古いもののリスト設定
	/// </summary>
	private void setNewOldList()
	{
		// A Y scale of -1 mirrors the sort icon vertically for oldest-first order.
		ClassExtension.SetScale
		(
			m_TraSort,
			1,
			m_eSort == E_SORT.eOldSort ? -1 : 1,
			1
		);
	}

	/// <summary>
	/// 新しいもの・古いものの切り替えボタン処理
	/// </summary>
	private void OnSortListNewOld()
	{
		SoundManager.PlaySE( 1u );
		//切り替え
		if ( m_eSort == E_SORT.eNewSort )
		{
			m_eSort = E_SORT.eOldSort;
		}
		else
		{
			m_eSort = E_SORT.eNewSort;
		}
		
		//リストの方も再生成
		CreatePresentBoxList( () => { setNewOldList(); } );
	}

	/// <summary>
	/// 絞り込みボタン処理
	/// </summary>
	private void OnFilterListType()
	{
		SoundManager.PlaySE( 1u );

		PopupManager.ShowPopupPresentFilter( ( list ) => 
		{
			// The new filter replaces the old one, and the list is requested again with it.
			m_ePresentTpyeList = list;
			CreatePresentBoxList();
		});
	}

	/// <summary>
	/// プレゼントを受け取る
	/// </summary>
	/// <param name="receiveType">Receive type.</param>
	/// <param name="ID">ID</param>
	private void ApiReceive( int receiveType  , uint ID)
	{
		SoundManager.PlaySE( 2u );
		//受取り処理中フラグたてる
		ScreenManager.touchGuardEnable = true;

		// The receive request is sent only if the billing check passes; otherwise Failed runs, and
		// it only yields.
		StartCoroutine(Billing.CommonCheckWait( () =>
		{
			//パラメーターセット
			m_RequestHash_Receive[ "receiveType" ] = receiveType;
			m_RequestHash_Receive[ "ID" ] = ID;
			// The sort order and filter are sent with the receive request as well.
			m_RequestHash_Receive[ "sort" ] = (uint)m_eSort;
			m_RequestHash_Receive[ "presentType" ] = GetSortTypeCSV() ;
			//API処理
			Api.Request( "presentBox/receivePresent" , m_RequestHash_Receive,
				( result ) => StartCoroutine( APIReceiveSucsess( result ) ), Failed );
		} , ()=>
		{
			//ダメだったならそのまま落ちる
			StartCoroutine(Failed( ));
		}));
	}

	/// <summary>
	/// リストを再生成してタッチガードをはずす
	/// </summary>
	private void ClosePopUp()
	{
		SoundManager.PlaySE( 1u );
		// Runs when the receive message is dismissed and fetches the list from the server again.
		CreatePresentBoxList();
		ScreenManager.touchGuardEnable = false;
	}

	/// <summary>
	/// 受け取りAPIの成功処理
	/// </summary>
	/// <returns>The sucsess.</returns>
	/// <param name="result">Result.</param>
	private IEnumerator APIReceiveSucsess( object result )
	{
		Data_PresentBoxReceive data = new Data_PresentBoxReceive( result );
		
		//受け取り結果を記録
		foreach (Data_PresentList presentData in data.presentList)
		{
			// Logs one analytics event per received present, tagged with its reward type.
			FirebaseAnalytics.LogEvent("receive_present","reward_type",presentData.rewardType.ToString()); 
		}

		PopupManager.ShowMessage( 
			GlobalText.GetText( TEXT_ID_GETTING_TITLE ), 
			data.presentMsg ,
			(close) =>
			{
				//ポップアップ出た段階で一度受け取りの終わらせる
				ClosePopUp();
				close();
			},
			null
		);
		yield return null;
	}

	/// <summary>
	/// 全部受け取る
	/// </summary>
	private void OnAllReceive()
	{
		// Claim-all still sends an ID, taken from the first listed present. The button is enabled
		// only when the list is not empty.
		ApiReceive( (int)E_RECEIVETYPE.eAllReceive, m_PresentBoxData.presentList[0].ID );
	}

	/// <summary>
	/// 受け取りボタンが押されたとき
	/// </summary>
	/// <param name="id">プレゼントID.</param>
	private void onReceive( uint id )
	{
		// Passed to each item's data and fired by that row's receive button with the row's present
		// ID.
		ApiReceive( (int)E_RECEIVETYPE.eOneReceive, id );
	}

	/// <summary>
	/// トグルボタンが押された時のリストの切り替え
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	private void onValueChanged( bool value )
	{
		// Only real tab changes go further. Turning the unclaimed toggle off while showing it
		// switches to history, and turning it on while in history switches back; any other event
		// returns.
		if ( !value && m_eListMode == E_LISTMODE.eLook )
		{
			m_eListMode = E_LISTMODE.eHistory;
		}
		else if ( value && m_eListMode == E_LISTMODE.eHistory )
		{
			m_eListMode = E_LISTMODE.eLook;
		}
		else
		{
			return;
		}

		// The mode value, 1 or 2, indexes the title and subtitle arrays.
		int i = (int)m_eListMode;
		m_TxtTitle.text = GlobalText.GetText( TXT_ID_LISTMODE[i] );
		m_TxtSubTitle.text = GlobalText.GetText( TXT_ID_SUBTITLE[i] );
		SoundManager.PlaySE( 1u );
		CreatePresentBoxList();
	}

	private string GetSortTypeCSV()
	{
		if ( m_ePresentTpyeList.IsNullOrEmpty() )
		{
			// A null or empty filter sends 6, which is one past the highest type value.
			return 6.ToString();
		}
		
		// eAll anywhere in the list sends just 0, so [eCard, eAll] gives 0.
		if ( m_ePresentTpyeList.Contains( E_PRESENTTYPE.eAll ) )
		{
			return ((int)E_PRESENTTYPE.eAll).ToString();
		}

		types = new StringBuilder();
		for ( int i = 0; i < m_ePresentTpyeList.Count ; i++ )
		{
			if ( i != 0 )
			{
				types.Append( "," );
			}

			// Casting to int appends the type number, so [eItem, eOther] builds 2,5.
			types.Append( (int)m_ePresentTpyeList[i] );
		}

		return types.ToString();
	}
	#endregion
}
