/*
 * Offers to unlock a story with either paid stones or keys. Open sets the title, stores the two
 * actions and fills the have and use counts from two format strings. OnClickButton runs the stone
 * action for button 0 or the key action for button 1, then closes. During the first tutorial no
 * close action is passed to the base Open, and OpenEnd hands the key button to the tutorial
 * runner.
 */
using UnityEngine;
using System;

/// <summary>
/// ストーリー解放ポップアップ
/// </summary>
public class PopupUnlockStory : PopupBase
{
	#region SerializeField

	[Header("--持有付費道具數量文字")]
	[SerializeField]private UnityEngine.UI.Text m_HaveStoneText;

	[Header("--使用付費道具數量文字")]
	[SerializeField]private UnityEngine.UI.Text m_UseStoneText;

	[Header("--持有鑰匙道具數量文字")]
	[SerializeField]private UnityEngine.UI.Text m_HaveKeyText;

	[Header("--使用鑰匙道具數量文字")]
	[SerializeField]private UnityEngine.UI.Text m_UseKeyText;

	[Header("--教學用按鈕")]
	[SerializeField]private GameObject m_KeyButton;

	#endregion

	#region MemberVariables

	private Action m_OnClickStone;
	private Action m_OnClickKey;

	#endregion

	#region Function

	protected override void OnClickButton( int num )
	{
		base.OnClickButton( num );
		SoundManager.PlaySE( 2u );


		// A missing action is replaced with an empty lambda, so a null callback just closes the
		// popup.
		if(num == 0)
		{
			( m_OnClickStone ?? ( () => { } ) )();
		}else if(num == 1)
		{
			( m_OnClickKey ?? ( () => { } ) )();
		}
		this.Close();
	}

	private static string haveFormat
	{
		get{
			return GlobalText.GetText( eTextFileId.Menu,"mainstory_unlock_have",string.Empty );
		}
	}

	private static string useFormat
	{
		get{
			return GlobalText.GetText( eTextFileId.Menu,"mainstory_unlock_use",string.Empty );
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="useStoneNum">消耗付費道具数.</param>
	/// <param name="useKeyNum">消耗鑰匙的數量.</param>
	/// <param name="onClickStone">按下付費道具按鈕時要做的處理</param>
	/// <param name="onClickKey">按下鑰匙按鈕時要做的處理</param>
	public void Open( int useStoneNum, int useKeyNum, Action onClickStone, Action onClickKey )
	{
		Open(
			GlobalText.GetText(eTextFileId.Menu,"mainstory_unlock_title",string.Empty),
			TutorialManager.IsFirstTutorial ? null : (Action)this.Close
			);
		m_OnClickStone = onClickStone;
		m_OnClickKey = onClickKey;
		// The have-format is read again on each access and applied to both the stone and key
		// totals. The use-format is applied the same way to the two requested amounts.
		m_HaveStoneText.text = string.Format( haveFormat, Global.TotalStoneCount);
		m_HaveKeyText.text = string.Format( haveFormat, Global.KeyCount );
		m_UseStoneText.text = string.Format( useFormat, useStoneNum );
		m_UseKeyText.text = string.Format( useFormat, useKeyNum );
	}

	public override void OpenEnd()
	{
		base.OpenEnd ();

		if(TutorialManager.IsFirstTutorial) TutorialManager.TutorialProcessRun( m_KeyButton );

	}
	#endregion
}
