/*
 * Shows a parameter-up result message with a sound. Closing applies tutorial-specific steps, and
 * the stored callback runs after destruction.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スキンシップ編成　JULIA(ジュリア) パラメーターUP
/// </summary>
public class PopupSkinShipParamUpResult : PopupBase
{
	[SerializeField] private Text m_MessageLbl;
	private System.Action m_OnClickCallback;

	/// <summary>
	/// Open
	/// </summary>
	/// <param name="title">Title.</param>
	public void Open(string title, string message, System.Action onClickCallback = null)
	{
		// コールバック登録
		if(onClickCallback != null ) m_OnClickCallback = onClickCallback;		

		m_MessageLbl.text = message;

		// 表示
		this.gameObject.SetActive(true);
		// The popup's own close action goes through ClosePopup, so the tutorial checks always
		// apply.
		Open(title, () => ClosePopup());
		// Played right after the base Open is called.
		SoundManager.PlaySE(66);
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		// SE再生
		SoundManager.PlaySE(6);

		// In the first-progress skinship step, the tutorial touch guard is shown before closing.
		if (TutorialManager.IsFirstProgress(TutorialManager.eFirstProgress.SkinshipResultMapDesc))
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.ShowTouchGuard();
		}
        else if (TutorialManager.IsSeccondProgress(TutorialManager.eSecondProgress.SkinshipAwaking))
        {
            // In the second-progress awakening step, the back key is locked only once the close
            // has ended.
            onEndCloseEvent += (obj) =>
            {
                InputManager.BackKeyEventLock(true);
            };
        }

		Close();
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	protected override void OnDestroy()
	{
		// 継承元OnDestroy実行
		base.OnDestroy();

		// Runs on destruction whenever a callback was ever supplied.
		if (m_OnClickCallback != null)
		{
			m_OnClickCallback();
		}
	}
}
