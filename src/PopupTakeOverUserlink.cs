/*
 * Shows the current player ID and access token from Global in two read-only input fields, and
 * closes with the close sound when dismissed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PopupTakeOverUserlink : PopupBase
{
	private enum eClickType
	{
		Close,
	}
	private eClickType m_ClickType;
	[SerializeField]
	private InputField m_PlayerIDInputField = null;
	[SerializeField]
	private InputField m_MigrationCodeInputField = null;

	System.Action m_OnCloseCallback;

	/** @brief　- Public : 画面を開ける処理 [説明：外部から画面を開け、ユーザーIDと移行コードのデータを設定する処理]
	 */
	public void Open(System.Action onCloseCallback=null)
	{
		m_PlayerIDInputField.text = Global.PlayerId.ToString();
		// Disabling the InputField component stops editing while the text stays on screen.
		m_PlayerIDInputField.enabled = false;

		m_MigrationCodeInputField.text = Global.GetPlayerConfigData().ixnetecAccessToken;
		m_MigrationCodeInputField.enabled = false;

		//onCloseCallback
		if (onCloseCallback != null)
		{
			m_OnCloseCallback = onCloseCallback;
		}
		gameObject.SetActive(true);
		// Closing through the base close action also goes through OnClosePopup.
		Open("繼承碼資訊", OnClosePopup);
	}

	/** @brief　- Public : ポップアップ閉じるボタンクリック時 [説明：「ポップアップ閉じるボタンクリック時の処理]
	 */
	public void OnClosePopup()
	{
		SoundManager.PlaySE(3u);
		m_ClickType = eClickType.Close;
		Close();
	}

	public override void OpenEnd()
	{
		base.OpenEnd();
	}
}
