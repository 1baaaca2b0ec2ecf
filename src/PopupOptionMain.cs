/*
 * The main options popup. Open hides the SNS and contact buttons on the review server, registers
 * the actions to run after closing, and opens with the localized title. The close handler is left
 * out during the first tutorial. OnClickButton plays a sound and then does one of four things: it
 * fades out and loads another menu scene, it calls an external service at once, it queues a
 * handler that runs after the close finishes, or it starts the opening movie. Every button ends by
 * closing the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポップアップ_設定_メインメニュー
/// </summary>
public class PopupOptionMain : PopupBase
{
	/// <summary>
	/// ボタンID
	/// </summary>
	private enum eBUTTONID
	{
		/// <summary>
		/// Each value is a button index received in OnClickButton. The same index is used on
		/// ms_eNextMenus, so the enum order and the array order must match.
		/// </summary>
		eClose = 0,		// 閉じる
		eGameOption,	// ゲームオプション
		eUserProfile,	// プロフィール
		eShop,			// ショップ
		eItemList,		// マイアイテム
		eAlbum,			// アルバム
		eCorrelationDiagram,	// 相関図
		eFriend,		// フレンド
		eCredit,		// クレジット
		eNews,			// ニュース
		eHelp,			// ヘルプ
		eQuestion,		// お問い合わせ先
		eOfficialSite,	// 公式情報
		eDataTakeOver, // データ引継ぎ
		eVoiceControl, // ボイス操作
		eSns,          // SNS連携
		eOpening,		// オープニング
		/// <summary>
		/// eLength is 17, which equals the number of entries in ms_eNextMenus. IDs that do not load
		/// a menu map to eMenu.None.
		/// </summary>
		eLength
	}

	// 次のメニュー
	private static readonly eMenu[] ms_eNextMenus =
	{
		eMenu.None,
		eMenu.OptionGameOption,
		eMenu.ProfilePageMenu,
		eMenu.None,
		eMenu.OptionItemList,
		eMenu.AlbumCharaSelect,
		eMenu.MenuStoryCorrelation,
		eMenu.FriendListMenu,
		eMenu.OptionCredit,
		eMenu.None,
		eMenu.None,
		eMenu.None,
		eMenu.None,
		eMenu.None,
		eMenu.VoiceManageMenu,
		eMenu.None,		// SNS
		eMenu.None,		// オープニング
	};

	/// <summary>
	/// オープニングムービーのファイル名
	/// </summary>
	private static readonly string OP_MOVIE_NAME = "op.usm";

	// ボタンのテキストキー
	private static readonly string[] ms_TextKeys =
	{
		"option_menu_button_gameoption",		// ゲームオプションボタンのテキスト
		"option_menu_button_profile",			// プロフィールボタンのテキスト
		"option_menu_button_friend",			// フレンドボタンのテキスト
		"option_menu_button_sns",				// SNS連携ボタンのテキスト
		"option_menu_button_correlationDiagram",	// 相関図のテキスト
		"option_menu_button_album",				// アルバムボタンのテキスト
		"option_menu_button_shop",				// ショップボタンのテキスト
		"option_menu_button_itemlist",			// マイアイテムボタンのテキスト
		"option_menu_button_voicecontrol",	// ボイス操作のテキスト
		"option_menu_button_news",				// お知らせボタンのテキスト
		"option_menu_button_help",				// ヘルプボタンのテキスト
		"option_menu_button_credit",			// クレジットボタンのテキスト
		"option_menu_button_question",			// お問い合わせ先ボタンのテキスト
		"option_menu_button_officialsite",		// 公式情報ボタンのテキスト
		"option_menu_button_datatakeover",		// データ引継ぎボタンのテキスト
		"option_menu_button_opening",		// オープニングのテキスト
    };

	/// <summary>
	/// The localized key for the popup header, passed to the base Open.
	/// </summary>
	private const string TXT_KEY_TITLE = "option_menu_popuptitel";	// ポップアップタイトル

	//=========================================================================
	// 変数(SerializeField)
	//=========================================================================
	/// <summary>
	/// 碰觸畫面外的操作按鈕
	/// </summary>
	[Header("--碰觸畫面外的操作按鈕")]
	[SerializeField] private Button m_ScreenButton;

	/// <summary>
	/// 文字
	/// </summary>
	[Header("--文字")]
	[SerializeField] private Text[] m_Texts;
	/// <summary>
	/// During the first tutorial, this button is handed to TutorialManager in OpenEnd.
	/// </summary>
	[SerializeField] private GameObject m_CreditButton;

	//=========================================================================
	// 変数
	//=========================================================================
	private eMenu m_eNextMenu;						// 次のメニュー

	// ボタンクリック時の挙動
	private Dictionary<eBUTTONID, Action> m_dicActions = new Dictionary<eBUTTONID, Action>();
	/// <summary>
	/// Stored on Open and passed on to the SNS popup, which calls it after a reward is received.
	/// </summary>
	private Action m_MainMenuAPI;					// メインメニューのAPIを叩く

	//=========================================================================
	// 関数(Public)
	//=========================================================================

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// Tapping outside the popup closes it. The listener is added once per instance in Start.
		m_ScreenButton.onClick.AddListener( Close );
		// ms_TextKeys holds 16 keys in its own order, which is not the eBUTTONID order. m_Texts
		// must be wired in that label order and must have at least 16 entries.
		int length = ms_TextKeys.Length;
		for( int i = 0; i < length; ++i ) {
			m_Texts[i].text = GlobalText.GetText( ms_TextKeys[i] );
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="mainMenuAPI">The main menu API.</param>
	public void Open( Action mainMenuAPI )
	{
		// Saved before anything else so that the deferred Sns action can forward it later.
		this.m_MainMenuAPI = mainMenuAPI;
		//SNS連携
		buttonGroup.GetContent( (int)eBUTTONID.eSns ).gameObject.SetActive(Global.server_cd != Elnotec.ServerCd.InReview);//審査版ではボタンを消す
		//お問い合わせ先
		buttonGroup.GetContent( (int)eBUTTONID.eQuestion ).gameObject.SetActive(Global.server_cd != Elnotec.ServerCd.InReview);//審査版ではボタンを消す

		// タイトル文言が更新されるように先に定義
		Open( GlobalText.GetText( TXT_KEY_TITLE ), ( TutorialManager.IsFirstTutorial ) ? null : Close );	// チュートリアル中は閉じされない

		// Only these six IDs use the dictionary. Indexer assignment overwrites existing entries,
		// so opening the popup again does not add duplicates.
		m_dicActions[eBUTTONID.eShop]				= Shop;
		m_dicActions[eBUTTONID.eNews]				= News;
		m_dicActions[eBUTTONID.eHelp]				= Help;
		m_dicActions[eBUTTONID.eDataTakeOver]		= DataTakeOver;
		m_dicActions[eBUTTONID.eSns]				= Sns;
		m_dicActions[eBUTTONID.eOpening]			= Opening;

		// During the first tutorial, TutorialManager runs the credit option flow in the background
		// while the popup is shown.
		if( TutorialManager.IsFirstTutorial ) {
			// チュートリアルの場合は裏で処理が走るように変更
			SingletonMonoBehaviour< TutorialManager >.Instance.CreditOptionOpen();
		}
	}
	
	/// <summary>
	/// 表示終了
	/// </summary>
	public override void OpenEnd()
	{
		// The base display-end work finishes before the tutorial step starts on the credit button.
		base.OpenEnd();

		if( TutorialManager.IsFirstTutorial ) {
			TutorialManager.TutorialProcessRun( m_CreditButton );
		}
	}

	/// <summary>
	/// ボタンが押された時
	/// </summary>
	/// <param name="num">Number.</param>
	protected override void OnClickButton( int num )
	{
		base.OnClickButton( num );
		// The index is cast straight to eBUTTONID. eClose (0) plays sound 3 and every other ID
		// plays sound 2.
		eBUTTONID eId = (eBUTTONID)num;
		if ( eId == eBUTTONID.eClose ) {
			SoundManager.PlaySE( 3u );
		} else {
			SoundManager.PlaySE( 2u );
		}

		switch ( eId ) {
		case eBUTTONID.eClose:	// 閉じる（ボタンが無いのでスルー予定）
			break;
		case eBUTTONID.eGameOption:
		case eBUTTONID.eUserProfile:
		case eBUTTONID.eItemList:
		case eBUTTONID.eAlbum:
		case eBUTTONID.eCorrelationDiagram:
		case eBUTTONID.eFriend:
		case eBUTTONID.eCredit:
		case eBUTTONID.eVoiceControl:
			// Touch input is blocked before the fade, so no other button can fire while the scene
			// changes.
			ScreenManager.touchGuardEnable = true;
			// Only the correlation diagram receives a parameter table, with "back" set to MainMenu
			// as its return menu.
			if( eId == eBUTTONID.eCorrelationDiagram ) {
				Dictionary<string,object>	hash = new Dictionary<string, object>();
				hash.Add( "back", eMenu.MainMenu );
				ScreenManager.FadeOut( () => {
					// The lambda captures num. For example, num 6 gives ms_eNextMenus[6], which is
					// MenuStoryCorrelation.
					UnitySceneManager.LoadMenu( ms_eNextMenus[ num ], hash );
				} );
			} else {
				ScreenManager.FadeOut( () => {
					// For example, num 1 loads OptionGameOption and num 14 loads VoiceManageMenu.
					UnitySceneManager.LoadMenu( ms_eNextMenus[ num ] );
				} );
			}
			break;
		case eBUTTONID.eQuestion:
			// Contact, the official site and news run right away, and then the popup closes as
			// usual below.
			Global.AccessContact();
			break;
		case eBUTTONID.eOfficialSite:
			hk.com.fennera.FenneraSDKUnity.OpenFenneraCustomerEnquiry();
			break;
		case eBUTTONID.eNews:
			Application.OpenURL( "https://www.facebook.com/sample.fanpage/" );	//Facebookお知らせ
			break;
		case eBUTTONID.eShop:
		case eBUTTONID.eHelp:
		case eBUTTONID.eDataTakeOver:
		case eBUTTONID.eSns:
			// These four actions wait for the close to finish, using the handler added to
			// onEndCloseEvent. The captured eId picks the action registered in Open, so the next
			// popup opens only after this one is gone.
			onEndCloseEvent += (_) => {
				m_dicActions[eId].Invoke();
			};
			break;
		case eBUTTONID.eOpening:
			// Unlike Shop, Help, DataTakeOver and Sns, the opening movie starts at once and does
			// not wait for the close to finish.
			Opening();
			break;
		default:
			break;
		}

		// Every ID, including eClose and unknown values, ends by closing this popup.
		Close();
	}

	/// <summary>
	/// ショップボタンを押した際の挙動
	/// </summary>
	private void Shop()
	{
		// Goes straight to the IAP flow and skips the app-version check in OpenShop.
		ShopManager.OpenIAPShop();
	}

	/// <summary>
	/// お知らせボタンを押した際の挙動
	/// </summary>
	private void News()
	{
		PopupManager.ShowPopupNews( null );
	}

	/// <summary>
	/// ヘルプボタンを押した際の挙動
	/// </summary>
	private void Help()
	{
		// Opens the PopupOptionHelp flow through PopupManager.
		PopupManager.ShowPopupOptionHelp();
	}

	/// <summary>
	/// データ引継ぎボタンを押した際の挙動
	/// </summary>
	private void DataTakeOver()
	{
		//ゲーム内webview表示フラグ
		bool isSFSafariOpen = false;

		// 確認ポップアップを表示
		PopupManager.ShowPopupTakeOver(
			GlobalText.GetText( GlobalTextID.DATA_TAKEOVER_POPUP_TITLE ),
			GlobalText.GetText( GlobalTextID.DATA_TAKEOVER_POPUP_CONTENT ),
			// 「データを保存する」が押された時の処理
			() => {
				// isSFSafariOpen stays false, so both the save path and the load path pass false.
				// Both route their result to MainManager.DataSaveCallback.
				Global.ShowMarvelousConnectDataRegistPopup( ( PlayerConfigData playerConfig, Action callback ) => {
					// ポップアップの表示を閉じるためにコールバックを返します
					SingletonMonoBehaviour< MainManager >.Instance.DataSaveCallback(
						playerConfig, callback
					);
				}, isSFSafariOpen );
			},
			// 「データを読み込む」が押された時の処理
			() => {
				// 確認ポップアップを表示
				Global.ShowMarvelousConnectDataConnectPopup( ( PlayerConfigData playerConfig, Action callback ) => {
					// ポップアップの表示を閉じるためにコールバックを返します
					SingletonMonoBehaviour< MainManager >.Instance.DataSaveCallback(
						playerConfig, callback
					);
				}, isSFSafariOpen );
			},
			// ポップアップを閉じる際の処理
			null
		);
	}

	/// <summary>
	/// SNSボタンを押した際の挙動
	/// </summary>
	private void Sns()
	{
		// The main menu callback from Open is passed along so the SNS popup can call it after a
		// reward.
		PopupManager.ShowPopupOptionSns( m_MainMenuAPI );
	}

	/// <summary>
	/// オープニングボタンを押した際の挙動
	/// </summary>
	private void Opening()
	{
		// An instant black fade covers the screen first. The second fade then carries the callback
		// that loads the movie scene.
		ScreenManager.FadeOut(0.0f, Color.black);

		Dictionary<string,object>	hash = new Dictionary<string, object>();
		hash["next_menu"] = eMenu.MainMenu;
		hash["bgm_play"] = false;
		hash["file_name"] = OP_MOVIE_NAME;
		
		ScreenManager.FadeOut( () => {
			// The movie scene receives the file name, bgm_play false, and MainMenu as the menu to
			// go to after the movie.
			UnitySceneManager.LoadMenu( eMenu.MenuMovie, hash, true );	// 先にシーンを解放しておいたほうが良いかと思い、強制破棄フラグを立てています
		} );
	}
}
