using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チェック付き名前リスト表示ポップアップ
/// </summary>
public class PopupNameList : PopupBase
{
	/// <summary>
	/// 説明文
	/// </summary>
	[Header("--說明文")]
	[SerializeField]
	private Text m_Description;

	/// <summary>
	/// キャラ名リスト
	/// </summary>
	[Header("--角色名稱清單文字")]
	[SerializeField]
	private Text m_CharasText;

	/// <summary>
	/// Its isOn reflects the isAlbum flag passed to Open.
	/// </summary>
	[SerializeField]
	private SwitchObject m_SwitchObj;

	/// <summary>
	/// Called from OnDestroy rather than on click, so it always runs once the popup is destroyed
	/// after opening, even without a button press.
	/// </summary>
	private Action<bool> m_OnClick = null;

	/// <summary>
	/// 【break】ベテラン引継ぎは開始時にわからないのでメンバ化
	/// </summary>
	private int m_SelectNum;

	// -------------------
	// Start
	// -------------------
	void Start()
	{
	}

	/// <summary>
	/// ポップアップを開く
	/// </summary>
	/// <param name="title"> ポップアップのタイトル </param>
	/// <param name="description"> 説明文 </param>
	/// <param name="names"> 名前リストのテキスト </param>
	/// <param name="onClick"> ボタンが押されたときにアクション </param>
	public void Open(string title, string description, string names, Action<bool> onClick, bool isAlbum)
	{
		m_OnClick = onClick;
		m_SwitchObj.isOn = isAlbum;

		// 説明文
		m_Description.text = description;

		// リストを作成
		m_CharasText.text = names;

		// ポップアップを開く
		Open(title,
			() =>
			{
				OnClickButton(0);
			}
		);
	}

	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);

		// Kept so OnDestroy can report it after the close animation; only button 1 counts as
		// confirm.
		m_SelectNum = num;
		if (m_SelectNum == 1)
		{
			SoundManager.PlaySE( 2u );
		}
		else
		{
			SoundManager.PlaySE( 3u );
		}

		//呼び出し順序を入れ替える。リストの状態を更新してから通知する
		//  （ポップアップ側で通知を待って処理してくれるだろう）
		// 親ポップアップを閉じる
		Close();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// 指定されたアクションを呼び出す
		if (m_OnClick != null)
		{
			// Reports true only when button 1 was the last press; the close action (button 0) and
			// no press both give false.
			m_OnClick(m_SelectNum == 1);
		}
	}
}
