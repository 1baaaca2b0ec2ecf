/*
 * Shows one button per entry in serverCdArray so a server can be chosen at launch. A click stores
 * that code in Global.server_cd and then runs the same in-review check as Startup before loading
 * the Boot scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Startup_Launcher
/// </summary>
public class Startup_Launcher : MonoBehaviour 
{
	#region const

	private const string SERVER_REQUEST_CHECKIN = "common/checkInReview";
	private const string IN_REVIEW_STATUS = "in_review_status";

	private const string LOADLEVEL_BOOT = "Boot";



	#endregion

	#region SerializeField

	[SerializeField]
	[Header("按鈕配置")]
	private GameObject buttonLayout;

	[SerializeField]
	[Header("按鈕（原版）")]
	private MenuButtonContents buttonOrg;

	[SerializeField]
	[Header("伺服器定義")]
	Elnotec.ServerCd[] serverCdArray;

	#endregion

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

		// The loop starts at 1 because buttonOrg itself serves index 0. For example, three codes
		// produce two clones for indices 1 and 2. buttonOrg is initialized only after the loop, so
		// each clone is copied from it before it receives index 0's label.
		for (int i = 1; i < serverCdArray.Length; i++) 
		{
			MenuButtonContents mbc = Object.Instantiate(buttonOrg);
			Transform mbcTransform = mbc.transform;
			// Passing false keeps the clone's local position, rotation and scale rather than
			// preserving its world transform.
			mbcTransform.SetParent(buttonLayout.transform, false);
			mbcTransform.SetScale(Vector3.one);
			InitButton(mbc, i);
		}
		InitButton(buttonOrg, 0);
	}

	/// <summary>
	/// 按鈕初始化
	/// </summary>
	/// <param name="btn">Button.</param>
	public void InitButton( MenuButtonContents btn, int iId )
	{
		// The enum name becomes both the label text and the GameObject name. buttonNum holds the
		// same index that StartUpButtonOnClick uses as btnId into serverCdArray.
		string str = serverCdArray[iId].ToString();
		btn.GetComponentInChildren<UnityEngine.UI.Text>().text = str;
		btn.name = str;
		btn.buttonNum = iId;
		btn.Init(StartUpButtonOnClick);
	}

	public void StartUpButtonOnClick(int btnId)
	{
		Global.server_cd = serverCdArray[btnId];	// サーバー設定書き換え

		if (serverCdArray[btnId] == Elnotec.ServerCd.InReview) 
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
		// Release is set before the request; SuccessCheckInReview later sets InReview only for
		// status 1 and Release otherwise.
		Global.server_cd = Elnotec.ServerCd.Release;
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["userID"] = Global.UserId;
		param["appVersion"] = Configuration.GetAppVersion();
		param["deviceCode"] = Configuration.deviceCd;
		Api.Request(SERVER_REQUEST_CHECKIN, param, SuccessCheckInReview, FailedCheckInReview, false);
	}

	/// <summary>
	/// 成功した時
	/// </summary>
	/// <param name="obj">Object.</param>
	private void SuccessCheckInReview(object obj)
	{
		DataBase dataBase = new DataBase(obj);
		uint inReviewStatus = dataBase.getValue<uint>(IN_REVIEW_STATUS);
		Global.SetInReviewStatus(inReviewStatus);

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
		Application.LoadLevel( LOADLEVEL_BOOT );
	}
	#endregion
}
