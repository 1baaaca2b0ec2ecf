/*
 * Asks whether to extend a union-battle timer, showing the remaining extension count and the stone
 * cost with Yes and No buttons. Open fills the texts, passing a built-in default string with each
 * key to GlobalText.GetText, and turns on the screen touch guard. Every close path in this class
 * turns the guard off again. Yes and No each run their own callback before closing; the base close
 * action closes without calling either one.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class PopupUnionBattleTimeExtension : PopupBase
{
	// 定数
	private const string CONST_TXT_KEY_POPUP_TITLE = "unionbattle_extension_select_title";                 // タイトルキー文言
	private const string CONST_TXT_KEY_POPUP_MESSAGE = "unionbattle_extension_select_message";             // メッセージキー文言
	private const string CONST_TXT_KEY_POPUP_MESSAGE_WARNING = "unionbattle_extension_select_message_warning";             // メッセージ警告キー文言
	private const string CONST_TXT_KEY_POPUP_BUTTON_YES = "common_yes";           // ＹＥＳボタンキー文言
	private const string CONST_TXT_KEY_POPUP_BUTTON_NO = "common_no";             // ＮＯボタンキー文言

	// インスペクター >>>
	[Header("--訊息標籤")]
	[SerializeField]
	private Text m_MessageText = default;                   // メッセージテキスト
	[SerializeField]
	private Text m_WarningMessageText = default;                   // 警告メッセージテキスト
	[Header("--按鈕標籤")]
	[SerializeField]
	private Text m_YesButtonText = default;                 // ＹＥＳボタンテキスト
	[SerializeField]
	private Text m_NoButtonText = default;                  // ＮＯボタンテキスト
	// <<< インスペクター

	// 既定メッセージ
	private const string COSNT_DEFAULT_TXT_POPUP_MESSAGE = "敵軍來襲剩餘時間\n要延長<color=red>10分鐘</color>嗎？\n\n可延長回合數(剩餘{0}回合)\n消費戰刻石\u3000{1}個";
	private const string COSNT_DEFAULT_TXT_POPUP_MESSAGE_WARNING = "※如果在戰鬥中用盡剩餘時間，則無法取得獎勵。";

	private Action m_YesCallback;       // ＹＥＳボタンコールバック
	private Action m_NoCallback;        // ＮＯボタンコールバック

	/// <summary>
	/// 開く
	/// </summary>
	public void Open(Data_ExtensionData extensionData, Action yesCallback, Action noCallback)
	{
		// Texts and callbacks are set before the base Open runs.
		init(extensionData, yesCallback, noCallback);
		Open(GlobalText.GetText(CONST_TXT_KEY_POPUP_TITLE, "延長確認"), this.closePopup);   // タイトルを設定して開く
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="extensionData">延長情報</param>
	/// <param name="yesCallback">ＹＥＳボタンのコールバック</param>
	/// <param name="noCallback">ＮＯボタンのコールバック</param>
	private void init(Data_ExtensionData extensionData, Action yesCallback, Action noCallback)
	{
		// Turned on here and turned off only in closePopup.
		ScreenManager.touchGuardEnable = true;

		m_YesCallback = yesCallback;
		m_NoCallback = noCallback;

		// ボタンテキストを初期化
		m_YesButtonText.text = GlobalText.GetText(CONST_TXT_KEY_POPUP_BUTTON_YES, "是");
		m_NoButtonText.text = GlobalText.GetText(CONST_TXT_KEY_POPUP_BUTTON_NO, "否");

		// メッセージテキストを初期化

		// 文言取得
		m_MessageText.text = string.Format(GlobalText.GetText(CONST_TXT_KEY_POPUP_MESSAGE, COSNT_DEFAULT_TXT_POPUP_MESSAGE), extensionData.RemainingExtensionCount, extensionData.UseStoneCount);
		m_WarningMessageText.text = string.Format(GlobalText.GetText(CONST_TXT_KEY_POPUP_MESSAGE_WARNING, COSNT_DEFAULT_TXT_POPUP_MESSAGE_WARNING));

		gameObject.SetActive(true);
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	private void closePopup()
	{
		ScreenManager.touchGuardEnable = false;
		SoundManager.PlaySE(6);
		Close();
	}

	/// <summary>
	/// ＹＥＳボタンを押した時
	/// </summary>
	public void OnClickYesButton()
	{
		// Both buttons pass 0 to the base handler. The callback runs before closePopup, so it runs
		// while the popup is still open.
		this.OnClickButton(0);
		if (m_YesCallback != null)
		{
			m_YesCallback();
		}
		// Yes also gets the close sound and turns off the touch guard.
		this.closePopup();
	}

	/// <summary>
	/// ＮＯボタンを押した時
	/// </summary>
	public void OnClickNoButton()
	{
		this.OnClickButton(0);
		if (m_NoCallback != null)
		{
			m_NoCallback();
		}
		this.closePopup();
	}
}
