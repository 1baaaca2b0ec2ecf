/*
 * Shows a scrollable message with either yes and no buttons or one centre button. On destruction
 * it runs the yes callback or the close callback, chosen by the recorded close type. Yes and Ok
 * record Enter, while No and ClosePopup record Close, which is also the default when no button was
 * clicked. The scroll sound effect is off in Open and on every click, and is turned on at OpenEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupDataConfirm : PopupBase 
{
	/// <summary>
	/// ポップアップで表示するボタンのタイプ
	/// </summary>
	public enum eButtonType
	{
		BOTH   = 1,       // 「はい」と「いいえ」の2つのボタン表示
		CENTER = 2,       // 「中央」にボタン1つ
	}

	/// <summary>
	/// BUTTON TYPE CHANGE
	/// 「はい「不可の場合」と「不可」のボタン表示
	/// 色違い
	/// </summary>
	public enum eYesBtnType
	{
		RED = 1,
		GREEN = 2,
	};

	public enum eCloseType
	{
		Close = 0,
		Enter,
	}

	private eCloseType m_CloseType;

	//------------------------------------------------------------------
	/**
	エラー確認用メッセージポップアップ
	 */
	private System.Action m_OnCloseCallback = null;
	private System.Action m_OnYesCallback = null;
	[SerializeField]
	private Text m_MessageLbl    = null;
	[SerializeField]
	private GameObject[] m_Buttons = null;
	[SerializeField]
	private ScrollRect m_ScrollRect = null;
	[SerializeField]
	private UtilScrollRectSe m_ScrollRectSe = null;
	[SerializeField]
	private SwitchObject m_YesBtnSwitch = null;

	/// <summary>
	/// ポップアップオープン
	/// </summary>
	public void Open(string title, string message, int btnType, int yesBtnType, System.Action onYesCallback = null, System.Action onCloseCallback = null )
	{
		m_ScrollRectSe.ActiveSe = false;
		m_MessageLbl.text = message;

		// BOTH shows buttons 0 and 2 and CENTER only button 1; any other value leaves them as they
		// were.
		if ( m_Buttons != null )
		{
			for ( int i = 0; i < m_Buttons.Length; ++i )
			{
				switch ( (eButtonType)btnType )
				{
					case eButtonType.BOTH:
						if ( i == 0 || i == 2 )
						{
							m_Buttons[i].SetActive( true );
						}
						else
						{
							m_Buttons[i].SetActive( false );
						}
						break;
					case eButtonType.CENTER:
						if ( i == 1 )
						{
							m_Buttons[i].SetActive( true );
						}
						else
						{
							m_Buttons[i].SetActive( false );
						}
						break;
					default:
						break;
				}
			}
		}

		// ボタンYesの色変更
		m_YesBtnSwitch.isOn = yesBtnType == (int)eYesBtnType.RED ? true : false;

		// コールバック

		if ( onYesCallback != null )
		{
			// Only replaced when given, so passing null keeps a callback from an earlier Open.
			m_OnYesCallback = onYesCallback;
		}

		if ( onCloseCallback != null )
		{
			m_OnCloseCallback = onCloseCallback;
		}

		// In Unity's normalized scroll position 1 is the top, so each open starts at the top of
		// the message.
		m_ScrollRect.verticalNormalizedPosition = 1f;

		// ポップアップオープン演出開始
		this.gameObject.SetActive( true );

		// The window's own close action acts as the no button.
		this.Open( title, OnClickNo );

	}

	public void OnClickYes()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(2);
		this.m_CloseType = eCloseType.Enter;
		this.Close();
	}

	/// <summary>
	/// Unlike the no button, Ok records Enter and so runs the yes callback.
	/// </summary>
	public void OnClickOk()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE( 3 );

		this.m_CloseType = eCloseType.Enter;
		this.Close();
	}

	public void OnClickNo()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(3);
		this.m_CloseType = eCloseType.Close;
		this.Close();
	}

	public void ClosePopup()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(6);
		this.m_CloseType = eCloseType.Close;
		this.Close();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

		switch( this.m_CloseType )
		{
			case eCloseType.Close:
				if ( this.m_OnCloseCallback != null )
				{
					this.m_OnCloseCallback();
				}
				break;
			case eCloseType.Enter:
				if ( this.m_OnYesCallback != null )
				{
					this.m_OnYesCallback();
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

}
