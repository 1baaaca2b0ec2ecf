/*
 * Runs the startup splash, beginning with four player data loads taken one after another, each
 * awaited until its callback sets a local flag. It then reloads music and language text and starts
 * the master data load. Only when downloaded data exists does it wait for that load to finish.
 * After fading the screen in, it shows each sprite in turn and then calls the end action, which
 * Start sets to NextScene so the Title scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

//==============================================================================
/**
 * @brief	スプラッシュ.
 */
//==============================================================================
public class Splash : MonoBehaviour
{
	//----------------------------------------------------------
	// Constant.
	//----------------------------------------------------------
	private static readonly float	FADE_TIME = 1.0f;		// フェード時間.
	private static readonly float	WAIT_TIME = 1.0f;		// 待機時間.
	/// <summary>
	/// Per sprite this is FADE_TIME + DISP_TIME + FADE_TIME = 5 seconds, plus WAIT_TIME before
	/// every sprite but the first; three sprites take 3*5 + 2*1 = 17 seconds.
	/// </summary>
	private static readonly float	DISP_TIME = 3.0f;		// 表示時間.

	//==========================================================
	// Inspector.
	//==========================================================
	[SerializeField] Image m_SplashImage;			// スプラッシュイメージ.
	/// <summary>
	/// With an empty array the loop is skipped and the end action runs right after the fade-in.
	/// </summary>
	[SerializeField] Sprite[] m_SplashSprites;		// スプラッシュ画像.

	//==========================================================
	// Native methods.
	//==========================================================
	void Start()
	{
		// AppsFlyer初期化.
		AppsFlyerManager.Init();

		StartCoroutine(SplashRun(NextScene));
	}

	//==========================================================
	// Protected/Private methods.
	//==========================================================
	/**
	 * @param endCall	セーブデータロード完了時の呼び出し関数.
	 */
	IEnumerator SplashRun(Action endCall)
	{
		// The isDone argument is not checked, so any completion of the load releases the wait.
		bool isUsrDataLoad = false;
		Global.PlayerConfigUsrDataLoad((bool isDone) =>
		{
			isUsrDataLoad = true;
		});

		// 設定読み込みが終わるまで待機.
		yield return new WaitUntil(() =>
		{
			return isUsrDataLoad;
		});

		// PC独自データ読み込み
		bool isConfigDataLoad = false;
		Global.PlayerConfigDataLoad((bool isDone) =>
		{
			isConfigDataLoad = true;
		});

		yield return new WaitUntil(() =>
		{
			return isConfigDataLoad;
		});

		// PCコラボデータ読み込み.
		bool isDataConnectDataLoad = false;
		Global.PlayerDataConnectDataLoad((bool isDone) =>
		{
			isDataConnectDataLoad = true;
		});

		yield return new WaitUntil(() =>
		{
			return isDataConnectDataLoad;
		});

		bool isTokenDataLoad = false;
		Global.PlayerTokenConfigDataLoad((bool isDone) =>
		{
			isTokenDataLoad = true;
		});

		yield return new WaitUntil(() =>
		{
			return isTokenDataLoad;
		});

		// チュートリアル用タップガード解除.
		ScreenManager.tutorialTouchGuardEnable = false;

		// BGMのアンインストール.
		SoundManager.UninstallMusic();

		// BGMのインストール.
		SoundManager.InstallMusic(false);

		// 言語データクリア.
		GlobalText.ClearAll();

		// 言語データ読み込み.
		GlobalText.LoadAll();

		// マスターデータ読み込み開始.
		MasterLoadManager.DataAllLoad();

		// ダウンロードデータが存在するか？.
		if (MasterLoadManager.DataIsFileExist())
		{
			// Waits only for a download that exists; otherwise the splash goes on without waiting
			// for master data.
			yield return new WaitUntil(() =>
			{
				return MasterLoadManager.IsDataLoadComplete();
			});
		}

		// スプラッシュの背景を黒へ.
		m_SplashImage.color = Color.black;

		// FadeIn.
		yield return ScreenManager.FadeIn();

		// ループカウンター.
		int cnt = 0;

		// スプラッシュイメージのα調整用カラー.
		Color col = Color.white;

		// 画像データ数分ループ.
		while (m_SplashSprites.Length > cnt)
		{
			// 画像を変更.
			m_SplashImage.sprite = m_SplashSprites[cnt];

			// 時間待機.
			if (0 < cnt)
			{
				yield return new WaitForSeconds(WAIT_TIME);
			}

			// 表示.
			yield return StartCoroutine(Easing.RateTimeEasing(FADE_TIME, (rate) => 
			{
				// Multiplying by white also scales alpha, so alpha is reset to 1 and only
				// brightness changes; rate 0.5 gives opaque gray (0.5, 0.5, 0.5, 1).
				col = Color.white * rate;
				col.a = 1.0f;
				m_SplashImage.color = col;
			}));

			// 時間待機.
			yield return new WaitForSeconds(DISP_TIME);

			// フェードアウト.
			yield return StartCoroutine(Easing.RateTimeEasing(FADE_TIME, (rate) =>
			{
				// Runs the fade-in in reverse, ending at opaque black so the next sprite starts
				// from black.
				col = Color.white * (1.0f - rate);
				col.a = 1.0f;
				m_SplashImage.color = col;
			}));

			// カウントアップ.
			++cnt;
		}

		// 終了関数を呼び出す.
		endCall();

		// 終了.
		yield break;
	}
	/**
	 * @brief	次のシーンへ.
	 */
	private void NextScene()
	{
		// ダミー表示.
		ScreenManager.DispFadeBoad(true);

		// タップガード解除.
		ScreenManager.touchGuardEnable = true;

		// タイトルシーンへ.
		Application.LoadLevel("Title");
	}
}
