/*
 * Lets the player edit BGM, SE and voice volume, text speed and the battle staging switch, writing
 * each change straight into the global player config so it takes effect at once. Start copies the
 * config into m_cnfCache, and Open fills the sliders and the toggle from the live config and hooks
 * up their change handlers. The confirm button (index 1) saves the config and moves the snapshot
 * forward to match it, while the other button resets the values to defaults without saving. Every
 * close runs CloseCoroutine, which writes the snapshot back over the config and then saves, so
 * edits that were never confirmed are dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System;
using System.Collections.Generic;


/// <summary>
/// ゲームオプションポップアップ
/// </summary>
public class PopupGameOption : PopupBase
{
	/// <summary>
	/// 文字
	/// </summary>
	private static readonly string[] ParamTitle = new string[]{
		"option_gameoption_section_bgm",
		"option_gameoption_section_se",
		"option_gameoption_section_voice"
	};

	/// <summary>
	/// 文字_NULL
	/// </summary>
	private	static readonly string[]	ParamTitleNull = new string[]
	{
		"BGM",
		"SE",
		"語音"
	};

	/// <summary>
	/// Paired with EFFECT_SLIDER_KEY and passed as the last argument of m_EffectSlider.Init, the
	/// same position the ParamTitleNull entries take for the sound sliders.
	/// </summary>
	private	static readonly string	EFFECT_SLIDER_KEY_NULL = "戰鬥演出";

	private	static readonly string	EFFECT_SLIDER_KEY = "option_gameoption_section_staging";

	/// <summary>
	/// スライダータイプ
	/// </summary>
	private enum eSliderType
	{
		/// <summary>
		/// BGM
		/// </summary>
		BGM,
		/// <summary>
		/// SE
		/// </summary>
		SE,
		/// <summary>
		/// ボイス
		/// </summary>
		Voice
	};

	/// <summary>
	/// サウンドスライダー
	/// </summary>
	[HeaderAttribute("--音樂的拖動條")]
	[SerializeField]
	private GameOptionParameterSlider[] m_SoundSliders;

	/// <summary>
	/// 文字速度トグル
	/// </summary>
	[HeaderAttribute("--文字速度")]
	[SerializeField]
	private ToggleGroupContents m_TextSpeedToggle;

	/// <summary>
	/// 演出スライダー
	/// </summary>
	[HeaderAttribute("--演出")]
	[SerializeField]
	private GameOptionOnOffSlider	m_EffectSlider;

	/// <summary>
	/// 戻入り用Config
	/// </summary>
	private PlayerConfigData m_cnfCache;

	//================================================================================
	// 関数(virtual)
	//================================================================================
	public void Start()
	{
		// Snapshot of the config before any edits. CloseCoroutine writes it back, so only values
		// the confirm path later copies in here survive a close.
		m_cnfCache = new PlayerConfigData();
		PlayerConfigData configData = Global.GetPlayerConfigData();
		m_cnfCache.bgmVolume = configData.bgmVolume;
		m_cnfCache.seVolume = configData.seVolume;
		m_cnfCache.voiceVolume = configData.voiceVolume;
		m_cnfCache.textSpeed = configData.textSpeed;
		m_cnfCache.isStaging = configData.isStaging;
	}

	//================================================================================
	// 関数
	//================================================================================

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="closeCall"></param>
	public void Open(Action closeCall)
	{
		// A null closeCall is allowed and is simply skipped when closing starts.
		base.onStartCloseEvent += (PopupBase obj) =>
		{
			if (closeCall != null)
			{
				closeCall();
			}
		};

		float value = 0f;

		// The array index doubles as eSliderType, so slider 0 is BGM, 1 is SE and 2 is Voice;
		// ParamTitle and ParamTitleNull must keep this same order.
		for (int arrayCnt = 0; arrayCnt < m_SoundSliders.Length; arrayCnt++)
		{
			// A fresh copy on each pass, because the lambda below would otherwise capture the
			// shared loop variable and every slider would report the index left over after the
			// loop.
			int idCnt = arrayCnt;
			// 値を取得		
			switch ((eSliderType)arrayCnt)
			{
				case eSliderType.BGM:
					value = (float)Global.GetPlayerConfigData().bgmVolume;
					break;
				case eSliderType.SE:
					value = (float)Global.GetPlayerConfigData().seVolume;
					break;
				case eSliderType.Voice:
					value = (float)Global.GetPlayerConfigData().voiceVolume;
					break;
			}

			// Volumes are stored as uint and shown as float. The callback sends the slider's new
			// value back to SliderValuChange together with this slider's index.
			m_SoundSliders[arrayCnt].Init(PopupGameOption.ParamTitle[arrayCnt], value, (float num) => { SliderValuChange(idCnt, num); }, PopupGameOption.ParamTitleNull[arrayCnt]);
		}

		// The handler is subscribed first, then the stored textSpeed enum value is passed to the
		// toggle group as a uint index.
		m_TextSpeedToggle.onValueChanged += onValueChanged;
		m_TextSpeedToggle.ResetChildReference((uint)Global.GetPlayerConfigData().textSpeed);

		// isStaging is a uint in the config and is converted to bool for the on/off slider.
		// Changes come back as a float through SliderValuChangeStaging.
		m_EffectSlider.Init(PopupGameOption.EFFECT_SLIDER_KEY, UtilMath.ToBoolean(Global.GetPlayerConfigData().isStaging), SliderValuChangeStaging, PopupGameOption.EFFECT_SLIDER_KEY_NULL);

		// Opens the base popup with an empty title and hands it OnClose as its callback.
		Open(string.Empty, OnClose);
	}

	/// <summary>
	/// スライダーの値が変わったとき
	/// </summary>
	/// <param name="id"></param>
	/// <param name="num"></param>
	private void SliderValuChange(int id, float num)
	{
		switch ((eSliderType)id)
		{
			case eSliderType.BGM:
				// The cast truncates the fraction; for example, a slider value of 7.9 stores 7.
				Global.GetPlayerConfigData().bgmVolume = (uint)num;
				break;
			case eSliderType.SE:
				Global.GetPlayerConfigData().seVolume = (uint)num;
				break;
			case eSliderType.Voice:
				Global.GetPlayerConfigData().voiceVolume = (uint)num;
				break;
		}

		// Reapplies the volumes from the config right away, so the player hears the change before
		// anything is saved.
		SoundManager.SetVolume();
	}

	/// <summary>
	/// スライダーの値が変わったとき
	/// </summary>
	/// <param name="num"></param>
	private void SliderValuChangeStaging(float num)
	{
		// The on/off slider sends a float; 1.0 stores 1 and 0.0 stores 0.
		Global.GetPlayerConfigData().isStaging = (uint)num;
	}


	/// <summary>
	/// トグルの値が変わった時
	/// </summary>
	/// <param name="value"></param>
	/// <param name="preValue"></param>
	/// <param name="id"></param>
	private void onValueChanged(bool value, bool preValue, int id)
	{
		// Only the toggle that turns on changes the setting; a call where value is false is
		// ignored. For example, value true, preValue false and id 2 store (eTextSpeed)2.
		if (value && !preValue)
		{
			Global.GetPlayerConfigData().textSpeed = (PlayerConfigData.eTextSpeed)id;
		}
	}

	/// <summary>
	/// 決定ボタンが押された時の処理
	/// </summary>
	/// <param name="num"></param>
	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);
		SoundManager.PlaySE(2u);

		// The work runs in a coroutine because the confirm path must wait for an asynchronous
		// save.
		StartCoroutine(ClickButtonCoroutine(num));
	}

	/// <summary>
	/// 決定ボタンが押された時の処理のコルーチン
	/// </summary>
	/// <param name="num"></param>
	private IEnumerator ClickButtonCoroutine(int num)
	{
		// 戻る
		if (num == 1)
		{
			// The flag is set by the save callback whatever isDone holds, and WaitUntil checks it
			// once per frame.
			bool isDataSave = false;
			Global.PlayerConfigDataSave((isDone) => { isDataSave = true; });
			yield return new WaitUntil(() => isDataSave == true);

			// キャッシュを現状のものに変更
			PlayerConfigData configData = Global.GetPlayerConfigData();
			// Moving the snapshot to the saved values means the restore in CloseCoroutine writes
			// those same values back instead of undoing them.
			m_cnfCache.bgmVolume = configData.bgmVolume;
			m_cnfCache.seVolume = configData.seVolume;
			m_cnfCache.voiceVolume = configData.voiceVolume;
			m_cnfCache.textSpeed = configData.textSpeed;
			m_cnfCache.isStaging = configData.isStaging;

			OnClose();

		}
		else
		{
			// サウンドの初期化を行う
			m_SoundSliders[(int)eSliderType.BGM].SliderValue = Global.GetPlayerConfigData().bgmVolume = PlayerConfigData.defBgmVolume;
			// Like the BGM line above, each chained assignment puts the default into both the
			// config and its slider so the UI matches the data. These defaults are not saved here,
			// and closing without confirming restores the snapshot.
			m_SoundSliders[(int)eSliderType.SE].SliderValue = Global.GetPlayerConfigData().seVolume = PlayerConfigData.defSeVolume;
			m_SoundSliders[(int)eSliderType.Voice].SliderValue = Global.GetPlayerConfigData().voiceVolume = PlayerConfigData.defVoiceVolume;
			m_EffectSlider.SliderValue = Global.GetPlayerConfigData().isStaging = PlayerConfigData.defIsStaging;
			// 文字速度を中に戻す
			Global.GetPlayerConfigData().textSpeed = PlayerConfigData.defTextSpeed;
			// Turns on the toggle whose index equals the default text speed's enum value.
			m_TextSpeedToggle.GetContent((int)PlayerConfigData.defTextSpeed).isOn = true;

			// Makes the default volumes audible at once.
			SoundManager.SetVolume();
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClose()
	{
		// Both close paths end here: OnClose is the callback given to the base Open, and the
		// confirm path calls it after saving.
		StartCoroutine(CloseCoroutine());
	}
	private IEnumerator CloseCoroutine()
	{
		// Copying the snapshot back before saving is what discards unconfirmed edits.
		Global.GetPlayerConfigData().isStaging = m_cnfCache.isStaging;
		Global.GetPlayerConfigData().textSpeed = m_cnfCache.textSpeed;
		Global.GetPlayerConfigData().bgmVolume = m_cnfCache.bgmVolume;
		Global.GetPlayerConfigData().seVolume = m_cnfCache.seVolume;
		Global.GetPlayerConfigData().voiceVolume = m_cnfCache.voiceVolume;

		bool isDataSave = false;
		Global.PlayerConfigDataSave((isDone) => { isDataSave = true; });
		// The volumes are reapplied, and Close runs, only after the save callback has fired.
		yield return new WaitUntil(() => isDataSave == true);

		//値を調整
		SoundManager.SetVolume();


		// UI消す
		Close();
	}
}
