using System;
using UnityEngine.UI;

/// <summary>
/// ユーザー情報画面UI.
/// </summary>
[Serializable]
public class UserProfilePageUI
{
    /// <summary>ユーザー名テキストフィールド入力エリア</summary>
	public InputField m_UserNameInput;
    /// <summary>ユーザーニックネームテキストフィールド入力エリア</summary>
    public InputField m_UserNickNameInput;

    /// <summary>ユーザー誕生日ラベル</summary>
    public Text m_UserBirthDayLbl;
    /// <summary>ユーザーレベルラベル</summary>
	public Text m_UserLevelLbl;
    /// <summary>最終ログインラベル</summary>
	public Text m_LastLoginLbl;

    /// <summary>ユーザー名変更ボタン</summary>
    public Button m_UserNameChangeBtn;
    /// <summary>ユーザーニックネーム変更ボタン</summary>
    public Button m_UserNickNameChangeBtn;

    /// <summary>ユーザー名変更ボタン背景</summary>
    public Image m_UserNameChangeBtnImg;
    /// <summary>ユーザーニックネーム変更ボタン背景</summary>
    public Image m_UserNickNameChangeBtnImg;

    /// <summary>ユーザー名変更ボタンラベル</summary>
    public Text m_UserNameChangeBtnlbl;
    /// <summary>ユーザーニックネーム変更ボタンラベル</summary>
    public Text m_UserNickNameChangeBtnlbl;
}
