/*
 * Shows a story name with yes and close choices. Each choice records a close type and closes.
 * OnDestroy runs the yes callback (with the touch guard raised) for Enter, or the end callback for
 * Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSkinShipReleaseStoryList : PopupBase 
{
	//===================================================================================
	// Public Types
	//===================================================================================
	// 終了種類
	private enum eCloseType
	{
		/// <summary>
		/// Close is the default value, so destruction without a choice runs the end callback.
		/// </summary>
		Close,
		Enter,
	}

	//===================================================================================
	// Private Mono-Inspector
	//===================================================================================
	[SerializeField]
	private Text m_StoryNameLbl;

	//===================================================================================
	// Private Attribute
	//===================================================================================
	private eCloseType m_CloseType;
	private System.Action m_YesCallback;
	private System.Action m_EndCallback;

	//===================================================================================
	// Public Interface
	//===================================================================================
	/// <summary>
	/// Open
	/// </summary>
	/// <param name="title">Title.</param>
	public void Open(string title, string cardName, System.Action yesCallback, System.Action endCallback)
    {
		// The cardName argument fills the story name label.
		m_StoryNameLbl.text = cardName;
		m_YesCallback = yesCallback;
		m_EndCallback = endCallback;

		// Called once on every Open, before the popup is shown.
		ScreenManager.LoadingSubCount();

		// Open処理
		Open(title, ClosePopup);
    }

	/// <summary>
	/// 「はい」でポップアップを閉じる
	/// </summary>
	public void YesPopup()
	{
		// SE再生
		SoundManager.PlaySE(2);

		// Recorded so that OnDestroy runs the yes callback instead of the end callback.
		m_CloseType = eCloseType.Enter;

		Close();
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		// SE再生
		SoundManager.PlaySE(6);

		// The popup's own close action also lands here.
		m_CloseType = eCloseType.Close;

		Close();
	}

	//----------------------------------------------------------------------------------
	// Protected Implementation
	//----------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		// 継承元OnDestroy実行
		base.OnDestroy();

		// Exactly one of the two callbacks runs, and only after destruction.
		if (m_CloseType == eCloseType.Enter)
		{
			if (m_YesCallback != null)
			{
				ScreenManager.touchGuardEnable = true;
				m_YesCallback();
			}
		}
		else if(m_CloseType == eCloseType.Close)
		{
			if (m_EndCallback != null)
			{
				m_EndCallback();
			}
		}
	}
}
