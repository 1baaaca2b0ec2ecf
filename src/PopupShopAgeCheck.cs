/*
 * Shows an age selection popup. A button stores its index and marks the close as Enter; the close
 * action marks it as Close. After destruction, OnDestroy raises the touch guard and passes the
 * index to the click callback for Enter, or runs the close callback for Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupShopAgeCheck : PopupBase
{
	//===================================================================================
	// Public Types
	//===================================================================================
	// 終了種類
	private enum eCloseType
	{
		/// <summary>
		/// Close is the default value, so destruction without any button press runs the close
		/// callback.
		/// </summary>
		Close,
		Enter,
	}

	//===================================================================================
	// Private Attribute
	//===================================================================================
	private eCloseType m_CloseType;
	private System.Action<int> m_OnClickCallback;
	private System.Action m_OnCloseCallback;
	/// <summary>
	/// Set only by AgeSelectBtn and passed to m_OnClickCallback in OnDestroy.
	/// </summary>
	private int m_Index;			// ボタンのインデックス（0～3）

	//===================================================================================
	// Public Interface
	//===================================================================================
	/// <summary>
	/// Open
	/// </summary>
	/// <param name="title">Title.</param>
	public void Open(string title, System.Action<int> onClickCallback, System.Action onCloseCallback = null)
    {
        // コールバック登録
        m_OnClickCallback = onClickCallback;
		// A null argument leaves any close callback stored by an earlier Open in place.
		if (onCloseCallback != null) 
		{
			m_OnCloseCallback = onCloseCallback;
		}

        // 表示
        this.gameObject.SetActive(true);
		// The popup's own close action goes through ClosePopup, which marks the close as Close.
		Open(title, ClosePopup);
    }

	/// <summary>
	/// ボタン押したとき（本来はEnableでやりたいのだがうまくできなかったのでここで）
	/// </summary>
	/// <param name="index">Index.</param>
	public void AgeSelectBtn(int index)
	{
		// SE再生
		SoundManager.PlaySE(2);

		// インデックスを保存しておく
		m_Index = index;

        // コールバック登録
        m_CloseType = eCloseType.Enter;

        // The stored index is acted on only when the object is destroyed, not here.
        Close();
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

		// Callbacks run from OnDestroy, after the base class's destruction handling.
		switch (m_CloseType)
		{
		case eCloseType.Enter:
			{
				if (m_OnClickCallback != null)
				{
					// The touch guard is raised before the click callback and is not lowered in
					// this class.
					ScreenManager.touchGuardEnable = true;
					m_OnClickCallback(m_Index);
				}
				break;
			}

		case eCloseType.Close:
			{
				if (m_OnCloseCallback != null)
				{
					m_OnCloseCallback();
				}
				break;
			}

		default:
			{
				break;
			}
		}
	}
}
