/*
 * Shows the terms of service in an embedded web view, with a checkbox that turns the Yes button on
 * and off. Open resets both switches to off and opens the popup; if WebviewManager has a domain,
 * it creates a web view between two marker transforms and loads the page. Either button deletes
 * the web view before closing. The Yes callback runs in OnDestroy, and only after a Yes press.
 */
using UnityEngine;
using System;

/// <summary>
/// ゲーム内のWebviewを表示するポップアップ
/// </summary>
public class PopupTermsOfService : PopupBase
{
	// 定数
	private static readonly string TERMS_OF_SERVICE_URL = "/webview/tos/agreement.html";	// 利用規約のURLのパス終端

	// ヘッダー
	// --TopLeft.
	[Header("--TopLeft")]
	[SerializeField]
	private Transform m_RectTopLeft = default;
	// --BottomRight.
	[Header("--BottomRight")]
	[SerializeField]
	private Transform m_RectBottomRight = default;
	// --核取方塊.
	[Header("--核取方塊")]
	[SerializeField]
	private SwitchObject m_CheckBox = default;
	// --切換Yes按鈕.
	[Header("--切換Yes按鈕")]
	[SerializeField]
	private SwitchObject m_YesButtonSwitchObject = default;

	enum eCloseType
	{
		Close,
		Enter,
	}

	/// <summary>
	/// Stays Close unless OnYesClick runs, so every other way out skips the Yes callback.
	/// </summary>
	private eCloseType m_CloseType = eCloseType.Close;

	// 変数
	private Action m_YesCallback;				// Yesボタンを押した時のコールバック

	/// <summary>
	/// 開く
	/// </summary>
	public void Open(Action OnYesCallback)
	{
		m_YesCallback = OnYesCallback;
		m_CheckBox.isOn = false;
		m_YesButtonSwitchObject.isOn = false;

		this.gameObject.SetActive(true);
		Open(GlobalTextID.TERMS_OF_SERVICE_POPUP_TITLE, OnClosePopup);

		// ドメインを確認
		string domain = WebviewManager.Domain;
		// Without a domain the popup closes at once and no web view is created.
		if (string.IsNullOrEmpty(domain))
		{
			OnClosePopup();		// ドメインを取得できなかったらポップアップを閉じる
			return;
		}

		// ローカルで開く用のWebViewを作成
		WebviewManager.Instance.CreateBuiltIn(this.m_RectTopLeft.localPosition, this.m_RectBottomRight.localPosition, GlobalTextID.TERMS_OF_SERVICE_POPUP_TITLE);
		WebviewManager.Instance.DirectLoadUrl("https://terms.example/service.html");
	}

	/// <summary>
	/// ポップアップ閉じるボタンクリック時
	/// </summary>
	public void OnClosePopup()
	{
		SoundManager.PlaySE(3u);
		m_CloseType = eCloseType.Close;
		WebviewManager.Instance.Delete();
		Close();
	}

	/// <summary>
	/// Yesボタンを押した時
	/// </summary>
	public void OnYesClick()
	{
		SoundManager.PlaySE(2u);
		m_CloseType = eCloseType.Enter;
		WebviewManager.Instance.Delete();
		Close();
	}

	/// <summary>
	/// チェックボックスをクリック
	/// </summary>
	public void OnCheckBoxClick()
	{
		SoundManager.PlaySE(1u);
		// Both are flipped together; because Open sets both to off, they always match.
		m_CheckBox.isOn = !m_CheckBox.isOn;
		m_YesButtonSwitchObject.isOn = !m_YesButtonSwitchObject.isOn;
	}

	/// <summary>
	/// Behaviourを破棄時
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_CloseType == eCloseType.Enter)
		{
			if (m_YesCallback != null)
			{
				m_YesCallback();
			}
		}
	}
}
