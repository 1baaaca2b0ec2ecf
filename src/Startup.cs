/*
 * Runs at startup. It hides the status bar, prepares player and server config, applies the server
 * code chosen in the inspector, and loads the Boot scene. When that code is InReview, the stored
 * inReviewStatus decides whether to query common/checkInReview or fall back directly to Release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スタートアップ.
/// </summary>
public class Startup : MonoBehaviour
{
	[SerializeField]
	private Elnotec.ServerCd serverCd;

	#region Unity Event
	/// <summary>
	/// Unity.Start
	/// </summary>
	private void Start()
	{
		// ステータスバー等を非表示に
		ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
		ApplicationChrome.navigationBarState = ApplicationChrome.States.Visible;

		// サーバー周りの初期化
		Global.PlayerConfigDataCreate();
		Global.GetPlayerConfigData().SetDefault();

		Global.server_cd = serverCd;
		Global.ServerConfigDataCreate();
		// Saved config is loaded only if it already exists, so a first launch keeps the freshly
		// created data.
		if(Global.IsServerConfigDataExist())Global.ServerConfigDataLoad();

		// IR申請状況のリセット.
		if(serverCd == Elnotec.ServerCd.InReview)
		{
			Elnotec.StartServerCd status = Global.GetServerConfigData().inReviewStatus;
			if(status == Elnotec.StartServerCd.InReview)
			{
				// 申請中はReview環境で叩く
				RequestCheckInReview();
			}
			else
			{
				Global.server_cd = Elnotec.ServerCd.Release;
				OnBoot();
			}
		} else
		{
			OnBoot();
		}
	}

	#region IR Response
	/// <summary>
	/// IRの確認.
	/// </summary>
	private void RequestCheckInReview()
	{
		// server_cd is set to Release before the request is sent, and SuccessCheckInReview then
		// chooses the final code.
		Global.server_cd = Elnotec.ServerCd.Release;
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["userID"] = Global.UserId;
		param["appVersion"] = Configuration.GetAppVersion();
		param["deviceCode"] = Configuration.deviceCd;
		Api.Request("common/checkInReview", param, SuccessCheckInReview, FailedCheckInReview, false);
	}

	/// <summary>
	/// 成功した時
	/// </summary>
	/// <param name="obj">Object.</param>
	private void SuccessCheckInReview(object obj)
	{
		DataBase dataBase = new DataBase(obj);
		uint inReviewStatus = dataBase.getValue<uint>("in_review_status");
		Global.SetInReviewStatus(inReviewStatus);

		// Only a status of exactly 1 selects InReview; 0, 2 or any other value selects Release.
		if(inReviewStatus == 1)
		{
			Global.server_cd = Elnotec.ServerCd.InReview;
		}else
		{
			Global.server_cd = Elnotec.ServerCd.Release;
		}

		OnBoot();
	}

	/// <summary>
	/// 失敗した時
	/// </summary>
	/// <returns>The connect.</returns>
	private IEnumerator FailedCheckInReview()
	{
		// Ends immediately, so a failed check leaves server_cd at Release and does not load Boot
		// here.
		yield break;
	}
	#endregion
	#endregion

	#region private
	/// <summary>
	/// 起動する
	/// </summary>
	public void OnBoot()
	{
		Application.LoadLevel( "Boot" );
	}
	#endregion
}
