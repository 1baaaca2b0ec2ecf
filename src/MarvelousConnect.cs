/*
 * Runs a browser sign-in round trip and hands its tokens to the server to link or take over a
 * player account. PageOpen stores the mode, callback and a fresh nonce, builds an OpenID-style
 * authorization URL and opens it. It also creates the MyUrlReceiver object from Resources, which
 * forwards incoming URLs to RecieveDataConnect. That method accepts only the first URL after
 * PageOpen that matches the app's redirect scheme and host, then calls migration/userLink or
 * migration/dataLink depending on the stored mode. Each response handler writes the server's
 * values into the player config and passes them to the saved callback, whose continuation shows
 * the result. All state is static, so each PageOpen replaces the previous nonce and callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MarvelousConnect : MonoBehaviour{


	private static readonly string MARVELOUSE_CONNECT_RELEASE_URL = "http://localhost/";
	private static readonly string MARVELOUSE_CONNECT_STG_URL = "http://localhost/";
	private static readonly string MARVELOUSE_CONNECT_DEV_URL = "http://localhost/";
	/// <summary>
	/// {0} is filled with Configuration.GetSchemeName(). The same string is built in PageOpen,
	/// where it is sent as redirect_uri, and in RecieveDataConnect, where it is the reference for
	/// the scheme and host check. "connect" becomes the Uri host, so both places must keep using
	/// this one format.
	/// </summary>
	private static readonly string REDIRECT_URL_FORMAT = "{0}://connect";
	private static readonly string APP_CLIENT_ID = string.Empty;
	/// <summary>
	/// Already percent-encoded ("%20" is a space), so PageOpen adds it as is, while redirect_uri is
	/// escaped there explicitly.
	/// </summary>
	private static readonly string RESPONSE_TYPE = "id_token%20token";
	private static readonly string SCOPE = "openid";
	
	private static readonly string URL_RECEIVE_OBJ_PATH = "Util/MyUrlReceiver";
	private static readonly string URL_RECEIVE_OBJ_NAME = "MyUrlReceiver";
	/// <summary>
	/// Character count passed to Global.GenerateStrings whenever a nonce is made, both in PageOpen
	/// and in the two public API methods.
	/// </summary>
	private static readonly int NONCE_LENGTH = 10;

	/// <summary>
	/// Chooses the request RecieveDataConnect sends: REGIST goes to migration/userLink and CONNECT
	/// goes to migration/dataLink.
	/// </summary>
	public enum eAuthorizeState{
		REGIST,//登録
		CONNECT,//引き継ぎ
	}
	
	// 現在の接続タイプ
	private static eAuthorizeState s_AuthorizeState = eAuthorizeState.REGIST;

	/// <summary>
	/// Created on the first PageOpen and kept for later calls, so only one receiver object exists
	/// per run.
	/// </summary>
	private static GameObject m_URLReceiveObj = null;


	/// <summary>
	/// Replaced on every PageOpen and forwarded to the server with the returned tokens; while it is
	/// empty, RecieveDataConnect ignores all input.
	/// </summary>
	private static string s_Nonce = string.Empty;

	
	// 保存実行終了時のcallback
	private static Action<PlayerConfigData, Action> s_SaveEndCallback;



	private static bool s_isSafariOpen;
	/// <summary>
	/// Starts true, so no URL is accepted before the first PageOpen. PageOpen clears it and the
	/// first matching redirect sets it again, so later redirects are dropped until the next
	/// PageOpen.
	/// </summary>
	private static bool s_isRecived = true;

	/// <summary>
	/// Must run before any redirect can be accepted. When isSfSafariOpen is true the URL is still
	/// built but not opened here.
	/// </summary>
	public static void PageOpen (eAuthorizeState state, Action<PlayerConfigData,Action> _endCallback = null, bool isSfSafariOpen = false ) {

		//受取りフラグを折る
		s_isRecived = false;


		//SFSafariでViewControllerのサファリを開くか
		s_isSafariOpen = isSfSafariOpen;


		// 保存実行終了時のcallbackセット
		s_SaveEndCallback = null;
		// A null callback is allowed; the response handlers then skip the callback and the popups
		// that only its continuation shows.
		s_SaveEndCallback = _endCallback;

		//Receiver生成
		if(m_URLReceiveObj == null){
			m_URLReceiveObj = Instantiate(Resources.Load( URL_RECEIVE_OBJ_PATH )) as GameObject;
			// Instantiate names the copy with a "(Clone)" suffix, so the name is reset to the
			// fixed receiver name.
			m_URLReceiveObj.name = URL_RECEIVE_OBJ_NAME;
		}


		// nonce生成
		s_Nonce =  Global.GenerateStrings(NONCE_LENGTH);

		s_AuthorizeState = state;



		// クエリ用のHashtable
		Hashtable queryHash = new Hashtable ();
		queryHash ["client_id"] = APP_CLIENT_ID;

		queryHash ["nonce"] = s_Nonce;
		queryHash ["redirect_uri"] = Uri.EscapeDataString (string.Format(REDIRECT_URL_FORMAT,Configuration.GetSchemeName()));
		queryHash ["response_type"] = RESPONSE_TYPE;
		queryHash ["scope"] = SCOPE;

		if (s_AuthorizeState == eAuthorizeState.REGIST) {

			PlayerConfigData data =  Global.GetPlayerConfigData ();
			// Only in REGIST mode, and only when both saved tokens are non-empty, so the page
			// receives either both tokens or neither.
			if (!string.IsNullOrEmpty (data.ixnetecAccessToken) && !string.IsNullOrEmpty (data.ixnetecIdToken)) {
				queryHash ["access_token"] = data.ixnetecAccessToken;
				queryHash ["id_token"] = data.ixnetecIdToken;
			}

		}

		string url = string.Empty;


		//配信用はリリース時に
		if (Global.server_cd == Elnotec.ServerCd.Release) {

			// Release uses the release base, Staging and InReview use the STG base, and every
			// other server code falls through to the DEV base.
			url = MARVELOUSE_CONNECT_RELEASE_URL;

		//開発用はプレリリース時に
		} else if (Global.server_cd == Elnotec.ServerCd.Staging || Global.server_cd == Elnotec.ServerCd.InReview) {

			url = MARVELOUSE_CONNECT_STG_URL;
		} else {

			url = MARVELOUSE_CONNECT_DEV_URL;
		}

		//URLを動的に作っておく
		string loadUrl = Server.DirectParameterAdd (url, queryHash);

		if (!s_isSafariOpen) {
			
			// Only this branch opens the page, using the platform browser.
			Application.OpenURL(loadUrl);
		}
	}
	



	/// <summary>
	/// ブラウザー→アプリケーション
	/// </summary>
	/// <param name="data">payload</param>
	public static void RecieveDataConnect(string data) {

		//２を受け取ったら、もう受けない
		if (s_isRecived || string.IsNullOrEmpty (s_Nonce)) {
			// Drops calls made before any PageOpen (the flag starts true), calls after a URL was
			// already accepted, and calls while no nonce exists.
			return;
		}

		//URIとして解析
		Uri uri = new Uri (data);

		//リダイレクト先以外は受けない
		Uri redirectUri = new Uri (string.Format (REDIRECT_URL_FORMAT, Configuration.GetSchemeName ()));
		if (!string.Equals (uri.Scheme, redirectUri.Scheme, StringComparison.OrdinalIgnoreCase) ||
			!string.Equals (uri.Host, redirectUri.Host, StringComparison.OrdinalIgnoreCase)) {
			return;
		}

		//受取りフラグを立てる
		s_isRecived = true;

		// The flag is already set here, so a matching URL ends the flow even when it carries no
		// usable tokens.
		string query = uri.Query;	
		if (!string.IsNullOrEmpty (uri.Query)) {


			Dictionary<string,string> paramDic = Global.ParseQueryString(query);


			// If either token key is missing, nothing further happens; the failure popup below
			// appears only when the query is empty.
			if (paramDic.ContainsKey("access_token") && paramDic.ContainsKey("id_token")) {

				// Both tokens come from the redirect query and are sent with the nonce this page
				// was opened with. REGIST adds the stored password for userLink; CONNECT adds
				// login hash, app version and device fields for dataLink. Both private overloads
				// rely on the callback PageOpen stored.
				string accessToken = paramDic ["access_token"];
				string IDToken = paramDic ["id_token"];


				//新規作成時
				if (s_AuthorizeState == eAuthorizeState.REGIST) {

					// 移行のAPIをたたく
					ApiUserRegist (new Hashtable() {
						{"userID", Global.UserId},
						{"accessToken", accessToken},
						{"IDToken", IDToken},
						{"password", Global.GetPlayerConfigData().ixnetecPassword},
						{"nonce", s_Nonce},
					});



				//引継ぎ時
				} else if (s_AuthorizeState == eAuthorizeState.CONNECT) {

					// 移行のAPIをたたく
					ApiHandOverData (new Hashtable() {
						{"userID", Global.UserId},
						{"accessToken", accessToken},
						{"IDToken", IDToken},
						
						{"nonce", s_Nonce},
						{"loginHash", Global.LoginHash},
						{"appVersion", Configuration.GetAppVersion()},
						{"deviceCode", Util.GetOSType()},
						{"deviceName", SysInfo.deviceModel},
						{"deviceVersion", SysInfo.operatingSystem},
						
					});
				}
			}

		} else {

			//IDを引き継いだけど、URIが取れなかった場合
			if (s_AuthorizeState == eAuthorizeState.REGIST) {
				// The REGIST branch resolves texts through GlobalText.GetText, while the other
				// branch passes the text ids to a different overload.
				PopupManager.ShowPopupCommonConfirmMessage (GlobalText.GetText (GlobalTextID.DATA_TAKEOVER_REGIST_FAILD_TITLE), GlobalText.GetText (GlobalTextID.DATA_TAKEOVER_REGIST_FAILD_CONTENT), null, true);

			} else {
				PopupManager.ShowPopupCommonConfirmMessage (GlobalTextID.DATA_TAKEOVER_CONNECT_FAILD_TITLE, GlobalTextID.DATA_TAKEOVER_CONNECT_FAILD_CONTENT, null, true);

			}

		}



		
	}

	/// <summary>
	/// トップの自動アカウント作成
	/// </summary>
	/// <param name="_endCallback">保存実行終了時のcallback</param>
	public static void ApiUserRegist(Action<PlayerConfigData, Action> _endCallback ){
		// 保存実行終了時のcallbackセット
		s_SaveEndCallback = null;
		// Sends the request without a browser round trip. Both tokens are fresh 4-character
		// strings from Global.GenerateStrings and the nonce is a new one; s_Nonce and the receive
		// flag are left untouched.
		s_SaveEndCallback = _endCallback;
		
		// 移行のAPIをたたく
		Hashtable param = new Hashtable() {
			{"userID", Global.UserId},
			{"accessToken", Global.GenerateStrings(4)},
			{"IDToken", Global.GenerateStrings (4)},
			{"password", Global.GetPlayerConfigData().ixnetecPassword},
			{"nonce", Global.GenerateStrings(NONCE_LENGTH)},
		};
		
		// A null result ends here without calling the callback, so no popup is shown.
		Api.Request ("migration/userLink", param, (result) => {
			if(result != null){
				DataBase returnData = new DataBase(result);
				if(returnData != null){

					// Overwrites the password and tokens on the object from
					// Global.GetPlayerConfigData. The callback receives it together with a
					// continuation; the popup appears only if the callback invokes that
					// continuation.
					PlayerConfigData data = Global.GetPlayerConfigData();
					data.ixnetecPassword = returnData.getValue<string>("password");
					data.ixnetecAccessToken = returnData.getValue<string>("accessToken");
					data.ixnetecIdToken = returnData.getValue<string>("IDToken");
					
					if(s_SaveEndCallback != null){

						s_SaveEndCallback(data,()=>{

							PopupManager.ShowPopupTakeOverUserlink (()=>{
								Debug.LogWarning("Close");
							});
						});
					}
				}
			}
		});
	}

	/// <summary>
	/// Sends the parameters RecieveDataConnect built and uses the callback PageOpen stored.
	/// </summary>
	private static void ApiUserRegist(Hashtable hash){

		Api.Request ("migration/userLink", hash, (result) => {
			if(result != null){
				DataBase returnData = new DataBase(result);
				if(returnData != null){
					
					PlayerConfigData data = Global.GetPlayerConfigData();
					data.ixnetecPassword = returnData.getValue<string>("password");
					data.ixnetecAccessToken = returnData.getValue<string>("accessToken");
					data.ixnetecIdToken = returnData.getValue<string>("IDToken");
					
					if(s_SaveEndCallback != null){
						
						s_SaveEndCallback(data, ()=>{
							
							// Success message, shown only after the callback runs its
							// continuation.
							PopupManager.ShowPopupCommonConfirmMessage (GlobalText.GetText (GlobalTextID.DATA_TAKEOVER_REGIST_SUCCESS_TITLE), GlobalText.GetText (GlobalTextID.DATA_TAKEOVER_REGIST_SUCCESS_CONTENT), null, true);
						});
					}
				}
			}
		});
	}
	

	/// <summary>
	/// 引き継ぎ
	/// </summary>
	/// <param name="_endCallback">保存実行終了時のcallback</param>
	public static void ApiHandOverData(Action<PlayerConfigData, Action> _endCallback, string playerID, string migrationToken){
		// 保存実行終了時のcallbackセット
		s_SaveEndCallback = null;
		// The migration token is sent in the accessToken field and the player id in the IDToken
		// field, with a fresh nonce.
		s_SaveEndCallback = _endCallback;
		
		// 移行のAPIをたたく
		Hashtable param = new Hashtable() {
			{"userID", Global.UserId},
			{"accessToken", migrationToken},
			{"IDToken", playerID},
			{"nonce", Global.GenerateStrings(NONCE_LENGTH)},
			{"loginHash", Global.LoginHash},
			{"appVersion", Configuration.GetAppVersion()},
			{"deviceCode", Util.GetOSType()},
			{"deviceName", SysInfo.deviceModel},
			{"deviceVersion", SysInfo.operatingSystem},
		};
		
		Api.Request ("migration/dataLink", param, (result) => {
			if(result != null){
				DataBase returnData = new DataBase(result);
				if(returnData != null){

					//引き継ぐデータを格納
					PlayerConfigData data = Global.GetPlayerConfigData();
					// Replaces the identity fields of the current config with those of the
					// taken-over account.
					data.userId = returnData.getValue<uint>("userID");
					data.playerId = returnData.getValue<string>("playerID");
					data.userName = returnData.getValue<string>("userName");
					data.nickName = returnData.getValue<string>("userNickname");
					data.loginHash = returnData.getValue<string>("loginHash");
					data.ixnetecPassword = returnData.getValue<string>("password");
					data.downloadVersion = returnData.getValue<int>("downloadVersion");
					
					data.ixnetecAccessToken = returnData.getValue<string>("accessToken");
					data.ixnetecIdToken = returnData.getValue<string>("IDToken");


					//Fireabase ユーザー情報を変更
					Firebase.Analytics.FirebaseAnalytics.SetUserId(data.userId.ToString());
					Firebase.Analytics.FirebaseAnalytics.SetUserProperty ("player_id", Global.GetPlayerConfigData ().playerId); 
					Firebase.Analytics.FirebaseAnalytics.LogEvent ("migration", "user_id", data.userId.ToString());

					// long.Parse throws when playerID is not a numeric string, and the prefs wipe
					// and callback after it would then not run. The fourth argument is true for
					// every server other than Release.
					hk.com.fennera.FenneraSDKUnity.StartSession ("SNB", "1", long.Parse(data.playerId), Global.server_cd != Elnotec.ServerCd.Release, true);

					//ローカルデータ（ローカルキャラ強化）を破棄する
					PlayerPrefsManager.DeleteAll();
					
					// Local prefs are already deleted at this point, before the callback saves the
					// new config.
					if(s_SaveEndCallback != null){
						
						s_SaveEndCallback(data, ()=>{


							Global.ItemDataReset();

							PopupManager.ShowPopupCommonConfirmMessage (GlobalTextID.DATA_TAKEOVER_CONNECT_SUCCESS_TITLE, GlobalTextID.DATA_TAKEOVER_CONNECT_SUCCESS_CONTENT, ()=>{
								
								// Runs only when the success popup is confirmed; the Main Camera
								// is destroyed, then the screen fades and the Title scene loads.
								Destroy( GameObject.Find("Main Camera") );
								ScreenManager.FadeOut(()=>
								                      {
									UnitySceneManager.LoadScene(eScene.Title);
								});

							},true);
						});
					}
				}
			}
		});
	}

	/// <summary>
	/// Same response handling as the public overload, but it sends the hash RecieveDataConnect
	/// built, including the browser tokens and s_Nonce.
	/// </summary>
	private static void ApiHandOverData(Hashtable hash){


		
		Api.Request ("migration/dataLink", hash, (result) => {
			if(result != null){
				DataBase returnData = new DataBase(result);
				if(returnData != null){
					
					//引き継ぐデータを格納
					PlayerConfigData data = Global.GetPlayerConfigData();
					data.userId = returnData.getValue<uint>("userID");
					data.playerId = returnData.getValue<string>("playerID");
					data.userName = returnData.getValue<string>("userName");
					data.nickName = returnData.getValue<string>("userNickname");
					data.loginHash = returnData.getValue<string>("loginHash");
					data.ixnetecPassword = returnData.getValue<string>("password");
					data.downloadVersion = returnData.getValue<int>("downloadVersion");
					
					data.ixnetecAccessToken = returnData.getValue<string>("accessToken");
					data.ixnetecIdToken = returnData.getValue<string>("IDToken");
					
					
					//Fireabase ユーザー情報を変更
					Firebase.Analytics.FirebaseAnalytics.SetUserId(data.userId.ToString());
					Firebase.Analytics.FirebaseAnalytics.SetUserProperty ("player_id", Global.GetPlayerConfigData ().playerId); 
					Firebase.Analytics.FirebaseAnalytics.LogEvent ("migration", "user_id", data.userId.ToString());

					hk.com.fennera.FenneraSDKUnity.StartSession ("SNB", "1", long.Parse(data.playerId), Global.server_cd != Elnotec.ServerCd.Release, true);
					
					//ローカルデータ（ローカルキャラ強化）を破棄する
					PlayerPrefsManager.DeleteAll();
					
					
					
					if(s_SaveEndCallback != null){
						
						s_SaveEndCallback(data, ()=>{
							
							
							Global.ItemDataReset();
							
							PopupManager.ShowPopupCommonConfirmMessage (GlobalTextID.DATA_TAKEOVER_CONNECT_SUCCESS_TITLE, GlobalTextID.DATA_TAKEOVER_CONNECT_SUCCESS_CONTENT, ()=>{
								
								Destroy( GameObject.Find("Main Camera") );
								ScreenManager.FadeOut(()=>
								                      {
									UnitySceneManager.LoadScene(eScene.Title);
								});
								
							},true);
						});
					}
				}
			}
		});


	}
}


/// <summary>
/// Instance created and named by MarvelousConnect.PageOpen; it only relays incoming URLs.
/// </summary>
public class MyUrlReceiver : MonoBehaviour {

	void OnOpenUrl(string url)
	{	
		
		// Null or empty URLs are dropped; RecieveDataConnect applies its own receive-flag and
		// redirect checks.
		if (!string.IsNullOrEmpty (url)) {
			

			MarvelousConnect.RecieveDataConnect(url);
			
		}
	}
}
