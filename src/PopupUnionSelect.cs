/*
 * Shows a union name and description in a popup whose title depends on the first-tutorial flag,
 * and closes on any button. Button 1 plays one sound and adds the stored callback to the
 * close-start event; any other button plays another sound.
 */
using UnityEngine;

// ユニオン選択ポップアップ
public class PopupUnionSelect : PopupBase
{
	#region SerializeField
	[SerializeField]
	private UnityEngine.UI.Text m_UnionText = null;		// ユニオン名
	[SerializeField]
	private UnityEngine.UI.Text m_DescText = null;		// 詳細文
	#endregion

	#region MemberVariables
	private System.Action<PopupBase> m_OkCallback = null;	// ユニオンを作るボタンを押したとき
	#endregion



	#region Function

	// ポップアップを開く
	public void Open( string _unionName, string _message, System.Action _okCallback )
	{
		m_UnionText.text = _unionName;
		m_DescText.text = _message;
		// Wraps the parameterless callback so it fits the PopupBase-typed event it is later added
		// to.
		m_OkCallback = (_obj) => _okCallback();

		// タイトル
		string textKey = TutorialManager.IsFirstTutorial ? "popup_unionselect_title" : "popup_unionbattle_unionselect_title";
		this.Open(GlobalText.GetText(textKey,string.Empty), ()=>this.OnClickButton(0));
	}
	

	// ボタンが押された
	protected override void OnClickButton(int num)
	{
		base.OnClickButton (num);
		if (num == 1) 
		{
			SoundManager.PlaySE (2u);
			this.onStartCloseEvent += this.m_OkCallback;
		} else 
		{
			SoundManager.PlaySE (3u);
		}
		this.Close ();
	}
	#endregion
}
