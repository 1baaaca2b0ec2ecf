/*
 * Shows a scrollable message popup with data-transfer choices. Each button records which choice
 * was made and closes, and the matching callback runs only when the object is destroyed. Closing
 * without pressing a button leaves the choice at its default, Close. The scroll sound is off while
 * opening and after any button, and comes on once opening ends.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PopupTakeOver : PopupBase
{
	private enum eClickType
	{
		Close,
		DataSet,
		DataConnect,
	}
	/// <summary>
	/// Defaults to Close, so destruction without any button press still runs the close callback.
	/// </summary>
	private eClickType m_ClickType;
	[SerializeField]
	private Text m_MessageLbl = null;
	[SerializeField]
	ScrollRect m_ScrollRect = null;
	[SerializeField]
	private UtilScrollRectSe m_ScrollRectSe = null;	// スクロールした時のSe用のBehaviour

	System.Action m_OnDataSetCallback;
	System.Action m_OnDataConnectCallback;
	System.Action m_OnCloseCallback;

	/** @brief　- Public : 画面を開ける処理 [説明：外部から画面を開け、メッセージを設定する処理]
	 * @param[out] message					- ポップアップで表示するメッセージ
	 */
	public void Open(string title, string message, System.Action onDataSetCallback, System.Action onDataConnectCallback, System.Action onCloseCallback=null)
	{
		// Keeps the scroll sound quiet during the opening animation; OpenEnd turns it back on.
		m_ScrollRectSe.ActiveSe = false;

		m_MessageLbl.text = message;
		//onDataSetCallback
		if (onDataSetCallback != null)
		{
			// A null argument keeps whatever callback an earlier Open stored.
			m_OnDataSetCallback = onDataSetCallback;
		}
		//onDataConnectCallback
		if (onDataConnectCallback != null)
		{
			m_OnDataConnectCallback = onDataConnectCallback;
		}
		//onCloseCallback
		if (onCloseCallback != null)
		{
			m_OnCloseCallback = onCloseCallback;
		}

		// In ScrollRect's normalized position, 1 is the top, so each open starts at the head of
		// the message.
		m_ScrollRect.verticalNormalizedPosition = 1.0f;

		gameObject.SetActive(true);
		// The base close action goes through OnClosePopup, which gives the close sound and the
		// Close choice.
		Open(title, OnClosePopup);
	}

	#region データ移行処理

	/** @brief　- Public : 引き継ぎボタンクリック時 [説明：引き継ぎボタンクリック時の処理]
	 */
	public void OnClickDataSet()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(2u);
		m_ClickType = eClickType.DataSet;
		Close();
	}

	#endregion データ移行処理

	#region データ変換処理

	/** @brief　- Public : 引き継ぎボタンクリック時 [説明：引き継ぎボタンクリック時の処理]
	 */
	public void OnClickDataConnect()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(2u);
		m_ClickType = eClickType.DataConnect;
		Close();
	}
	#endregion データ変換処理


	#region 公開処理

	/** @brief　- Public : ポップアップ閉じるボタンクリック時 [説明：「ポップアップ閉じるボタンクリック時の処理]
	 */
	public void OnClosePopup()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(3u);
		m_ClickType = eClickType.Close;
		Close();
	}
	#endregion 公開処理

	#region beahviour処理

	/** @brief　- Protect/Override : 破棄した時の処理 [説明：（リフレクションではない）ゲームオブジェクトを破棄した時の処理]
	 */
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The chosen callback runs after the base cleanup, so it fires once the popup is gone.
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
			case eClickType.DataSet:
				{
					if (m_OnDataSetCallback != null)
					{
						m_OnDataSetCallback();
					}
				}
				break;
			case eClickType.DataConnect:
				{
					if (m_OnDataConnectCallback != null)
					{
						m_OnDataConnectCallback();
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
		m_ScrollRectSe.ActiveSe = true;
	}
	#endregion beahviour処理
}
