/*
 * Shows a card name and runs the end callback when the popup is destroyed, however it was closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSkinShipBreakAwayList : PopupBase 
{
	//===================================================================================
	// Private Mono-Inspector
	//===================================================================================
	[SerializeField]
	private Text m_CardNameLbl;

	//===================================================================================
	// Private Attribute
	//===================================================================================
	private System.Action m_EndCallback;

	//===================================================================================
	// Public Interface
	//===================================================================================
	/// <summary>
	/// Open
	/// </summary>
	/// <param name="title">Title.</param>
	public void Open(string title, string cardName, System.Action endCallback)
    {
		m_CardNameLbl.text = cardName;
		// Stored for OnDestroy, which calls it whenever it is non-null.
		m_EndCallback = endCallback;

		// Called once on every Open, before the popup is shown.
		ScreenManager.LoadingSubCount();

        // 表示
        Open(title, () => ClosePopup());
    }

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		// SE再生
		SoundManager.PlaySE(6);

        // There is no close type here; every close leads to the same end callback.
        Close();
	}

	//----------------------------------------------------------------------------------
	// Protected Implementation
	//----------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		// 継承元OnDestroy実行
		base.OnDestroy();

		// Runs after the base class's destroy handling.
		if (m_EndCallback != null)
		{
			m_EndCallback();
		}
	}
}
