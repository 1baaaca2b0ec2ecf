/*
 * Serializable group of Text and Image references for a friend profile page, with no logic, so it
 * can be kept as one nested serialized field.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// フレンド管理画面UI.
/// </summary>
[Serializable]
public class FriendProfilePageUI
{
    /// <summary>ユーザー名ラベル</summary>
    public Text m_UserNameLbl;
    /// <summary>ユーザーレベルラベル</summary>
	public Text m_UserLevelLbl;
    /// <summary>最終ログインラベル</summary>
	public Text m_LastLoginLbl;
    /// <summary>フレンド状態イメージ</summary>
    public Image m_FriendTypeImg;
    /// <summary>フレンド解除ボタン</summary>
    public Image[] m_BtnImgs;
    public Text[] m_Labels;
}
