/*
 * Shows a profile page either for another player, when Init gets a targetUserID, or for the player
 * themselves, and lets the player follow or unfollow, remove a follower, or change their name and
 * nickname. Init either just sets the title and fades in when the hash holds cardStatus, or runs
 * InitCoroutine, which picks the page type and posts friend/userMypage. ApiProfilePageSuccess
 * fills the friend or self panel, lays out the deck's card thumbnails, loads the leader card stand
 * and then fades in. Every loaded resource key is collected in m_ThumanilResourcesKeyList, which
 * OnDestroy unloads. Follow actions go through Global.FriendFollow and FollowCallback, and name
 * changes post user/nameChange and then save the player config.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ProfilePageMenu : BaseMenu
{
	#region UI OBJECT
	
	[SerializeField]
	private GameObject 	m_FriendProfileObj;

	[SerializeField]
	private GameObject	m_UserProfileObj;

	[SerializeField]
	private UserProfilePageUI m_UserProfileUI;

	[SerializeField]
	private FriendProfilePageUI m_FriendProfileUI;

	[SerializeField]
	private Text		m_TotalPowerLbl;		//合計戦闘力

	[SerializeField]
	private UnityUIAtlas m_CommonUIAtlas;

	[SerializeField]
	private BattleCardThum m_CardThumnail;

	[SerializeField]
	private Transform m_UnitsCardListRoot;		//カードリストルート

	[SerializeField]
	private Image m_CardStandTexture;			//リーダーカード

	#endregion
	
	#region CONST
	
	/// <summary>
	/// Atlas sprite names for the follow buttons: red marks a release action and green marks
	/// follow.
	/// </summary>
	private const string BTN_TYPE_RED_NAME					= "com_btn_m_off_red";
	private const string BTN_TYPE_GREEN_NAME				= "com_btn_m_off_green";
	/// <summary>
	/// Format filled with CHANGE_BTN_BASE_WHITE or CHANGE_BTN_BASE_GRAY, giving
	/// "com_btn_s_simple_white" or "com_btn_s_simple_gray" for the name and nickname change
	/// buttons.
	/// </summary>
	private const string BTN_CHANGE_FORMAT_NAME				= "com_btn_s_simple_{0}";
	private const string CHANGE_BTN_BASE_WHITE				= "white";
	private const string CHANGE_BTN_BASE_GRAY				= "gray";
	/// <summary>
	/// Label colours applied to the change buttons by the two value-check methods.
	/// </summary>
	private static readonly Color32 GRAY_COLOR				= new Color32 ( 80 , 80 , 80 , 255 );		//無効
	private static readonly Color32 WHITE_COLOR				= new Color32 ( 255, 255, 255, 255);		//有効
	/// <summary>
	/// Local positions of the leader card stand; S-rarity cards sit 70 units lower than the rest.
	/// </summary>
	private static readonly Vector3 CARD_STAND_S_POS 		= new Vector3 ( - 408 , -70 , 0 );				//カードスタンド調整（S）
	private static readonly Vector3 CARD_STAND_POS 		= new Vector3 ( - 408 , 0 , 0 );				//カードスタンド調整


	#endregion 

	#region ENUM
	
	/// <summary>
	/// 表示タイプ
	/// </summary>
	private enum eProfilePageType
	{
		/// <summary>
		/// フレンド
		/// </summary>
		Friend = 1,
		/// <summary>
		/// ユーザー
		/// </summary>
		User = 2,
	}
	
	/// <summary>
	/// フォローボタンタイプ
	/// </summary>
	private enum eFollowBtnType
	{
		/// <summary>
		/// フォロー
		/// </summary>
		Follow = 1,
		/// <summary>
		/// フォロー解除
		/// </summary>
		FollowRelease = 2,
	}

	/// <summary>
	/// 名前変更通信タイプ
	/// </summary>
	private enum eChangeRquestType
	{
		/// <summary>
		/// 名前
		/// </summary>
		USERNAME = 1,
		/// <summary>
		/// ニックネーム
		/// </summary>
		USERNICKNAME = 2,
	}

	/// <summary>
	/// 配列へアクセスする際のインデックス
	/// </summary>
	private enum eUIArrayType
	{
		/// <summary>
		/// Indexes into m_FriendProfileUI.m_BtnImgs and m_Labels: Left and Right form the
		/// two-button layout, and Center is the single-button layout.
		/// </summary>
		Left	=	0,
		Center	=	1,
		Right	=	2,
	}

	#endregion
	
	#region MENU VARIABLES
	
	private uint 				m_TargetUserId;				//ユーザーID

	private string				m_TargetUserName;			//ユーザーネーム

	/// <summary>
	/// Decides whether OnFollowAndRelease sends a follow or a follow-release request;
	/// FollowBtnChange keeps it in step with the relation the server reports.
	/// </summary>
	private eFollowBtnType 		m_FollowBtnType = eFollowBtnType.Follow;//フォローボタンタイプ

	/// <summary>
	/// Set by InitCoroutine and read by Init's cardStatus branch and by OnBack; Friend on a fresh
	/// instance.
	/// </summary>
	private eProfilePageType 	m_ProfilePageType = eProfilePageType.Friend;//プロフィールタイプ

	//汎用画像
	private Sprite[]  m_ThumnailSprites;

	//サムネイル画像キーリスト
	private List<ulong>  m_ThumanilResourcesKeyList;
	
	#endregion

	#region INIT_STATE
	
	/// <summary>
	/// プロフィールページメニュー 初期化
	/// </summary>
	public override void Init ( Dictionary<string, object> hash = null )
	{
		base.Init ( hash );

		//共通UI初期化
		CommonUIInitialize ();

		//遷移先がカードステータスからか
		if ( hash.ContainsKey ( "cardStatus" ) )
		{
			//タイトル文字
			if ( this.m_ProfilePageType == eProfilePageType.User )
			{
				// On the cardStatus path no request is sent, so the title depends only on the page
				// type this instance already holds.
				CommonUI.ShowTitle ( CommonUI.eMenuArea.Other , GlobalText.GetText ( GlobalTextID.PROFILE_WINDOW_TITLE , string.Empty ) );
			}
			else
			{
				CommonUI.ShowTitle ( CommonUI.eMenuArea.Other , GlobalText.GetText ( GlobalTextID.FRIEND_WINDOW_TITLE , string.Empty ) );
			}
			
			//フェードin
			ScreenManager.FadeIn ( ()=>{
				// Touches stay blocked until the fade-in completes.
				ScreenManager.touchGuardEnable = false;
			});
		}
		else
		{
			//初期化
			StartCoroutine ( InitCoroutine ( hash ) );
		}



	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="hash"></param>
	private IEnumerator InitCoroutine ( Dictionary<string, object> hash )
	{
		
		//ハッシュテーブルを作成
		var ht = new Hashtable ();
		// Request body: the caller's own ID plus the ID of the profile to show, added below as
		// friendUserID.
		ht[ "userID" ] = Global.UserId;
		uint targetUserId = 0;
		//フレンド一覧から入ってきたかの判定
		if ( hash.ContainsKey ( "targetUserID" ) )
		{
			this.m_ProfilePageType = eProfilePageType.Friend;
			// Unboxing cast, so the dictionary value must be a boxed uint; any other boxed type
			// throws InvalidCastException.
			targetUserId = ( uint ) hash[ "targetUserID" ];
			this.m_TargetUserId = targetUserId;
			//タイトル文字
			CommonUI.ShowTitle ( CommonUI.eMenuArea.Other , GlobalText.GetText ( GlobalTextID.FRIEND_WINDOW_TITLE , string.Empty ) );
		}
		else
		{
			this.m_ProfilePageType = eProfilePageType.User;
			// The self page asks for the player's own ID as friendUserID.
			targetUserId = Global.UserId;
			//タイトル文字
			CommonUI.ShowTitle ( CommonUI.eMenuArea.Other , GlobalText.GetText ( GlobalTextID.PROFILE_WINDOW_TITLE , string.Empty ) );
		}


		//フローに適用
		ht[ "friendUserID" ] = targetUserId;
		
		// The success callback starts a coroutine because filling the page waits on several
		// resource loads; the failure callback returns a coroutine that only waits one frame.
		Api.Request ( "friend/userMypage" , 
		             ht , 
		             ( result ) =>
		             {
						 StartCoroutine(ApiProfilePageSuccess(result));
		             } , 
		             () =>
		             {
						 return ApiProfilePageFaild();
		             } ,
			true );
		
		// Ends right after sending; the page is completed later by ApiProfilePageSuccess.
		yield break;
	}
	
	/// <summary>
	/// フォローボタン表示切り替え
	/// </summary>
	/// <param name="type"></param>
	private void FollowBtnChange ( int type )
	{
		// Maps the server's relation type to the friend panel's buttons and to m_FollowBtnType, so
		// the button shown and the request OnFollowAndRelease sends always agree.
		switch ( type )
		{
			// Player follows the target: one red Center button offering to release the follow.
			case ( int ) Configuration.eFriendType.Follow :
			{

				this.m_FollowBtnType = eFollowBtnType.FollowRelease;

				//フォローボタン切替
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Left ].gameObject.SetActive ( false );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Center ].gameObject.SetActive ( true );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Right ].gameObject.SetActive ( false );

				//フォロー解除は赤
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Center ].SetSprite ( m_CommonUIAtlas , BTN_TYPE_RED_NAME );

				//文字反映
				this.m_FriendProfileUI.m_Labels [ ( int ) eUIArrayType.Center ].text = GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOW_RELEASE , string.Empty );
				break;
			}
			// Target follows the player only: a green Left follow button and a red Right button
			// that removes the follower.
			case ( int ) Configuration.eFriendType.Follower :
			{
				this.m_FollowBtnType = eFollowBtnType.Follow;
				
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Left ].gameObject.SetActive ( true );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Center ].gameObject.SetActive ( false );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Right ].gameObject.SetActive ( true );

				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Left ].SetSprite ( m_CommonUIAtlas , BTN_TYPE_GREEN_NAME );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Right ].SetSprite ( m_CommonUIAtlas  , BTN_TYPE_RED_NAME );
				
				this.m_FriendProfileUI.m_Labels [ ( int ) eUIArrayType.Left ].text = GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOW , string.Empty );
				this.m_FriendProfileUI.m_Labels [ ( int ) eUIArrayType.Right ].text = GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOWER_RELEASE , string.Empty );
				break;
			}
			// Mutual follow: a red Left follow-release button and a red Right follower-release
			// button.
			case ( int ) Configuration.eFriendType.MutalFollow :
			{

				this.m_FollowBtnType = eFollowBtnType.FollowRelease;
				
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Left ].gameObject.SetActive ( true );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Center ].gameObject.SetActive ( false );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Right ].gameObject.SetActive ( true );
				
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Left ].SetSprite ( m_CommonUIAtlas , BTN_TYPE_RED_NAME );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Right ].SetSprite( m_CommonUIAtlas , BTN_TYPE_RED_NAME );
				
				this.m_FriendProfileUI.m_Labels [ ( int ) eUIArrayType.Left ].text = GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOW_RELEASE , string.Empty );
				this.m_FriendProfileUI.m_Labels [ ( int ) eUIArrayType.Right ].text = GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOWER_RELEASE , string.Empty );
				break;
			}
			// Neither follows: one green Center follow button.
			case (int ) Configuration.eFriendType.NotFollowAndFollower :
			{

				this.m_FollowBtnType = eFollowBtnType.Follow;
				
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Left ].gameObject.SetActive ( false );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Center ].gameObject.SetActive ( true );
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Right ].gameObject.SetActive ( false );
				
				this.m_FriendProfileUI.m_BtnImgs [ ( int ) eUIArrayType.Center ].SetSprite ( m_CommonUIAtlas , BTN_TYPE_GREEN_NAME );
				
				this.m_FriendProfileUI.m_Labels [ ( int ) eUIArrayType.Center ].text = GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOW , string.Empty );
				break;
			}
			// Unknown types leave the buttons and m_FollowBtnType as they were.
			default :
			{
				break;
			}
		}
	}
	
	#endregion
	#region CALLBACK_API
	/// <summary>
	/// 呼び出し成功
	/// </summary>
	/// <param name="result"></param>
	/// <returns></returns>
	private IEnumerator ApiProfilePageSuccess ( object result )
	{
		//data取得できているか
		if ( result != null )
		{
			var data = new Data_FriendProfile ( result );
			if ( data != null )
			{

				// A new key list on each success; the thumbnail and card stand loads below add to
				// it, and ThumnailListResourceRelease unloads them all.
				this.m_ThumanilResourcesKeyList = new List<ulong>();
			
				//	フレンドだった場合
				if ( this.m_ProfilePageType == eProfilePageType.Friend )
				{
					// Kept for the follow requests and for the follower-release confirmation text.
					this.m_TargetUserName = data.UserName;
					//ユーザーネーム
					this.m_FriendProfileUI.m_UserNameLbl.text = data.UserName;
					
					//ユーザーフォロータイプ
					FriendTypeUpdate ( data.FriendType );
					
					//ユーザーレベル
					this.m_FriendProfileUI.m_UserLevelLbl.text = data.UserLevel.ToString ();
					
					//最終ログイン
					this.m_FriendProfileUI.m_LastLoginLbl.text = data.LastLoginDisp;

					//フォローボタンの状態を初期化
					FollowBtnChange ( data.FriendType );
					
					//表示切替
					this.m_FriendProfileObj.SetActive ( true );
					this.m_UserProfileObj.SetActive ( false );
				}
				//自身だった場合
				else
				{
					//ユーザーレベル
					this.m_UserProfileUI.m_UserLevelLbl.text = data.UserLevel.ToString ();
					
					//最終ログイン
					this.m_UserProfileUI.m_LastLoginLbl.text = data.LastLoginDisp;

					//誕生日
					if ( !string.IsNullOrEmpty ( data.Birthday ) )
					{
						// When the birthday is empty, the label keeps the text it already had.
						this.m_UserProfileUI.m_UserBirthDayLbl.text = Global.ConvertBirthdayDisp ( data.Birthday );
					}

					//ユーザーネーム
					this.m_UserProfileUI.m_UserNameInput.text = data.UserName;
					
					//ユーザーニックネーム
					this.m_UserProfileUI.m_UserNickNameInput.text = data.UserNickName;
					
					this.m_FriendProfileObj.SetActive ( false );
					this.m_UserProfileObj.SetActive ( true );

				}

				//合計戦闘力
				this.m_TotalPowerLbl.text = data.UserCardDeck.totalPower.ToString ("#,0");
					
				//ユニット生成
				yield return CreateUnit ( data.UserCardDeck.masterCardIDs , data.UserId );

				//リーダーカードスタンド
				var mstCard = MasterBase<MasterCardData>.Get(data.LeaderCardId.ToString());
				// With no master record for the leader card, the stand image and its position are
				// left unchanged.
				if ( mstCard != null )
				{

				 	yield return StartCoroutine ( ResourceLoad.LoadCardStandTextrure ( data.LeaderCardId , ( key , resObj , obj ) => 
				                             	{
				 									//リソースキーを保持
													this.m_ThumanilResourcesKeyList.Add ( key );
													this.m_CardStandTexture.SetSprite ( obj );
						    						}  ) );

					// Position is set after the sprite is loaded; S rarity takes CARD_STAND_S_POS
					// and every other rarity CARD_STAND_POS.
					this.m_CardStandTexture.transform.localPosition = ( mstCard.CardRare == (int)Configuration.eCardRare.S ) ? CARD_STAND_S_POS:CARD_STAND_POS;
				}

				//ボタン判定
				OnUserNameValueCheck();
				OnUserNickNameValueCheck();


			}
		}
		//フェードin
		ScreenManager.FadeIn ( ()=>{
			// Runs even when result is null, so the screen fades in whenever the success callback
			// fires.
			ScreenManager.touchGuardEnable = false;
		});
	}
	
	/// <summary>
	/// 呼び出し失敗
	/// </summary>
	/// <returns></returns>
	private IEnumerator ApiProfilePageFaild ()
	{
		yield return null;
	}

	/// <summary>
	/// インプットの値チェック
	/// </summary>
	public void OnUserNameValueCheck ()
	{
		// Newlines become spaces and are written back to the field, and a trimmed copy is checked.
		// For example, " Ann\n" is shown as " Ann " and "Ann" is compared. The button enables only
		// when the trimmed text differs from Global.UserName and its length lies within the
		// inclusive min–max range.
		bool isEnable = false;
		//文字変更
		string resultText = Global.GetNewLineReplace ( this.m_UserProfileUI.m_UserNameInput.text , " " );
		this.m_UserProfileUI.m_UserNameInput.text = resultText;

		resultText = resultText.Trim ();

				//変更前と同じ文字
		if ( string.Compare ( resultText , Global.UserName ) != 0 && 
		     //文字数が規定の数より多い
		    resultText.Length >= Configuration.USERNAME_INVALID_MIN_NAME_LENGTH && resultText.Length <= Configuration.USERNAME_INVALID_MAX_NAME_LENGTH )
		{
			isEnable = true;
		}
		
		//有効無効切り替え
		this.m_UserProfileUI.m_UserNameChangeBtnImg.SetSprite ( m_CommonUIAtlas.GetSprite ( string.Format( BTN_CHANGE_FORMAT_NAME , ( isEnable ? CHANGE_BTN_BASE_WHITE:CHANGE_BTN_BASE_GRAY ) ) ) );
		// Enabled gives the white sprite with GRAY_COLOR text, and disabled gives the gray sprite
		// with WHITE_COLOR text.
		this.m_UserProfileUI.m_UserNameChangeBtnlbl.color = isEnable ? GRAY_COLOR:WHITE_COLOR; 
		this.m_UserProfileUI.m_UserNameChangeBtn.enabled = isEnable; 
	}
	
	/// <summary>
	/// インプットの値チェック
	/// </summary>
	public void OnUserNickNameValueCheck ()
	{
		// Same rules as OnUserNameValueCheck, checked against Global.UserNickName and the nickname
		// length limits.
		bool isEnable = false;
		//文字変更
		string resultText = Global.GetNewLineReplace ( this.m_UserProfileUI.m_UserNickNameInput.text , " " );
		this.m_UserProfileUI.m_UserNickNameInput.text = resultText;

		resultText = resultText.Trim ();

		//変更前と同じ文字
		if ( string.Compare ( resultText , Global.UserNickName ) != 0 && 
		     //文字数が規定の数より多い
		    resultText.Length >= Configuration.NICKNAME_INVALID_MIN_NAME_LENGTH && resultText.Trim().Length <= Configuration.NICKNAME_INVALID_MAX_NAME_LENGTH )
		{
			isEnable = true;
		}
		
		//有効無効切り替え
		this.m_UserProfileUI.m_UserNickNameChangeBtnImg.SetSprite ( m_CommonUIAtlas.GetSprite ( string.Format( BTN_CHANGE_FORMAT_NAME , ( isEnable ? CHANGE_BTN_BASE_WHITE:CHANGE_BTN_BASE_GRAY ) ) ) );
		this.m_UserProfileUI.m_UserNickNameChangeBtnlbl.color = isEnable ? GRAY_COLOR:WHITE_COLOR; 
		this.m_UserProfileUI.m_UserNickNameChangeBtn.enabled = isEnable; 
	}

	/// <summary>
	/// ユーザーネーム変更ボタン
	/// </summary>
	public void OnUserNameChangeBtn ()
	{
		SoundManager.PlaySE ( 2u );
		// Uses the untrimmed field text, so leading or trailing spaces count toward the length and
		// the comparison, unlike in the value check.
		string name = this.m_UserProfileUI.m_UserNameInput.text;
		//名前が異なっているか
		if ( string.Compare ( name , Global.UserName ) != 0 )
		{
			//文字数チェック
			if ( name.Length >= Configuration.USERNAME_INVALID_MIN_NAME_LENGTH  && name.Length <= Configuration.USERNAME_INVALID_MAX_NAME_LENGTH )
			{
				UserDataUpateRequest ( eChangeRquestType.USERNAME , name );
			}
			else
			{
				ShowNameLengthPopup(Configuration.USERNAME_INVALID_MIN_NAME_LENGTH, Configuration.USERNAME_INVALID_MAX_NAME_LENGTH);
			}
		}
		else
		{
			// An unchanged name also leads to the length popup.
			ShowNameLengthPopup(Configuration.USERNAME_INVALID_MIN_NAME_LENGTH, Configuration.USERNAME_INVALID_MAX_NAME_LENGTH);
		}
	}

	/// <summary>
	/// 文字数チェック通知
	/// </summary>
	/// <param name="minLength"></param>
	/// <param name="maxLength"></param>
	private void ShowNameLengthPopup(int minLength , int maxLength)
	{
		// minLength and maxLength are filled, in that order, into the localized invalid-length
		// message.
		PopupManager.ShowPopupCommonConfirmMessage ( GlobalText.GetText ( GlobalTextID.PROFILE_NAME_CHANGE_POPUP_TITLE , string.Empty ) , 
		                                            string.Format ( GlobalText.GetText ( GlobalTextID.PROFILE_NAME_CHANGE_POPUP_INVALID_LENGTH , string.Empty ) , minLength , maxLength ) , 
		                                            null , true );
	}

	/// <summary>
	/// ユーザーニックネーム変更ボタン
	/// </summary>
	public void OnUserNickNameChangeBtn ()
	{
		SoundManager.PlaySE ( 2u );
		string nickname = this.m_UserProfileUI.m_UserNickNameInput.text;
		//名前が異なっているか
		if ( string.Compare ( nickname , Global.UserNickName ) != 0 )
		{
			//文字数チェック
			if ( nickname.Length >= Configuration.NICKNAME_INVALID_MIN_NAME_LENGTH  && nickname.Length <= Configuration.NICKNAME_INVALID_MAX_NAME_LENGTH )
			{
				UserDataUpateRequest ( eChangeRquestType.USERNICKNAME , nickname );
			}
			else
			{
				ShowNameLengthPopup(Configuration.NICKNAME_INVALID_MIN_NAME_LENGTH, Configuration.NICKNAME_INVALID_MAX_NAME_LENGTH);
			}
		}
		else
		{
			ShowNameLengthPopup(Configuration.NICKNAME_INVALID_MIN_NAME_LENGTH, Configuration.NICKNAME_INVALID_MAX_NAME_LENGTH);
		}
	}

	/// <summary>
	/// ユーザーデータ更新通信
	/// </summary>
	/// <param name="type">The type.</param>
	/// <param name="nameText">The name text.</param>
	private void UserDataUpateRequest ( eChangeRquestType type , string nameText )
	{
		//ハッシュテーブルを作成
		var ht = new Hashtable ();
		ht[ "userID" ] = Global.UserId;
		ht[ "name" ] = nameText;
		// mode is the eChangeRquestType value: 1 for the user name and 2 for the nickname.
		ht[ "mode" ] = ( int ) type;

		//呼出し
		Api.Request ( "user/nameChange" , 
		             ht , 
		             ( result ) =>
		             {
			// The request type is passed along so the success handler knows which field to update.
			StartCoroutine(ApiUserDataUpdateSuccess(result,type));
		} , 
		             () =>
		             {
			return ApiUserDataUpdateFaild();
		} ,
			true );
	}

	/// <summary>
	/// 呼び出し成功
	/// </summary>
	/// <param name="result"></param>
	/// <returns></returns>
	private IEnumerator ApiUserDataUpdateSuccess ( object result , eChangeRquestType type)
	{
		//data取得できているか
		if ( result != null )
		{
			// Nothing is applied and no popup appears unless the response contains simpleUserData.
			var db  = new DataBase ( result );
			//データが存在する
			if ( db != null && db.Contains("simpleUserData") )
			{
				var userData = new DataBase ( db.getValue<object>("simpleUserData") );

				if ( userData != null )
				{
					string popupMessage = GlobalText.GetText ( GlobalTextID.PROFILE_NAME_CHANGE_POPUP_SUCCESS , string.Empty );

					//変更したデータに応じての反映
					switch ( type )
					{
						//名前だったら
						case eChangeRquestType.USERNAME :
						{
							// The name the server returns, not the typed text, becomes the global
							// and saved value.
							Global.UserName = userData.getValue<string>("user_name");
							Global.GetPlayerConfigData().userName = userData.getValue<string>("user_name");
							bool isDataSave1 = false;
							Global.PlayerConfigDataSave (( isDone)=>{ isDataSave1 = true;} );
							// Waits for the config save callback before touching the UI.
							yield return new WaitUntil(() => ( isDataSave1 == true));
							this.m_UserProfileUI.m_UserNameInput.text = userData.getValue < string > ( "user_name" );
							// Re-running the check now compares the field with the updated
							// Global.UserName, so the change button turns off.
							OnUserNameValueCheck();
							break;
							}
						case eChangeRquestType.USERNICKNAME :
						{
							Global.UserNickName = userData.getValue<string>("user_nickname");
							Global.GetPlayerConfigData().nickName = userData.getValue<string>("user_nickname");
							bool isDataSave2 = false;
							Global.PlayerConfigDataSave (( isDone)=>{ isDataSave2 = true;} );
							yield return new WaitUntil(() => ( isDataSave2 == true));
							this.m_UserProfileUI.m_UserNickNameInput.text =userData.getValue<string>("user_nickname");
							// As with the name case, the button turns off because the nickname now
							// matches Global.UserNickName.
							OnUserNickNameValueCheck();
							break;
							}
							// Neither caller passes another type; if one did, nothing would be
							// updated but the success popup would still appear.
							default :
							{
							break;
							}
					}
					//ポップアップ

					PopupManager.ShowPopupCommonConfirmMessage ( GlobalText.GetText ( GlobalTextID.PROFILE_NAME_CHANGE_POPUP_TITLE , string.Empty ) , 
					                                            popupMessage , 
					                                            null , true );
				}
			}
		}
	}
	
	/// <summary>
	/// 呼び出し失敗
	/// </summary>
	/// <returns></returns>
	private IEnumerator ApiUserDataUpdateFaild ()
	{
		yield return null;
	}

	/// <summary>
	/// デッキ作成
	/// </summary>
	/// <param name="cardIdList"></param>
	private IEnumerator CreateUnit ( List<uint> cardIdList  , uint cardUserId)
	{
		//サムネイルサイズを確保
		m_ThumnailSprites = new Sprite[cardIdList.Count];

		//サムネイル取得
		yield return GetCharaThumnail ( cardIdList );
		
		//カードリストのセットアップ
		for(int i = 0 ; i < cardIdList.Count; ++ i )
		{
			//生成
			var cardThum = Instantiate ( m_CardThumnail );
			// worldPositionStays is false, so each thumbnail keeps its prefab-local layout under
			// the list root.
			cardThum.transform.SetParent ( m_UnitsCardListRoot , false );

			//情報反映
			cardThum.Init ( m_ThumnailSprites[i] , false , Global.GetCardType(cardIdList[i]) ,cardIdList[i] , cardUserId , 0 , (uint mstCardId , uint cardUid )=>
			               {
									// A long press opens card details, with ProfilePageMenu given
									// as the menu to return to.
									Global.OnLongThumnailClick ( mstCardId , cardUid , eMenu.ProfilePageMenu , null , null );
			               }  , 1 , 0 );
			
			
		}
	}
	
	/// <summary>
	/// フォローまたはフォロー解除ボタン
	/// </summary>
	public void OnFollowAndRelease ()
	{
		SoundManager.PlaySE ( 2u );
		// m_TargetUserId and m_TargetUserName are only set on a friend page, after the profile
		// request succeeds.
		switch ( m_FollowBtnType )
		{
			case eFollowBtnType.Follow :
			{
				Global.FriendFollow ( m_TargetUserId , m_TargetUserName , ( int )Configuration.eFollowType.Follow , ( data) => { FollowCallback (data ); });
				break;
			}
			case eFollowBtnType.FollowRelease :
			{
				Global.FriendFollow ( m_TargetUserId , m_TargetUserName , ( int )Configuration.eFollowType.FollowRelase , ( data )=> { FollowCallback (data ); } );
				break;
			}
			default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// フォロワー解除ボタン
	/// </summary>
	public void OnFollowerRelease ()
	{
		// Asks for confirmation first; only the popup's red yes button sends the follower-release
		// request.
		SoundManager.PlaySE ( 2u );

		PopupManager.ShowPopupCommonCustomeMessage ( GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOWER_RELEASE , string.Empty ) , 
		                                            string.Format ( GlobalTextID.NEW_LINE_FORMAT + GlobalText.GetText ( GlobalTextID.FRIEND_FOLLOWER_RELEASE_CONFIRM_CONTENT , string.Empty ) , this.m_TargetUserName  ) , 
		                                            null , ( int )PopupCommonConfirmMessage.eButtonType.BOTH , null , () => 
		                                            {
			//フォロー解除
			Global.FriendFollow ( m_TargetUserId , m_TargetUserName , ( int )Configuration.eFollowType.FollowerRelease , ( data )=> { FollowCallback (data ); } );
		}  ,( int ) PopupCommonConfirmMessage.eYesBtnType.RED  );
	}

	/// <summary>
	/// フレンドタイプ切り替え
	/// </summary>
	/// <param name="friendType"></param>
	private void FriendTypeUpdate ( int friendType )
	{
		// The icon is shown first and hidden again only for the no-relation case; every other type
		// takes its sprite name from SenkokuUtil.
		this.m_FriendProfileUI.m_FriendTypeImg.gameObject.SetActive ( true );

		//フレンドタイプ取得
		if ( friendType == ( int ) Configuration.eFriendType.NotFollowAndFollower )
		{
			this.m_FriendProfileUI.m_FriendTypeImg.gameObject.SetActive ( false );
			return;
		}

		//フォロータイプ取得
		string fileName = SenkokuUtil.GetFollowTypeImgName ( friendType );
		this.m_FriendProfileUI.m_FriendTypeImg.SetSprite ( m_CommonUIAtlas , fileName );
	}

	/// <summary>
	/// フォロー反映
	/// </summary>
	/// <param name="data"></param>
	private void FollowCallback ( Data_FriendFollow data )
	{
		// A null response leaves the buttons and the icon unchanged.
		if ( data != null )
		{
			FollowBtnChange ( data.FriendType );
			FriendTypeUpdate ( data.FriendType );
		}
	}

	#endregion

	#region COMMON_METHODS

	#region SPRITE_LOAD(サムネイル取得)
	
	/// <summary>
	/// ユニット生成時のスプライト取得
	/// </summary>
	/// <param name="cardIdList"></param>
	/// <returns></returns>
	private IEnumerator GetCharaThumnail ( List<uint> cardIdList )
	{
		// Each load is awaited in turn, so icons load one at a time in deck order.
		int cardIdLength = cardIdList.Count;
		
		for ( int i = 0 ; i < cardIdLength ; ++ i )
		{
			yield return StartCoroutine ( ResourceLoad.LoadCharaIcon ( cardIdList[i] , ( key , resObj , obj ) => 
			                             {
				// Writes into the slot CreateUnit allocated for this card, so sprite i matches
				// cardIdList[i] when the thumbnails are built.
				this.m_ThumnailSprites[i] = obj;
				//リソースキーを保持
				this.m_ThumanilResourcesKeyList.Add ( key );
			} ) );
		}
	}
	
	#endregion

	/// <summary>
	/// 呼び出し失敗
	/// </summary>
	/// <returns></returns>
	private IEnumerator ApiUserFollowRelaseFaild ()
	{
		yield return null;
	}

	#endregion 

	#region COMMON_UI
	private void CommonUIInitialize ()
	{
		// The footer hidden here is shown again in OnExit.
		CommonUI.Show ( CommonUI.eMenuType.SkinShip );
		CommonUI.HideFooter ();
		//ホームボタン表示
		CommonUI.ShowHome ();
		CommonUI.SetButtonLayout ( CommonUI.eButtonLayout.LayoutA );
			
	}

	protected override void OnBack ()
	{
		base.OnBack ();
		ScreenManager.touchGuardEnable = true;

		// A friend page returns to the friend list, and the player's own page returns to the main
		// menu.
		if ( this.m_ProfilePageType == eProfilePageType.Friend )
		{
			ScreenManager.FadeOut ( ()=>{    
				UnitySceneManager.LoadMenu ( eMenu.FriendListMenu ) ; 
			});	
		}
		else
		{
			ScreenManager.FadeOut ( ()=>{    
				UnitySceneManager.LoadMenu ( eMenu.MainMenu ) ; 
			});	
		}
	}

	public void onStoneShop () 
	{
	}

	public void OnHome () 
	{
		SoundManager.PlaySE ( 2u );
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut ( ()=>{    
			UnitySceneManager.LoadMenu ( eMenu.MainMenu ) ; 
		});	
	}

	public override void OnExit ()
	{
		base.OnExit ();

		// Restores the footer hidden by CommonUIInitialize.
		CommonUI.ShowFooter ();
	}

	/// <summary>
	/// デストロイ
	/// </summary>
	private void OnDestroy ()
	{
		// Unloads every thumbnail and card stand resource this page loaded.
		ThumnailListResourceRelease ();
	}

	#endregion

	#region RESOURCE_RELEASE

	/// <summary>
	/// リソースリリース
	/// </summary>
	private void ThumnailListResourceRelease ()
	{
		// The list is null when no profile response has arrived, and then there is nothing to
		// unload.
		if ( m_ThumanilResourcesKeyList != null )
		{
			for ( int i = 0 ; i < m_ThumanilResourcesKeyList.Count ; ++ i )
			{
				ResourceLoad.Unload ( m_ThumanilResourcesKeyList[i] );
			}
		}
	}

	#endregion
}
