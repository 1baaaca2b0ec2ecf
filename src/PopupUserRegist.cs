/*
 * Collects a user name, nickname, and birthday month and day for registration. Each text change
 * turns line breaks into spaces and clears a month or day that is not a number. The OK button is
 * enabled only when both trimmed names fall within the configured length limits. Enter validates
 * the birthday, records Enter as the close type and closes. The stored callback is invoked from
 * OnDestroy only in that case, with the two names and a four-character month-day string;
 * ClosePopup sets the close type to Close, so the callback is skipped.
 */
using UnityEngine;
using System;
using Firebase.Analytics;

/// <summary>
/// ユーザー登録ポップアップ
/// </summary>
public class PopupUserRegist : PopupBase
{
	private enum eCloseType
	{
		Close,
		Enter
	}

	#region MemberVariables

	/// <summary>
	/// Decides in OnDestroy whether the registration callback fires; only Enter makes it fire.
	/// </summary>
	private eCloseType m_CloseType = eCloseType.Close;

	private Action<string, string, string> m_OnClickCallback;

	#endregion

	#region SerializeField

	[SerializeField] private UnityEngine.UI.InputField m_UserNameInputField;
	[SerializeField] private UnityEngine.UI.InputField m_NickNameInputField;
	[SerializeField] private UnityEngine.UI.InputField m_BirthDayMonthInputField;
	[SerializeField] private UnityEngine.UI.InputField m_BirthDayDayInputField;
	[SerializeField] private UnityEngine.UI.Image m_OkBtnImg;
	[SerializeField] private UnityEngine.UI.Text m_OkLbl;
	[SerializeField] private UnityEngine.UI.Button m_OkBtnComponent;
	[SerializeField] private UnityUIAtlas m_CommonUIAtlas;

	#endregion

	#region Const

	private const int USERNAME_INVALID_MIN_NAME_LENGTH = 1;			// USERNAME最小長度
	private const int USERNAME_INVALID_MAX_NAME_LENGTH = 10;			// USERNAME最大長度
	private const string OK_BTN_ON_NAME = "com_btn_m_off_white";	// 「OK」按鈕:可以
	private const string OK_BTN_OFF_NAME = "com_btn_m_gray";		// 「OK」按鈕:無効
	
	/// <summary>
	/// Month and day strings shorter than two characters get one leading zero, so 3 becomes 03.
	/// </summary>
	private const int MONTH_DAY_MIN_LENGTH = 2;			// 月日最小長度
	private const string ZERO_FORMAT = "0";				// 0補充

	private static readonly Color32 OK_BTN_ENABLE_COLOR = new Color32(60, 60, 60, 255);		// OKBtn Enable時の色
	private static readonly Color32 OK_BTN_DISABLE_COLOR = new Color32(180, 180, 180, 255);	// OKBtn Disable時の色
	private static readonly string WARNING_BIRTHDAY = "{0}月{1}日為不存在的日期。";
	private static readonly string WARNING_TITLE = "注意";
	#endregion

	#region Function

	/// <summary>
	/// ユーザー登録ポップアップを開く
	/// </summary>
	/// <param name="onClickCallback"></param>
	public void Open( string title, Action<string, string, string> onClickCallback )
	{

		// A null callback leaves any callback from an earlier Open in place.
		if( onClickCallback != null )
			m_OnClickCallback = onClickCallback;

		m_UserNameInputField.text = string.Empty;
		m_NickNameInputField.text = string.Empty;
		// The names are cleared and OK is disabled, but the birthday fields keep their previous
		// text.
		OKButtonEnable(false);

		gameObject.SetActive(true);

		base.Open( title, null );
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		SoundManager.PlaySE( 3u );
		m_CloseType = eCloseType.Close;
		Close();
	}

	/// <summary>
	/// テキストボックスの文字が変更されたときに呼ばれる
	/// </summary>
	public void OnValueChanged()
	{
		// If both names are empty, the button is disabled without touching the fields.
		if( !string.IsNullOrEmpty( m_UserNameInputField.text ) || !string.IsNullOrEmpty( m_NickNameInputField.text ) )			// 改行⇒半角スペース変換
		{
			var userName = Global.GetNewLineReplace( m_UserNameInputField.text, " " );
			var nickName = Global.GetNewLineReplace( m_NickNameInputField.text, " " );

			// Writing the cleaned text back removes typed line breaks from the visible fields.
			m_UserNameInputField.text = userName;
			m_NickNameInputField.text = nickName;

			userName = userName.Trim();
			nickName = nickName.Trim();

			// The empty checks reject names that were only spaces or line breaks, since length is
			// measured after trimming.
			if( userName.Length != 0											// 空白の場合は、OKボタン無効
				&& nickName.Length != 0											// 空白の場合は、OKボタン無効
				&& userName.Length >= Configuration.USERNAME_INVALID_MIN_NAME_LENGTH	// 指定文字数未満の場合は、OKボタン無効
				&& userName.Length <= Configuration.USERNAME_INVALID_MAX_NAME_LENGTH	// 指定文字数以上の場合は、OKボタン無効
				&& nickName.Length >= Configuration.NICKNAME_INVALID_MIN_NAME_LENGTH	// 指定文字数未満の場合は、OKボタン無効
				&& nickName.Length <= Configuration.NICKNAME_INVALID_MAX_NAME_LENGTH	// 指定文字数以上の場合は、OKボタン無効
			)
			{
				OKButtonEnable(true);
				return;
			}
		}

		OKButtonEnable(false);
	}

	/// <summary>
	/// 生日 月 文字が変更されたときに呼ばれる
	/// </summary>
	public void BirthDayMonthValueChanged()
	{
		string birthDayMonth = Global.GetNewLineReplace( m_BirthDayMonthInputField.text, " " );

		m_BirthDayMonthInputField.text = birthDayMonth;

		birthDayMonth = birthDayMonth.Trim();
		if( birthDayMonth.Length != 0 )
		{
			int month = 0;
			// Any trimmed text that int.TryParse rejects, such as letters, is cleared. Numbers
			// that are not a real month are left for CheckBirthday.
			if( !int.TryParse(birthDayMonth, out month) )
			{
				// 整数以外の場合は、空にする
				m_BirthDayMonthInputField.text = null;
			}
		}

		// Re-evaluates the OK button after a birthday field changes, although the button only
		// depends on the names.
		OnValueChanged();
	}
	
	/// <summary>
	/// 生日 日 文字が変更されたときに呼ばれる
	/// </summary>
	public void BirthDayDayValueChanged()
	{
		string birthDayDay = Global.GetNewLineReplace( m_BirthDayDayInputField.text, " " );

		m_BirthDayDayInputField.text = birthDayDay;
		
		birthDayDay = birthDayDay.Trim();
		if( birthDayDay.Length != 0 )
		{
			int day = 0;
			if( !int.TryParse(birthDayDay, out day) )
			{
				// 整数以外の場合は、空にする
				m_BirthDayDayInputField.text = null;
			}
		}

		OnValueChanged();
	}

	/// <summary>
	/// 入場ボタンが押された時に呼ばれる
	/// </summary>
	public void OnEnter()
	{
		FirebaseAnalytics.LogEvent("user_regist");
		SoundManager.PlaySE( 2u );

		// The trimmed names are written back before the birthday check, so the fields stay tidied
		// even if the check fails.
		m_UserNameInputField.text = m_UserNameInputField.text.Trim();
		m_NickNameInputField.text = m_NickNameInputField.text.Trim();

		// An impossible date shows a warning and keeps the popup open.
		if( !CheckBirthday() )
			return;

		m_CloseType = eCloseType.Enter;
		Close();
	}

	/// <summary>
	/// OKButton Enable or Disable（ボタンスプライトと色を変更する）
	/// </summary>
	/// <param name="isEnable"></param>
	private void OKButtonEnable(bool isEnable)
	{
		if (isEnable)
		{
			m_OkBtnImg.SetSprite( m_CommonUIAtlas.GetSprite( OK_BTN_ON_NAME ) );
			m_OkLbl.color = OK_BTN_ENABLE_COLOR;
			m_OkBtnComponent.enabled = true;
		}
		else
		{
			m_OkBtnImg.SetSprite( m_CommonUIAtlas.GetSprite( OK_BTN_OFF_NAME ) );
			m_OkLbl.color = OK_BTN_DISABLE_COLOR;
			m_OkBtnComponent.enabled = false;
		}
	}

	/// <summary>
	/// Registration data is delivered on destruction, and only after a successful Enter. An empty
	/// month or day falls back to today's: an empty month in March gives 3, padded to 03, so a day
	/// of 7 yields 0307.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if( m_OnClickCallback != null && m_CloseType == eCloseType.Enter )
		{
			ScreenManager.touchGuardEnable = true;

			string userName = m_UserNameInputField.text.Trim();
			string nickName = m_NickNameInputField.text.Trim();
			string birthDayMonth = m_BirthDayMonthInputField.text.Trim();
			string birthDayDay = m_BirthDayDayInputField.text.Trim();

			birthDayMonth = string.IsNullOrEmpty(birthDayMonth) ? DateTime.Now.Month.ToString() : birthDayMonth;
			birthDayDay = string.IsNullOrEmpty(birthDayDay) ? DateTime.Now.Day.ToString() : birthDayDay;
			
			birthDayMonth = birthDayMonth.Length < MONTH_DAY_MIN_LENGTH ? ZERO_FORMAT + birthDayMonth : birthDayMonth;
			birthDayDay = birthDayDay.Length < MONTH_DAY_MIN_LENGTH ? ZERO_FORMAT + birthDayDay : birthDayDay;

			m_OnClickCallback.Invoke( userName, nickName, (birthDayMonth + birthDayDay) );
		}
	}

	/// <summary>
	/// 檢查生日
	/// </summary>
	/// <returns></returns>
	public bool CheckBirthday()
	{
		string month = m_BirthDayMonthInputField.text.Trim();
		string day = m_BirthDayDayInputField.text.Trim();

		// Empty fields are checked as today's date, the same fallback that OnDestroy uses.
		month = string.IsNullOrEmpty(month) ? DateTime.Now.Month.ToString() : month;
		day = string.IsNullOrEmpty(day) ? DateTime.Now.Day.ToString() : day;

		int intMonth = 0;
		int intDay = 0;

		// The nested ifs return true only when both values parse and Global.CheckMonthDay accepts
		// the pair. A failed parse leaves that value at 0 in the warning text.
		if( int.TryParse(month, out intMonth) )
		if( int.TryParse(day, out intDay) )
		if( Global.CheckMonthDay( intMonth, intDay ) )
		{
			return true;
		}

		// The message callback just runs the close action it is given.
		PopupManager.ShowMessage( WARNING_TITLE,string.Format( WARNING_BIRTHDAY,intMonth,intDay ),
			(Action act) => { act(); },
			null
		);

		return false;
	}

	#endregion
}
