/*
 * Collects a player ID and a migration code for account linking. The link button starts disabled;
 * OnValueChanged tidies the code field and then enables the button only when both fields hold
 * text. A button press records the choice and closes. The close or link callback runs in
 * OnDestroy, and the link callback gets both field texts as they are at that moment.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PopupTakeOverDatalink : PopupBase
{
	private enum eClickType
	{
		Close,
		Datalink,
	}
	private eClickType m_ClickType;
	[SerializeField]
	private InputField m_PlayerIDInputField = null;
	[SerializeField]
	private InputField m_MigrationCodeInputField = null;

	[SerializeField]
	private Image m_DataLinkBtnImg;
	[SerializeField]
	private Button m_DataLinkButton;

	System.Action<string,string> m_OnDatalinkCallback;
	System.Action m_OnCloseCallback;

	[SerializeField]
	private UnityUIAtlas	m_CommonUIAtlas;
	/// <summary>
	/// Sprite names in m_CommonUIAtlas for the enabled and disabled look of the link button.
	/// </summary>
	private const string OK_BTN_ON_NAME = "com_btn_m_off_green";
	private const string OK_BTN_OFF_NAME = "com_btn_m_gray";

	/** @brief　- Public : 画面を開ける処理 [説明：外部から画面を開け、ユーザーIDと移行コードの入力欄を設定する処理]
	 */
	public void Open(System.Action<string,string> onDatalinkCallback, System.Action onCloseCallback=null)
	{
		//onDatalinkCallback
		if (onDatalinkCallback != null)
		{
			// A null argument keeps any callback stored by an earlier Open.
			m_OnDatalinkCallback = onDatalinkCallback;
		}
		//onCloseCallback
		if (onCloseCallback != null)
		{
			m_OnCloseCallback = onCloseCallback;
		}

		// Starts disabled, since the fields are only checked when a value changes.
		dataLinkButtonEnable(false);

		gameObject.SetActive(true);
		Open("帳號繼承", OnClosePopup);
	}

	private void dataLinkButtonEnable(bool isEnable)
	{
		if(isEnable)
		{
			m_DataLinkBtnImg.SetSprite(m_CommonUIAtlas.GetSprite(OK_BTN_ON_NAME));
			// The sprite and Button.enabled change together, so the look and the clickability stay
			// in step.
			m_DataLinkButton.enabled = true;
		}
		else
		{
			m_DataLinkBtnImg.SetSprite(m_CommonUIAtlas.GetSprite(OK_BTN_OFF_NAME));
			m_DataLinkButton.enabled = false;
		}
	}

	public void OnValueChanged()
	{
		if( ! string.IsNullOrEmpty(m_MigrationCodeInputField.text))
		{
			// The code is tidied before the check: it goes through Global.GetNewLineReplace with a
			// space, then its ends are trimmed and letters upper-cased, so " ab12 " becomes
			// "AB12".
			string formatText = Global.GetNewLineReplace(m_MigrationCodeInputField.text, " ");
			m_MigrationCodeInputField.text = formatText.Trim().ToUpper();
		}


		// A code that trims to empty also disables the button.
		if (string.IsNullOrEmpty(m_PlayerIDInputField.text) || string.IsNullOrEmpty(m_MigrationCodeInputField.text))
		{
			dataLinkButtonEnable(false);
		}
		else
		{
			dataLinkButtonEnable(true);
		}
	}

	/** @brief　- Public : 引き継ぎボタンクリック時 [説明：引き継ぎボタンクリック時の処理]
	 */
	public void OnClickDatalink()
	{
		SoundManager.PlaySE(2u);
		m_ClickType = eClickType.Datalink;
		Close();
	}

	/** @brief　- Public : ポップアップ閉じるボタンクリック時 [説明：「ポップアップ閉じるボタンクリック時の処理]
	 */
	public void OnClosePopup()
	{
		SoundManager.PlaySE(3u);
		m_ClickType = eClickType.Close;
		Close();
	}

	/** @brief　- Protect/Override : 破棄した時の処理 [説明：（リフレクションではない）ゲームオブジェクトを破棄した時の処理]
	 */
	protected override void OnDestroy()
	{
		base.OnDestroy();
		switch (m_ClickType)
		{
			case eClickType.Close:
				{
					if (m_OnCloseCallback != null)
					{
						m_OnCloseCallback();
					}
				}
				break;
			case eClickType.Datalink:
				{
					if (m_OnDatalinkCallback != null)
					{
						// The texts are read here, after closing, so the callback gets the tidied
						// code.
						string playerId = m_PlayerIDInputField.text;
						string accessCode = m_MigrationCodeInputField.text;
						m_OnDatalinkCallback(playerId, accessCode);
					}
				}
				break;
			default:
				break;
		}
	}

	public override void OpenEnd()
	{
		base.OpenEnd();
	}
}
