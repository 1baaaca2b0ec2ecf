/*
 * Prepares player and server settings at startup, picks which server the client talks to, and
 * opens the Splash scene. Start hides the status bar, creates default player config, copies the
 * inspector server code into Global.server_cd and loads saved server config when a file exists. A
 * Release build opens the title at once. A review build reads the stored review status and either
 * switches to Release or asks the server, whose success handler sets the final server code before
 * opening the title. The public methods at the end jump to other scenes or delete local save
 * files, downloaded data and backups.
 */
using UnityEngine;
using System.Collections;

public class Boot : MonoBehaviour
{
	/// <summary>
	/// サーバーコード
	/// </summary>
	[SerializeField]
	private Elnotec.ServerCd serverCd;

	void Start()
	{
		ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
		ApplicationChrome.navigationBarState = ApplicationChrome.States.Visible;
		
		Global.PlayerConfigDataCreate();
		Global.GetPlayerConfigData().SetDefault();
		// This is only the starting value; the InReview branch below can replace it with Release
		// or, after the server reply, with InReview again.
		Global.server_cd = serverCd;

		Global.ServerConfigDataCreate();
		if( Global.IsServerConfigDataExist() )
		{
			// Without a saved file the freshly created server config is used as is, so the
			// inReviewStatus read below comes from either the file or those initial values.
			Global.ServerConfigDataLoad();
		}

		if (serverCd == Elnotec.ServerCd.InReview)
		{
			//レビューサーバだったらステータスの判定を行う。
			Elnotec.StartServerCd status = Global.GetServerConfigData().inReviewStatus;
			// The status cached in the server config decides whether a network round trip is
			// needed before the title can open.
			if (status == Elnotec.StartServerCd.InReview)
			{
				//強制リリースバージョンではない場合は審査サーバに飛ばす
				RequestCheckInReview();
			}
			else
			{
				//本番クライアントに繋げる
				Global.server_cd = Elnotec.ServerCd.Release;
				OnTitle();
			}
		}
		else if(serverCd == Elnotec.ServerCd.Release)
		{
			OnTitle();
		}

		//通知を止める。
		LocalPushManager.DeleteLocalNotification();

		// Release and InReview have opened the title above (or wait for the review reply), so only
		// Staging opens it here; OnTitle runs once on each path.
		switch( Global.server_cd )
		{
		case Elnotec.ServerCd.Staging:				//機能デバッグ用
			OnTitle();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 審査用ステータスの判定を行う
	/// </summary>
	private void RequestCheckInReview()
	{
		//強制のリリースバージョン
		Global.server_cd = Elnotec.ServerCd.Release;
		
		// server_cd is Release while the check is sent; the title opens only when the reply arrives
		// (SuccessCheckInReview).
		Hashtable parameters = new Hashtable();
		parameters["userID"] = Global.UserId;
		parameters["appVersion"] = Configuration.GetAppVersion();
		parameters["deviceCode"] = Configuration.deviceCd;
		
		// The reply goes to SuccessCheckInReview; FailedCheckInReview is an iterator that ends
		// without doing anything.
		Api.Request("common/checkInReview",parameters, SuccessCheckInReview, FailedCheckInReview);
	}
	
	/// <summary>
	/// 成功
	/// </summary>
	/// <param name="obj"></param>
	private void SuccessCheckInReview(object obj)
	{
		DataBase data = new DataBase(obj);
		// The raw status is handed to Global before the comparison; only the InReview value keeps
		// the review server, and any other value maps to Release.
		uint status = data.getValue<uint>("in_review_status");
		Global.SetInReviewStatus(status);
		if(status == (uint)Elnotec.StartServerCd.InReview)
		{
			//審査バージョン
			Global.server_cd = Elnotec.ServerCd.InReview;
		}
		else
		{
			//本番バージョン
			Global.server_cd = Elnotec.ServerCd.Release;
		}
		OnTitle();
	}
	
	/// <summary>
	/// 失敗
	/// </summary>
	/// <returns></returns>
	private IEnumerator FailedCheckInReview()
	{
		yield break;
	}
	
	//-----------------------------------
	// Debug Function
	
	public void OnMoveArmySelect()
	{
		ScreenManager.DispFadeBoad(true);
		ScreenManager.touchGuardEnable = true;
		
		// Fade board and touch guard are raised before the scene change so input is blocked while
		// it loads.
		UnitySceneManager.LoadScene( eScene.MainMenu );
	}
	public void OnMoveBattle()
	{
		SceneLoad.Load("MenuBattle");
	}
	
	public void OnSkinShip()
	{
		ScreenManager.DispFadeBoad(true);
		ScreenManager.touchGuardEnable = true;
	}
	
	public void OnTitle()
	{
		ScreenManager.DispFadeBoad(true);
		ScreenManager.touchGuardEnable = true;
		Application.LoadLevel("Splash");
	}
	
	public void OnUserDataDelete()
	{
		// Each of the five document files is deleted only if it exists, so repeated calls are
		// harmless, and PlayerPrefs are cleared afterwards.
		string userPath = Util.MakeDocumentPath( Configuration.CONFIG_SAVE_FILE_NAME );
		if( FileManager.IsFileExists( userPath ) ) {
			FileManager.DeleteFile( userPath );
		}
		
		string cacheUserPath = Util.MakeDocumentPath( Configuration.CONFIG_SAVE_USER_FILE_NAME );
		if( FileManager.IsFileExists( cacheUserPath ) ) {
			FileManager.DeleteFile( cacheUserPath );
		}
		
		string tokenPath = Util.MakeDocumentPath( Configuration.TOKEN_CONFIG_SAVE_FILE_NAME );
		if( FileManager.IsFileExists( tokenPath ) ) {
			FileManager.DeleteFile( tokenPath );
		}

		string connectPath = Util.MakeDocumentPath( Configuration.CONNECT_SAVE_FILE_NAME );
		if( FileManager.IsFileExists( connectPath ) ) {
			FileManager.DeleteFile( connectPath );
		}

		string serverConfigPath = Util.MakeDocumentPath( Configuration.SERVER_CONFIG_SAVE_FILE_NAME );
		if (FileManager.IsFileExists(serverConfigPath))
		{
			FileManager.DeleteFile(serverConfigPath);
		}
		
		PlayerPrefsManager.DeleteAll();
	}
	
	public void OnUserResourceDelete()
	{
		// Nothing happens when the download directory is absent; otherwise it is removed, the
		// ShortDownloading pref is reset to 0 and a popup is shown.
		string dlPath = Util.GetDownloadDataPath();
		if( FileManager.IsDirectoryExists( dlPath ) ) {
			Debug.Log("DLディレクトリ削除完了");
			FileManager.DeleteDirectory( dlPath );
			
			PlayerPrefsManager.SetInt( ePlayerPrefsKey.ShortDownloading, 0 );
			
			PopupManager.ShowPopupCommonConfirmMessage( "", "已刪除DL檔案，\n請回到標題畫面修復檔案。", null, true );
		}
	}
	
	
	public void OnBackUpDataDelete()
	{		
		// Uses the backup path rather than the document path used by OnUserDataDelete.
		string cacheUserPath = Util.MakeBackupPath( Configuration.BACKUP_CONFIG_SAVE_USER_FILE_NAME );
		if( FileManager.IsFileExists( cacheUserPath ) ) {
			FileManager.DeleteFile( cacheUserPath );
		}
	}
}
