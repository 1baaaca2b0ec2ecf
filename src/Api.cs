/*
 * Sends game-server API calls from a singleton that persists across scenes. request() builds the
 * parameter table from the user id, stored tokens and login hash, then hands it to Server.Request.
 * It parses the JSON reply into the static masterVersion, code, maintenance, result and serverTime
 * properties and refreshes user data held in Global. It then takes exactly one branch: a
 * maintenance popup, a forced move to the download scene, an error popup that may resend the call,
 * or the success callback. The loading indicator count is raised when a call is sent and lowered
 * on each reply or transport error. URL helpers and a texture download coroutine share the same
 * instance.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WsType = Elnotec.PayLib.Transaction.WalletService.WsType;

public class Api : SingletonMonoBehaviour<Api>
{

	//----------コンストラクタ
	static Api()
	{
		// Runs once, when the class is first touched; if isInstance is false, it creates a
		// GameObject carrying this component so that static calls through Instance have an object
		// to run coroutines on.
		if (false == SingletonMonoBehaviour<Api>.isInstance)
		{
			GameObject go = new GameObject("Api");

			go.AddComponent<Api>();

		}
	}



	//--------------------  プロパティ  --------------------//
	//----------URL
	private static string URL
	{
		get
		{
			// Global.server_cd picks the base address; every API and webview URL is this base,
			// then "/", then a path.
			switch (Global.server_cd)
			{
				case Elnotec.ServerCd.Develop: return "https://dev.game-server.example";   //   開発
				case Elnotec.ServerCd.Staging: return "https://stg.game-server.example";            //   ステージング
				case Elnotec.ServerCd.Release: return "https://api.game-server.example"; //   本番
				case Elnotec.ServerCd.InReview: return "https://review.game-server.example"; //   インレビュー
				case Elnotec.ServerCd.StressTest: return "https://load.game-server.example";   //   負荷試験
				case Elnotec.ServerCd.Dev_Stg2: return "https://devstable.game-server.example";  // 開発安定版
				case Elnotec.ServerCd.Check_Script: return "https://devchscript.game-server.example";  // 仕様確認スクリプト
				case Elnotec.ServerCd.Gl001: return "http://gl001.game-server.example";    // gl001
				case Elnotec.ServerCd.Check_Kassen: return "https://devchfixed.game-server.example";   // 結線確認用
				case Elnotec.ServerCd.Gl002: return "https://gl002.game-server.example";    // gl002
				case Elnotec.ServerCd.Gl003: return "https://gl003.game-server.example";	// gl003
				case Elnotec.ServerCd.Verify001: return "https://verify001.game-server.example";	// verify001
				case Elnotec.ServerCd.Verify002: return "https://verify002.game-server.example";	// verify002
				default: return "輸入伺服器位址";
			}
		}
	}

	//--------------------  静的プロパティ  --------------------//
	//----------マスターデータバージョン
	public static uint masterVersion { get; private set; }
	//----------戻り値
	public static uint code { get; private set; }
	//----------メンテチェック
	public static uint maintenance { get; private set; }
	//----------データ
	public static object result { get; private set; }
	//----------時間
	public static DateTime serverTime { get; private set; }
	/// <summary>
	/// This class only ever sets this to false: on each reply branch that ends the exchange, after
	/// a failed parse, and in alert once its popup closes. Setting it to true is left to callers.
	/// </summary>
	public static bool isServerConnecting { get; set; }

	//----------タイトル
	private static string errorTitle { get { return GlobalText.GetText(eTextFileId.Menu,"common_alert", "注意"); } }
	//----------バックアップ用タイトル
	private static string backTitle { get { return GlobalText.GetText(eTextFileId.Menu,"error_connect_failed", "讀取失敗\n回到標題畫面。"); } }
	//----------リトライ
	private static string retryTitle { get { return GlobalText.GetText(eTextFileId.Menu,"error_connect_retry_title", "重試"); } }
	//----------リトライ
	private static string retryText { get { return GlobalText.GetText(eTextFileId.Menu,"error_connect_retry_text", "讀取失敗。\n請到通訊良好的地方再試一次。"); } }


	void Awake()
	{
		// The singleton base does its own setup first; DontDestroyOnLoad then keeps this object,
		// and the coroutines it runs, alive through scene loads such as the move to the title
		// scene.
		base.Awake();
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	//--------------------  メソッド  --------------------//
	//----------リクエスト
	public static void Request(string api, Hashtable hash, Action<object> success, Func<IEnumerator> failed = null)
	{
		// Default form: the loading indicator is counted, the maintenance branch is active
		// (is_maintenance false), endCheck is true and retryCount is 3.
		Instance.request(api, hash, success, failed, true, false, true);
	}
	//----------インジケータOFF　リクエスト
	public static void Request(string api, Hashtable hash, Action<object> success, Func<IEnumerator> failed,bool indicatorOn)
	{
		// Same as above, except the caller decides whether the loading indicator count is raised
		// and lowered.
		Instance.request(api, hash, success, failed, indicatorOn, false, true);
	}

	public static void RefundInquiryRequest(string api, Hashtable hash, Action<object> success, Func<IEnumerator> failed, bool endCheck = true)
	{
		// endCheck is taken from the caller; request only passes it on to its own resends and
		// reads it nowhere else.
		Instance.request(api, hash, success, failed, true, false, endCheck);
	}

	//--------------------  プライベートメソッド  --------------------//

	private void request(string api, Hashtable hash, Action<object> success, Func<IEnumerator> failed, bool indicatorOn, bool is_maintenance, bool endCheck, int retryCount = 3)
	{
		// Each resend passes retryCount - 1. Starting from 3, the sends go 3, 2, 1, 0, so one call
		// reaches the server at most four times; a fourth error reply goes to the title popup
		// instead of the error popup.
		string url = URL + "/" + api;

		// Each LoadingAddCount here is matched by a LoadingSubCount in both the reply handler and
		// the transport-error handler below.
		if (indicatorOn)
		{
			ScreenManager.LoadingAddCount();
		}

		// A null table is replaced so the common fields can be added. A table from the caller is
		// changed in place, and the same table is reused by every resend.
		if (hash == null)
		{
			hash = new Hashtable();
		}

		//----------ユーザーID
		if (false == hash.ContainsKey("userID"))
		{
			// A userID supplied by the caller is kept; Global.UserId only fills a missing one.
			hash["userID"] = Global.UserId;
		}

		//----------マスターバージョン
		if (TutorialManager.IsFirstTutorial)
		{
			// masterVersion is sent only while TutorialManager.IsFirstTutorial is true.
			hash["masterVersion"] = Global.master_version;
		}

		var playerConfig = Global.GetPlayerConfigData();

		//----------AccessToken
		if (!string.IsNullOrEmpty(playerConfig.AppAccessToken))
		{
			hash["appAccessToken"] = playerConfig.AppAccessToken;
		}

		//----------IdToken
		if (!string.IsNullOrEmpty(playerConfig.AppIdToken))
		{
			hash["appIdToken"] = playerConfig.AppIdToken;
		}

		// ulh is always written, so it overrides any value the caller put in the table.
		hash["ulh"] = Global.LoginHash;

		//------通信
		Server.Request(url, hash,
			(uint procCode) =>
			{
				// The uint callback is ignored.
				return;
			},
			(WWW www) =>
			{
				//インジケータOFF
				if (indicatorOn)
				{
					ScreenManager.LoadingSubCount();
				}

				Dictionary<string, object> data = null;

				try
				{
					data = Json.Deserialize(www.text) as Dictionary<string, object>;
				}
				catch
				{
					data = null;
				}
				// A reply that fails to parse, or is not a JSON object, shows the
				// connection-failed popup that returns to the title. It also skips every field
				// update below, so the static properties keep the previous reply's values.
				if (data == null)
				{
					SBDebugManager.LogError(www.text);
					MoveTitle(backTitle);
					isServerConnecting = false;
					return;
				}

				DataBase command = new DataBase(data);

				//----------メンテナンスチェック
				maintenance = command.getValue<uint>("maintenance");
				//----------時間
				serverTime = command.getValue<DateTime>("serverTime");

				//----------マスターデータバージョン
				masterVersion = command.getValue<uint>("masterVersion");

				code = command.getValue<uint>("code");

				result = command.getValue<object>("result");

				// serverTime is read again from the reply and handed to CommonUI.SetLocalTime.
				localDateTimeUpdate(command.getValue<DateTime>("serverTime"));

				//----------Token
				if (command.Contains("appIdToken") || command.Contains("appAccessToken"))
				{
					PlayerConfigData configData = Global.GetPlayerConfigData();
					if (command.Contains("appIdToken") && !string.Equals(configData.AppIdToken, command.getValue<string>("appIdToken")))
					{
						configData.AppIdToken = command.getValue<string>("appIdToken");
					}
					if (command.Contains("appAccessToken") && !string.Equals(configData.AppAccessToken, command.getValue<string>("appAccessToken")))
					{
						configData.AppAccessToken = command.getValue<string>("appAccessToken");
					}
					configData.TokenSave();
				}
				// This runs before the branches below, so userData or stone counts in a
				// maintenance or error reply still update Global.
				if (null != result)		//----------ユーザー情報更新チェック
				{
					UserDataUpdate(result);
				}

				// Branch order decides the outcome: maintenance, then forced download, then the
				// response code. For example, maintenance 1 together with a non-OK code shows only
				// the maintenance popup and never retries. is_maintenance true skips the
				// maintenance branch.
				bool downloadFlg = command.getValue<uint>("downloadFlg") == (uint)1;		//----------app更新強制戻しチェック

				//----------メンテナンス
				if (maintenance != 0 && false == is_maintenance)
				{
					StartCoroutine(appMaintenance(result));
					isServerConnecting = false;
				}
				else if (downloadFlg)
				{
					StartCoroutine(appDownload());
					isServerConnecting = false;
				}
				//----------レスポンスコード
				else if (code != (uint)CheckHashManager.Response.OK)
				{
					// Once retries are used up, the server's error popup is not shown; the title
					// popup appears instead.
					if(retryCount <= 0)
					{
						MoveTitle(backTitle);
						isServerConnecting = false;
					}
					else
					{
						// The resend callback checks retryFlag in the result and resends only when
						// it is 1. apiFailed calls it only if the player's choice did not open an
						// application layer, and it hands failed on to the button handler.
						StartCoroutine(apiFailed(code, result
							, () => {
								DataBase data2 = new DataBase(result);
								if (data2.getValue<int>("retryFlag") == 1)
								{
									request(api, hash, success, failed, indicatorOn, is_maintenance, endCheck, retryCount - 1);
								}
							}, failed));
					}
				}
				//----------成功
				else
				{
					// Without a success callback, the reply is only stored in the static
					// properties.
					if (null != success)
					{
						success(result);
						isServerConnecting = false;
					}
				}
			},
			(string err) =>
			{
				#region 処理
				// インジケータOFF
				if (indicatorOn)
				{
					// The count is lowered before the retry popup. The coroutine returned to
					// Server.Request raises it again once the player closes that popup.
					ScreenManager.LoadingSubCount();
				}

				return wwwFailed(indicatorOn, err);
				#endregion
			}
			, true, WsType.SelfGameServer, true);	//------通信
	}

	//----------通信失敗
	private IEnumerator wwwFailed(bool indicatorOn, string err)
	{
		// 通信エラーダイアログ表示
		yield return StartCoroutine(alert(errorTitle, retryText, null, retryTitle, ""));

		// インジケータON
		if (indicatorOn)
		{
			// Restores the count lowered in the transport-error callback.
			ScreenManager.LoadingAddCount();
		}
	}

	//----------API実行失敗
	private IEnumerator apiFailed(ulong code, object result, Action onRetry, Func<IEnumerator> failed)
	{
		// popupData inside the result carries the message, both button labels and URLs, and the
		// application layer to open.
		DataBase command = new DataBase(result);
		DataBase popup_command = new DataBase(command.getValue<object>("popupData"));

		string message = popup_command.getValue<string>("message");
		string buttonUrl0 = popup_command.getValue<string>("leftBtnUrl");
		string button0 = popup_command.getValue<string>("leftBtnName");
		string buttonUrl = popup_command.getValue<string>("rightBtnUrl");
		string button = popup_command.getValue<string>("rightBtnName");
		string applicationLayer = popup_command.getValue<string>("applicationLayer");

		String title = string.Empty;
		// A missing or empty title falls back to errorTitle.
		if (popup_command.Contains("title"))
		{
			title = !string.IsNullOrEmpty(popup_command.getValue<string>("title")) ? 
				popup_command.getValue<string>("title") : errorTitle;
		}
		else
		{
			title = errorTitle;
		}

		//接続リトライチェック用フラグ
		var is_retry = true;

		// request only calls this with a non-OK code, so on that path the popup is always shown.
		if (code != (ulong)CheckHashManager.Response.OK)
		{
			yield return StartCoroutine(
				alert(title, message
					, (int i) =>
					{
						// The right button's URL goes with Action1 and the left button's URL with
						// Action2. A non-empty URL opens applicationLayer and cancels the resend;
						// otherwise failed is invoked if one was given. Both buttons turn the
						// touch guard off.
						switch (i)
						{
							case (int)eButton.Action1:
								if (!buttonUrl.IsNullOrEmpty())
								{
									is_retry = false;
									ApplicationLayerManager.CatchTransMessageSB(applicationLayer);
								}
								else if (failed != null)
								{
									failed();
								}
								// Login verify and login timeout errors also destroy the Main
								// Camera object and load the title scene, after the URL or failed
								// handling above.
								if (code == (ulong)CheckHashManager.Response.ERROR_LOGIN_DATA_VERY_ERROR || code == (ulong)CheckHashManager.Response.ERROR_LOGIN_DATA_TIMEOUT)
								{
									GameObject.Destroy(GameObject.Find("Main Camera"));

									UnitySceneManager.LoadScene(eScene.Title);
								}
								ScreenManager.touchGuardEnable = false;
								break;
							case (int)eButton.Action2:
								if (!buttonUrl0.IsNullOrEmpty())
								{
									is_retry = false;
									ApplicationLayerManager.CatchTransMessageSB(applicationLayer);
								}
								else if (failed != null)
								{
									failed();
								}
								ScreenManager.touchGuardEnable = false;
								break;
							default:
								break;
						}
					}, button, button0
				)
			);

			// リトライ判定チェック
			if (is_retry)
			{
				// 初期処理戻し関数実行
				if (onRetry != null)
				{
					// Runs only after the popup closes. If no URL button was chosen, the call can
					// still be resent even after failed ran, provided retryFlag is 1.
					onRetry();
				}
			}
		}
	}

	//----------パースエラー
	private IEnumerator parseFailed(string error)
	{
		yield return StartCoroutine(alert(errorTitle, error, null, "OK"));
	}

	private void MoveTitle(string message)
	{
		// The popup's only action destroys the Main Camera object and loads the title scene.
		var pop = PopupManager.ShowPopupCommonConfirmMessage(errorTitle, message
				, () => {
					GameObject.Destroy(GameObject.Find("Main Camera"));
					UnitySceneManager.LoadScene(eScene.Title, null, true);
				}
				, true);

		PopupManager.SetFrontHierarchy(pop);
	}

	//----------アプリ更新
	private IEnumerator appUpdated(ulong code, string msg, DataBase data)
	{

		// Only market_url from data is used; code and msg are not read.
		var market_url = data.getValue<string>("market_url");

		Application.OpenURL(market_url);
		yield break;
	}


	//----------メンテナンス
	private IEnumerator appMaintenance(object data)
	{
		// Title and message come from the reply's result.
		DataBase command = new DataBase(data);
		var title = command.getValue<string>("title");
		var message = command.getValue<string>("message");


		// The popup coroutine is started without being awaited, so this coroutine ends at once.
		// Pressing OK destroys Main Camera and loads the title scene.
		StartCoroutine(
			alert(title, message
			, (int i) => {
				GameObject.Destroy(GameObject.Find("Main Camera"));
				UnitySceneManager.LoadScene(eScene.Title, null, true);
			}
			, "OK"
			)
		);

		yield break;
	}

	//----------downloadする必要がある時
	private IEnumerator appDownload()
	{
		// Fades out first unless the fade-out has already finished, then loads the download scene.
		if (ScreenManager.fadeState != ScreenManager.eFadeStatus.FinishFadeOut)
		{
			yield return ScreenManager.FadeOut();
		}

		UnitySceneManager.LoadScene(eScene.Download, null, true);

		yield break;
	}

	private IEnumerator alert(string title, string message, Action<int> callback = null, string okButton = "OK", string ngButton = "")
	{
		// Waits while another alert is showing, so that popups from overlapping calls appear one
		// after another.
		while (PopupAlert.isAlert)
		{
			yield return null;
		}

		List<string> button = new List<string>();
		// Empty labels are dropped, and buttons keep okButton, ngButton order. For example,
		// wwwFailed passes retryTitle and "", which gives a single retry button.
		if (string.IsNullOrEmpty(okButton) == false)
		{
			button.Add(okButton);
		}
		if (string.IsNullOrEmpty(ngButton) == false)
		{
			button.Add(ngButton);
		}

		var pop = PopupManager.ShowPopupAlert(title, message,
			(int num) =>
			{
				if (callback != null)
				{
					callback(num);
				}
			}
			, button.ToArray()
		);

		PopupManager.SetFrontHierarchy(pop);

		yield return pop.WaitClose();

		// Reached only after the popup closes, so every error path that goes through alert clears
		// the flag at that point.
		isServerConnecting = false;
	}

	public static string GetWebviewURL(string url)
	{
		// The path is joined with "/"; a path that starts with "/" ends up with two slashes.
		return URL + "/" + url;
	}
	public static string GetURL()
	{
		return URL;
	}

	//----------テクスチャダウンロード
	public static YieldInstruction DLWebTexture(string imagePash, Action<Texture2D> SuccessCallback, bool useBaseURL = true, Action FailedCallback = null)
	{
		return SingletonMonoBehaviour<Api>.Instance.StartCoroutine(DLWebTextureCoroutine(imagePash, SuccessCallback, useBaseURL, FailedCallback));
	}

	private static IEnumerator DLWebTextureCoroutine(string imagePash, Action<Texture2D> SuccessCallback, bool useBaseURL, Action FailedCallback)
	{
		// With useBaseURL, the path is appended straight to WebviewManager.Domain with no
		// separator added.
		if (useBaseURL) imagePash = WebviewManager.Domain + imagePash;

		//読込待機	
		WWW www = null;

		// Downloads the image once; on an error the coroutine ends with FailedCallback instead.
		while (true)
		{
			www = new WWW(imagePash);
			while (!www.isDone) yield return null;

			if (string.IsNullOrEmpty(www.error)) break;
			www.Dispose();
			www = null;
			// On error, the WWW is disposed before FailedCallback runs, and SuccessCallback is
			// never called.
			if (FailedCallback != null) FailedCallback();
			yield break;
		}

		//読込完了
		SuccessCallback(www.texture);
		www.Dispose();
		www = null;
	}

	//ユーザ情報更新
	private static void UserDataUpdate(object _result)
	{
		//更新するかしないかの判定の意味も含め
		//無い時は処理しない
		DataBase command = new DataBase(_result);

		if (null != command)
		{
			if (command.Contains("userData"))							//ユーザーデータ
			{
				Data_User userData = new Data_User(command.getValue<object>("userData"));
				Global.SetUserData(userData);
			}
			if (command.Contains("userCardDataList"))							//カードリスト情報
			{
				List<Data_CardParam> userCardList = new List<Data_CardParam>(command.CreateList<Data_CardParam>("userCardDataList"));
				Global.userCardList = userCardList;
			}
			if (command.Contains("userItemDataList"))							//アイテムリスト情報
			{
				List<Data_UserItem> userItemList = new List<Data_UserItem>(command.CreateList<Data_UserItem>("userItemDataList"));
				Global.SetItemListData(userItemList);
			}
			if (command.Contains("userDeckDataList"))							//デッキリスト情報
			{
				List<Data_CardDeck> cardDeckList = new List<Data_CardDeck>(command.CreateList<Data_CardDeck>("userDeckDataList"));
				Global.cardDeckList = cardDeckList;
			}
			if (command.Contains("paymentStoneCount"))							//有償石の数
			{
				Global.SetPayStone(command.getValue<int>("paymentStoneCount"));
			}
			if (command.Contains("freeStoneCount"))							//無償石の数
			{
				Global.SetStone(command.getValue<int>("freeStoneCount"));
			}
		}

	}

	//ローカル時間をサーバー時間に合わせるやつ
	private static void localDateTimeUpdate(DateTime serverTime)
	{
		// Aligns the local clock shown by CommonUI with the server time from the reply.
		CommonUI.SetLocalTime(serverTime);
	}
}
