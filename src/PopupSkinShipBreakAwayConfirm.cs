/*
 * Shows a yes/no confirmation with a message. OnClickYes marks the close as Enter; ClosePopup
 * marks it as Close. After destruction, OnDestroy raises the touch guard and runs the callback
 * only for Enter.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSkinShipBreakAwayConfirm : PopupBase 
{
	//===================================================================================
	// Public Types
	//===================================================================================
	// 終了種類
	private enum eCloseType
	{
		/// <summary>
		/// Close is the default value, so destruction without OnClickYes skips the callback.
		/// </summary>
		Close,
		Enter,
	}

	//===================================================================================
	// Private Mono-Inspector
	//===================================================================================
	[SerializeField]
	private Text m_Message;

	//===================================================================================
	// Private Attribute
	//===================================================================================
	private eCloseType m_CloseType;
	[SerializeField]
	private System.Action m_OnClickCallback;

	//===================================================================================
	// Public Interface
	//===================================================================================
	/// <summary>
	/// Open
	/// </summary>
	/// <param name="title">Title.</param>
	public void Open(string title, string message, System.Action onClickCallback)
    {
        // コールバック登録
		if (onClickCallback != null)
		{
			// A null argument keeps any callback stored by an earlier Open.
			m_OnClickCallback = onClickCallback;
		}

		m_Message.text = message;

        // 表示
        this.gameObject.SetActive(true);
		// The popup's own close action counts as declining.
		Open(title, ClosePopup);
    }

	/// <summary>
	/// ボタン押したとき
	/// </summary>
	public void OnClickYes()
	{
		// ボタンSE再生
		SoundManager.PlaySE(2);

		// Recorded before Close so that OnDestroy knows to run the callback.
		m_CloseType = eCloseType.Enter;

		Close();
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		// SE再生
		SoundManager.PlaySE(3);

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

		// Declining or any other close leaves the callback uncalled.
		if (m_OnClickCallback != null && m_CloseType == eCloseType.Enter)
		{
			// The touch guard is raised before the callback and is not lowered in this class.
			ScreenManager.touchGuardEnable = true;
			m_OnClickCallback();
		}
	}
}
