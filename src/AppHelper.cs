using UnityEngine;

/// <summary>
/// Unity lifecycle hooks. It sets up the Facebook SDK and restarts the FenneraSDKUnity session when
/// the app comes back from the background.
/// </summary>
public class AppHelper : MonoBehaviour
{
	private bool isPaused = false;

	/// <summary>
	/// フェイスブック初期化.
	/// </summary>
	private void Awake ()
	{
		new hk.com.fennera.FTSSLManagerUnity_Android().TrustCertificates();
		// Init is skipped if the SDK is already initialized, so its callbacks are registered only
		// once.
		if (!Facebook.Unity.FB.IsInitialized) {
			// Initialize the Facebook SDK
			Facebook.Unity.FB.Init(InitCallback, OnHideUnity);
		}
	}
	
	private void InitCallback()
	{
		if (!Facebook.Unity.FB.IsInitialized) 
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	
	//ゲーム画面を隠すかどうか(true：前面　false:背面)
	private void OnHideUnity(bool isGameShown)
	{
		// isGameShown false means an SDK overlay covers the game. A timeScale of 0 freezes
		// time-scaled updates until it is shown again.
		if (!isGameShown) 
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}


	private void OnApplicationFocus(bool hasFocus)
	{
		isPaused = !hasFocus;
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{
		isPaused = pauseStatus;
		if (isPaused)
		{
			// 中断
		}
		else
		{
			// 復帰
			if (hk.com.fennera.FenneraSDKUnity.isInitialized())
			{
				// long.Parse throws if playerId is empty or not numeric. The development flag is
				// true on every server except Release.
				hk.com.fennera.FenneraSDKUnity.ResumeSession("SNB", "1", long.Parse(Global.GetPlayerConfigData().playerId), (Global.server_cd != Elnotec.ServerCd.Release), false);
				hk.com.fennera.FenneraSDKUnity.ReportInPendingAppPayment();
			}
		}
	}
}
