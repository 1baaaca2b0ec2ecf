/*
 * Shows one or two message lines with a chosen button layout and a red or green yes button, then
 * runs a callback when the popup object is destroyed. Each click handler records a close type
 * before closing. OnDestroy reads it to call the yes callback for Enter or the close callback for
 * Close. The field defaults to Close, so destruction without a click runs the close callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCommonConfirmMessage : PopupBase 
{
	/**
	エラー確認用メッセージポップアップ
	 */
	private System.Action m_OnCloseCallback = null;
	private System.Action m_YesCallback = null;
	[SerializeField]
	private Text m_MessageLbl1 = null;
	[SerializeField]
	private Text m_MessageLbl2 = null;
	[SerializeField]
	private GameObject[] m_ButtonObjs = null;
	[SerializeField]
	private GameObject m_TouchObj = null;
	[SerializeField]
	private SwitchObject m_SwitchYesBtnObj = null;
	[SerializeField]
	private Image m_WindowImage = null;

	/// <summary>
	/// ポップアップで表示するボタンのタイプ
	/// </summary>
	public enum eButtonType
	{
		NONE = 1,       // ボタンなし（touchガードを入れる）
		BOTH = 2,       // 「はい」と「いいえ」の2つのボタン表示
		CENTER = 3,     // 「中央」にボタン1つ
	}

	/// <summary>
	/// BUTTON TYPE CHANGE 
	/// 「はい「不可の場合」と「不可」のボタン表示
	/// 色違い
	/// </summary>
	public enum eYesBtnType
	{
		RED  = 1,
		GREEN = 2,
		NONE  = 3,
	};

	//------------------------------------------------------------------
	// 
	// --- Public Functions ---
	// 

	/// <summary>
	/// メッセージポップアップオープン
	/// </summary>
	public void Open(string title, string message1, string message2 = null, int buttonType = (int)eButtonType.NONE, System.Action onCloseCallback = null, System.Action onYesCallback = null, int yesBtnType = (int)eYesBtnType.RED)
	{
		// メッセージ設定
		m_MessageLbl1.text = message1;
		if (m_MessageLbl2 != null)
		{
			m_MessageLbl2.text = message2;
		}

		// Layout by index: BOTH shows buttons 0 and 2, CENTER only button 1, and NONE hides all
		// and turns on the touch object. Other values leave the buttons as they were, and with an
		// empty array the touch object is not changed.
		if ( m_ButtonObjs != null )
		{
			for( int i = 0; i < m_ButtonObjs.Length; ++i )
			{
				switch ((eButtonType)buttonType)
				{
					case eButtonType.NONE:
						m_ButtonObjs[i].gameObject.SetActive(false);
						m_TouchObj.SetActive(true);
						break;
					case eButtonType.BOTH:
						if (i == 0 || i == 2)
						{
							m_ButtonObjs[i].gameObject.SetActive(true);
						}
						else
						{
							m_ButtonObjs[i].gameObject.SetActive(false);
						}
						m_TouchObj.SetActive(false);
						break;
					case eButtonType.CENTER:
						if (i == 1)
						{
							m_ButtonObjs[i].gameObject.SetActive(true);
						}
						else
						{
							m_ButtonObjs[i].gameObject.SetActive(false);
						}
						m_TouchObj.SetActive(false);
						break;
					default:
						break;
				}
			}
		}

		// ボタンYesの色変更
		if( m_SwitchYesBtnObj != null )
		{
			// A yesBtnType of 0 hides the switch; RED turns it on and any other non-zero value
			// turns it off.
			m_SwitchYesBtnObj.gameObject.SetActive(yesBtnType != 0);
			m_SwitchYesBtnObj.isOn = yesBtnType == (int)eYesBtnType.RED ? true : false;
		}

		// コールバック

		if (onCloseCallback != null)
		{
			// Callbacks are only replaced when given, so a reused popup keeps earlier ones when
			// null is passed.
			m_OnCloseCallback = onCloseCallback;
		}
		if (onYesCallback != null)
		{
			m_YesCallback = onYesCallback;
		}

		// ポップアップオープン演出開始
		this.gameObject.SetActive(true);

		this.Open(title, ClosePopup);

	}

	public void OnClickNo()
	{
		SoundManager.PlaySE(3);
		this.m_CloseType = eCloseType.Close;
		this.Close();
	}

	/// <summary>
	/// Records Close, not Enter, so it leads to the close callback rather than the yes callback.
	/// </summary>
	public void OnClickOk()
	{
		SoundManager.PlaySE(3);

		this.m_CloseType = eCloseType.Close;
		this.Close();
	}

	public void ClosePopup()
	{

		SoundManager.PlaySE(6);
		this.m_CloseType = eCloseType.Close;
		this.Close();
	}

	public void OnClickYes()
	{
		SoundManager.PlaySE(2);
		this.m_CloseType = eCloseType.Enter;
		this.Close();
	}

	private enum eCloseType
	{
		Close = 0,
		Enter,
	}

	private eCloseType m_CloseType;

	//------------------------------------------------------------------
	// 
	// --- Private Functions ---
	// 

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.m_CloseType == eCloseType.Enter)
		{
			if ( this.m_YesCallback != null )
			{
				// The touch guard is switched on before the yes callback runs.
				ScreenManager.touchGuardEnable = true;
				this.m_YesCallback();
			}
		}
		else
		{
			if ( this.m_CloseType == eCloseType.Close )
			{
				if ( this.m_OnCloseCallback != null )
				{
					this.m_OnCloseCallback();
				}
			}
		}
	}

	public void SetWindowsRaycast( bool _isActive )
	{
		m_WindowImage.raycastTarget = _isActive;
	}

}
