/*
 * Shows the total, paid and unpaid counts with group separators. Closing marks the close type as
 * Close. OnDestroy runs the close callback when that type is Close, which is also the default.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupShopStoneBreakDown : PopupBase 
{
	//===================================================================================
	// Public Types
	//===================================================================================
	// 終了種類
	private enum eCloseType
	{
		/// <summary>
		/// Close is the default value, so the close callback runs on destruction even without
		/// ClosePopup.
		/// </summary>
		Close,
		Enter,
	}

	//===================================================================================
	// Private Mono-Inspector
	//===================================================================================
	[SerializeField]
	private Text m_TotalCountLbl;

	[SerializeField]
	private Text m_PayCountLbl;

	[SerializeField]
	private Text m_NotPayCountLbl;

	//===================================================================================
	// Private Attribute
	//===================================================================================
	private eCloseType m_CloseType;
	private System.Action m_OnCloseCallback;

	//===================================================================================
	// Public Interface
	//===================================================================================
	/// <summary>
	/// Open
	/// </summary>
	/// <param name="title">Title.</param>
	public void Open(string title, int totalCount,int payCount,int notPayCount, System.Action onCloseCallback = null)
	{
		// UIに値代入
		m_TotalCountLbl.text = totalCount.ToString("#,0");
		// Example: 1500 is shown as "1,500".
		m_PayCountLbl.text = payCount.ToString("#,0");
		m_NotPayCountLbl.text = notPayCount.ToString("#,0");

		// A null argument leaves any callback stored by an earlier Open in place.
		if (onCloseCallback != null)
		{
			m_OnCloseCallback = onCloseCallback;
		}

		// 表示開始
		this.gameObject.SetActive(true);
		// The popup's own close action goes through ClosePopup.
		Open(title, ClosePopup);
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		// SE再生
		SoundManager.PlaySE(6);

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

		// The stored callback runs only here, after destruction, and only for the Close type.
		if (m_CloseType == eCloseType.Close)
		{
			if (m_OnCloseCallback != null)
			{
				m_OnCloseCallback();
			}
		}
	}
}
