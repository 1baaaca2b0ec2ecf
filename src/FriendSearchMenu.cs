/*
 * Lets the player look up another player by numeric player ID and offer to follow them. Init shows
 * the player's own ID, starts with the search button disabled and fades the screen in.
 * OnValueChanged turns the button on only for text that parses as an int. OnSearch rejects the
 * player's own ID locally and otherwise posts friend/search. The success coroutine either shows a
 * not-found popup or first loads the found user's leader card icon and then opens a result popup.
 * That popup's follow callback goes to Global.FriendFollow, and its close callback unloads the
 * icon through the key kept in m_ThumnailResourceKey.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FriendSearchMenu : BaseMenu
{
	#region UI OBJECT

	[SerializeField]
	private Text		m_PlayerIdLbl;				//プレイヤーID

	[SerializeField]
	private InputField	m_TextInputField;			//検索用テキスト

	[SerializeField]
	private Image		m_SearchBtnImg;				//検索用ボタン
	[SerializeField]
	private Button 		m_SearchBtn;				//検索用ボタン
	[SerializeField]
	private Text		m_SearchBtnLbl;				//検索用ボタン

	[SerializeField]
	private UnityUIAtlas m_CommonUIAtlas;

	#endregion

	#region CONST

	/// <summary>
	/// Sprite names looked up in m_CommonUIAtlas by SearchBtnEnable; the first is used for the
	/// enabled button and the second for the disabled one.
	/// </summary>
	private const string SEARCH_BTN_ON_NAME					= "com_btn_m_off_white";
	private	const string SEARCH_BTN_OFF_NAME				= "com_btn_m_gray";
	private static readonly Color32 BTN_LBL_ENABLE_COLOR	= new Color32 ( 60, 60, 60 ,255 );			//ボタンラベル有効カラー
	private static readonly Color32 BTN_LBL_DISABLE_COLOR	= new Color32 ( 180, 180, 180 ,255 );		//ボタンラベル無効カラー

	#endregion

	#region VARIABLE

	//サムネイル画像
	private Sprite	m_ThumanilResource;
	/// <summary>
	/// Key returned by ResourceLoad.LoadCharaIcon for the most recent thumbnail; ThumnailRelease
	/// unloads by it, and each new successful search overwrites it.
	/// </summary>
	private ulong	m_ThumnailResourceKey;

	#endregion

	#region MENU
	
	public override void Init ( Dictionary<string, object> hash = null )
	{
		base.Init ( hash );

		m_PlayerIdLbl.text = Global.PlayerId.ToString ();

		// The button stays disabled until OnValueChanged sees text that parses as a number.
		SearchBtnEnable ( false );

		CommonUIInitialize ();

		ScreenManager.FadeIn ( ()=>{
            // Touches stay blocked until the fade-in has finished.
            ScreenManager.touchGuardEnable = false;
        });
	}

	/// <summary>
	/// 検索ボタン押下時
	/// </summary>
	public void OnSearch ()
	{
		SoundManager.PlaySE ( 2u );

		// Compared as strings, so own ID 12345 typed as "12345" shows the own-ID popup with no
		// request, while "012345" does not match and is sent to the server.
		if ( Global.PlayerId.ToString () == m_TextInputField.text )
		{
			PopupManager.ShowPopupCommonConfirmMessage ( GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOW_FAILD_TITLE , string.Empty ) ,GlobalText.GetText ( GlobalTextID.FRIEND_SEARCH_RESULT_POPUP_MYID , string.Empty ) , null , true );
		}
		else
		{
			//通信
			this.ApiFriendSearch ( this.m_TextInputField.text );
		}
		
	}
	
	/// <summary>
	/// テキストチェック
	/// </summary>
	public void OnValueChanged ()
	{
		// Null, empty or whitespace-only text disables the button.
		if ( string.IsNullOrEmpty ( m_TextInputField.text ) || m_TextInputField.text.Trim () .Length == 0 )
		{
			SearchBtnEnable ( false );
		}
		else
		{
			int result = 0;
			// int.TryParse with default styles also accepts a leading sign and surrounding spaces,
			// so " -5" enables the button; digits beyond the int range fail and take the else
			// branch.
			if ( int.TryParse ( m_TextInputField.text , out result ) )
			{
				SearchBtnEnable ( true );
			}
			else
			{
				// Clears the whole entry, not just the last character typed; the button keeps
				// whatever state it had.
				m_TextInputField.text = null;
			}
		}
	}
	
	/// <summary>
	/// 検索ボタン有効無効
	/// </summary>
	/// <param name="isEnable"></param>
	private void SearchBtnEnable ( bool isEnable )
	{
		if ( isEnable )
		{
			this.m_SearchBtnImg.SetSprite ( m_CommonUIAtlas.GetSprite ( SEARCH_BTN_ON_NAME ) );
			this.m_SearchBtnLbl.color = BTN_LBL_ENABLE_COLOR;
			// Disabling the Button component stops clicks, while the sprite and label colour above
			// only show the state.
			this.m_SearchBtn.enabled = true;
		}
		else
		{
			this.m_SearchBtnImg.SetSprite ( m_CommonUIAtlas.GetSprite ( SEARCH_BTN_OFF_NAME ) );
			this.m_SearchBtnLbl.color = BTN_LBL_DISABLE_COLOR;
			this.m_SearchBtn.enabled = false;
		}
	}
	
	/// <summary>
	/// 通信
	/// </summary>
	private void ApiFriendSearch ( string playerId )
	{
		// Request body: the caller's own user ID plus the typed player ID, sent as the raw input
		// string.
		Hashtable ht = new Hashtable ();
		ht[ "userID" ] = Global.UserId;
		ht[ "playerID" ] = playerId;
		
		Api.Request ( "friend/search" , 
		             ht ,
		             ( result ) =>
		             {
						 // The success handler runs as a coroutine because it may wait on the
						 // thumbnail load.
						 StartCoroutine(ApiFriendSearchSuccessCoroutine(result));
		             } , 
		             () =>
		             {
						 return ApiFriendSearchFaild();
		             } ,
			true );
		
	}

	/// <summary>
	/// フレンド申請コールバック
	/// </summary>
	/// <param name="userId"></param>
	/// <param name="targetUserName"></param>
	private void OnUserFollow ( uint userId , string targetUserName )
	{
		Global.FriendFollow ( userId , targetUserName , ( int )Configuration.eFollowType.Follow , null );
	}

	/// <summary>
	/// 通信成功コールバック
	/// </summary>
	/// <param name="result"></param>
	private IEnumerator ApiFriendSearchSuccessCoroutine ( object result )
	{
		// A null result, or a result type other than the two handled cases, closes nothing and
		// shows nothing.
		if ( result != null )
		{
			var data = new Data_FriendSearch ( result );
			if ( data != null )
			{
				// Result types other than SEARCH_FAILED and SUCCESS show nothing. On SUCCESS the
				// thumbnail load is awaited before the popup, so the popup receives a loaded
				// sprite.
				switch ( data.FriendSearchResultType )
				{
				//そんなフレンドなかった
					case ( int )Configuration.eFollowResultType.SEARCH_FAILED :
					{
						PopupManager.ShowPopupCommonConfirmMessage ( GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOW_FAILD_TITLE , string.Empty ) ,GlobalText.GetText ( GlobalTextID.FRIEND_SEARCH_RESULT_POPUP_NOT_FOUND , string.Empty ) , null , true );
						break;
					}
				//あったよ
					case ( int )Configuration.eFollowResultType.SUCCESS :
					{
						//サムネイル読み込み
						yield return GetFriendThumnail ( data.LeaderCardId );
						
						//成功ポップアップ
						PopupManager.ShowPopupFriendSearchResult ( GlobalText.GetText ( GlobalTextID.FRIEND_SEARCH_RESULT_POPUP_TITLE , string.Empty ) , data , m_ThumanilResource , ( uint userId , string targetUserName )=>{ OnUserFollow ( userId , targetUserName ); } , ()=>{ ThumnailRelease (); } );
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// ユーザーサムネイル取得
	/// </summary>
	/// <param name="mstCardId"></param>
	/// <returns></returns>
	private IEnumerator GetFriendThumnail ( uint mstCardId )
	{
		// Waits until the icon load coroutine finishes; its callback stores both the sprite passed
		// to the popup and the key needed to unload it later.
		yield return StartCoroutine ( ResourceLoad.LoadCharaIcon ( mstCardId , ( key , resObj , obj ) => 
		                             {
			this.m_ThumanilResource = obj;
			this.m_ThumnailResourceKey = key;
		} ) );
	}
	
	/// <summary>
	/// 通信失敗コールバック
	/// </summary>
	/// <returns></returns>
	private IEnumerator ApiFriendSearchFaild ()
	{
		// On failure, waits one frame and does nothing else.
		yield return null;
	}
	
	/// <summary>
	/// サムネイルリソース解放
	/// </summary>
	private void ThumnailRelease ()
	{
		// Called when the result popup closes, so the icon stays loaded for as long as the popup
		// shows it.
		ResourceLoad.Unload ( m_ThumnailResourceKey );
	}
	
	#endregion
	#region COMMON_UI

	private void CommonUIInitialize ()
	{
		CommonUI.ShowTitle ( CommonUI.eMenuArea.Other , GlobalText.GetText ( GlobalTextID.FRIEND_WINDOW_TITLE , string.Empty ) );
		// The footer hidden here is shown again in OnExit.
		CommonUI.HideFooter ();
		CommonUI.ShowHome ();
		CommonUI.SetButtonLayout ( CommonUI.eButtonLayout.LayoutA );
	}

	protected override void OnBack ()
	{
		base.OnBack ();
		// Touches are blocked during the fade-out, and the next menu loads only after it
		// completes.
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut ( ()=>{    
			UnitySceneManager.LoadMenu ( eMenu.FriendListMenu ) ; 
		});	
	}

	public void OnHome () 
	{
		SoundManager.PlaySE ( 2u );
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut ( ()=>{    
			UnitySceneManager.LoadMenu ( eMenu.MainMenu ) ; 
		});	
	}

	public void onStoneShop () 
	{
	}

	public override void OnExit ()
	{
		base.OnExit ();

		// Restores the footer hidden by CommonUIInitialize.
		CommonUI.ShowFooter ();
	}

	#endregion

}
