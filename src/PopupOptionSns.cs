/*
 * An SNS sharing popup. Open sends "sns/top" and only opens the popup from inside the success
 * callback, after it has built either the no-reward panel or the reward panel with its stamp
 * state. The LINE ID goes through SendMessageSns, and any other ID shares through Facebook
 * FeedShare. A share that succeeds while the reward state is Yet calls "sns/receiveReward". After
 * that, the popup closes, the main menu callback runs, and the received popup is queued. In every
 * other case the popup simply closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポップアップ_設定_SNS連携
/// </summary>
public class PopupOptionSns : PopupBase
{
	/// <summary>
	/// ボタンID
	/// </summary>
	private enum eButton
	{
		/// <summary>
		/// These values are the button indices received in OnClickButton and looked up in
		/// m_dicActions.
		/// </summary>
		Close = 0,	// 閉じる
		Twitter,	// Twitterでつぶやく
		Line,		// LINEでつぶやく
		OK,
	}

	/// <summary>
	/// SNS ID
	/// </summary>
	private enum eSns
	{
		/// <summary>
		/// These values also index TextKeysUrl, so Twitter maps to the first URL key and Line to
		/// the second.
		/// </summary>
		Twitter = 0,
		Line,
	}

	// ボタンのテキストキー
	private static readonly string[] TextKeysButton =
	{
		"option_sns_twitter",
		"option_sns_line"
	};
	// URLのテキストキー
	private static readonly string[] TextKeysUrl =
	{
		"option_sns_url_android_twitter",
		"option_sns_url_android_line"
	};

	//=========================================================================
	// 定数
	//=========================================================================
	private const string TEXT_KEY_POPUPTITLE	= "option_sns_popuptitle";	// タイトル
	/// <summary>
	/// The localized key for the text placed in the no-reward panel.
	/// </summary>
	private const string TEXT_KEY_NOREWARD = "option_sns_noreward";	// 報酬を受け取れない場合の文言

	//=========================================================================
	// 変数(SerializeField)
	//=========================================================================
	/// <summary>
	/// 訊息
	/// </summary>
	[Header("--訊息")]
	[SerializeField] private OptionSnsContents m_Contents;

	/// <summary>
	/// 訊息（無獎勵）
	/// </summary>
	[Header("--訊息（無獎勵）")]
	[SerializeField] private GameObject m_ContentsNoReward;

	/// <summary>
	/// 外部文件
	/// </summary>
	[Header("--外部文件")]
	[SerializeField] private Text[] m_Texts;

	//=========================================================================
	// 変数
	//=========================================================================
	// ボタンクリック時の挙動
	private Dictionary<eButton, Action> m_dicActions = new Dictionary<eButton, Action>();
	/// <summary>
	/// This stays null until sns/top succeeds. SendMessage and PresentFunc both read it.
	/// </summary>
	private Data_SnsCoop m_DataSns;							// data_snsCoop
	private Action m_MainMenuAPI;							// メインメニューのAPIを叩く

	//=========================================================================
	// 関数(Public)
	//=========================================================================
	/// <summary>
	/// 開く
	/// </summary>
	public void Open( Action mainMenuAPI )
	{
		this.m_MainMenuAPI = mainMenuAPI;

		// ボタンのテキスト
		int length = TextKeysButton.Length;
		// Only two button labels are set, so m_Texts needs at least two entries.
		for( int i = 0; i < length; ++i ) {
			m_Texts[i].text = GlobalText.GetText( TextKeysButton[i] );
		}

		System.Collections.Hashtable param = new System.Collections.Hashtable();
		// The reward status is requested for the current user.
		param[ "usrId" ] = Global.UserId;

		//SNS報酬をもらえるか取得するAPI
		Api.Request( "sns/top", param, ( result ) => {
			// The content coroutine starts before Open. Because Open is called only here, a failed
			// request leaves the popup unopened, since Failed does nothing.
			StartCoroutine( TopAPISucsess( result ) );
			Open( GlobalText.GetText( TEXT_KEY_POPUPTITLE ), Close ); // タイトルの見出し文言はここで代入しないと表示されない
		}, Failed );
	}
	
	/// <summary>
	/// sns/topAPIの結果受け取り
	/// </summary>
	/// <returns>コルーチンの返却値</returns>
	/// <param name="result">APIの結果</param>
	private IEnumerator TopAPISucsess( object result ) {
		// The response is parsed here. The reward state, twitter_text and line_text are all read
		// from this object later.
		m_DataSns = new Data_SnsCoop( result );	// 取得したデータを格納
		// ボタンクリック時の挙動
		m_dicActions[eButton.Close]			= Close;		// 閉じる
		m_dicActions[eButton.Twitter]		= OnClickTwitter;
		m_dicActions[eButton.Line]			= OnClickLine;
		//SNS報酬ポップアップを開いたらまず該当する内容を表示する
		if( m_DataSns.recieve_type == Data_SnsCoop.eRecieveType.None ) {//SNS報酬を受け取れない場合
			//内容を生成してポップアップに追加
			GameObject sns = Instantiate<GameObject>( m_ContentsNoReward );
			// The new panel is parented under the popup's root object.
			Util.Attach( GetRootObj(), sns.transform );
			//無獎勵の文言を適用
			sns.GetComponentInChildren<Text>().text = GlobalText.GetText( TEXT_KEY_NOREWARD );
		} else {		//SNS報酬を受け取れる場合
			//共有内容を生成してポップアップに追加
			OptionSnsContents sns_contents = Instantiate<OptionSnsContents>( this.m_Contents );
			Util.Attach( GetRootObj(), sns_contents.transform );
			//シェアが終わっている場合は「獲得済」のスタンプ
			sns_contents.Init( m_DataSns.recieve_type == Data_SnsCoop.eRecieveType.Recieved );
		}
		// All the work above runs synchronously. The single yield only ends the coroutine.
		yield return null;
	}

	/// <summary>
	/// APIが通信失敗した時（送信が失敗）
	/// </summary>
	/// <returns>コルーチン処理</returns>
	private IEnumerator Failed()
	{
		// The failure handler ends at once, so a failed request leaves everything as it was.
		yield return null;
	}

	/// <summary>
	/// ボタンが押された時
	/// </summary>
	/// <param name="num">Number.</param>
	protected override void OnClickButton( int num )
	{
		// Every button, including Close, plays sound 2 before its action runs.
		SoundManager.PlaySE( 2u );

		m_dicActions[ (eButton)num ].Invoke();
	}

	//---------------------------------------------------------------------
	// 関数(Private)
	//---------------------------------------------------------------------
	/// <summary>
	/// Twitterボタンを押した時の挙動
	/// </summary>
	private void OnClickTwitter()
	{
		SendMessage( eSns.Twitter );
	}

	/// <summary>
	/// LINEボタンを押した時の挙動
	/// </summary>
	private void OnClickLine()
	{
		SendMessage( eSns.Line );
	}

	/// <summary>
	/// メッセージ送信
	/// </summary>
	private void SendMessage( eSns eId )
	{
		// Twitter takes twitter_text and any other ID takes line_text. The user ID then fills {0}.
		// For example, "code {0}" with user 123 becomes "code 123".
		string text = eSns.Twitter == eId ? m_DataSns.twitter_text : m_DataSns.line_text;
		text = string.Format( text, Global.UserId );
		// The enum value is used as an index into TextKeysUrl. Line gives 1, which is
		// "option_sns_url_android_line".
		int index = ( int )( eId );
		bool is_already_send = false;

		// Only Line enters this branch, so inside it the switch always reaches the Line case.
		if ( eSns.Line == eId ) {
			switch( eId ) {
			case eSns.Twitter:
				is_already_send = SendMessageSns.SendTwitter( text );
				break;
			case eSns.Line:
				is_already_send = SendMessageSns.SendLine( text );
				break;
			default:
				return;
			}
			// 送信完了していない＝共有メジャー（SNSを持っていない）
			if( !is_already_send ) {
				// If nothing was sent, the store page is opened from the localized URL for this
				// SNS.
				OpenStore.Open( GlobalText.GetText( TextKeysUrl[index] ) );
			}

			// This is reached whether or not the send succeeded. PresentFunc then either requests
			// the reward or closes.
			PresentFunc( is_already_send );
		} else {
			// Every ID other than Line shares through Facebook. The formatted text is used for two
			// of the text fields, and the outcome is delivered to FacebookShareCallback.
			FB.FeedShare( string.Empty
						, new Uri( "https://game.example" )
						, "戰刻夜想曲"
						, text
						, text
						, null
						, string.Empty
						, FacebookShareCallback );
		}
	}

	/// <summary>
	/// Facebook共有するためのコールバック
	/// </summary>
	/// <param name="result">共有結果</param>
	private void FacebookShareCallback( IResult result )
	{
		// A null result, an error or a cancellation all count as not shared.
		if( result == null || result.Error != null || result.Cancelled ) {
			PresentFunc( false );
		} else {
			// The share counts as successful only when the raw result contains "posted":true. An
			// empty raw result counts as not shared.
			PresentFunc( !string.IsNullOrEmpty( result.RawResult ) && result.RawResult.Contains( "\"posted\":true" ) );
		}
	}

	/// <summary>
	/// 二回連続耐性するのでまとめる
	/// </summary>
	/// <param name="bSend">送信成功フラグ</param>
	private void PresentFunc( bool bSend )
	{
		// The reward is requested only when the share succeeded and the state is Yet. Otherwise
		// (Recieved, None, or a failed share) the popup just closes.
		if( bSend && m_DataSns.recieve_type == Data_SnsCoop.eRecieveType.Yet ) {//シェア予定報酬の状態であれば
			System.Collections.Hashtable param = new System.Collections.Hashtable();
			param[ "usrId" ] = Global.UserId;

			//sns報酬を受け取るAPI
			Api.Request( "sns/receiveReward", param, ( result ) => {
				// On success the reward coroutine runs. On failure the empty Failed handler leaves
				// the popup open.
				StartCoroutine( recieveRewardAPISucsess( result ) );
			}, Failed );
		} else {
			Close();
		}
	}

	/// <summary>
	/// 共有成功:presentReceiveAPIの受け取り
	/// </summary>
	/// <returns>コルーチンの返却値</returns>
	/// <param name="result">APIの結果</param>
	private IEnumerator recieveRewardAPISucsess( object result ) {//APIのsucsessに応じて該当するコルーチンを返す
		// The close starts first. The main menu callback then runs, and the received popup is
		// shown once onEndCloseEvent fires.
		Close();
		m_MainMenuAPI();
		// SNS報酬の受取済みポップアップを表示
		onEndCloseEvent += _ => {
			PopupManager.ShowPopupOptionSnsRecieved();
		};
		yield return null;
	}
}
