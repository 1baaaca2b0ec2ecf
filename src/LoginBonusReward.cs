using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ログインボーナス提示用の書信コンポーネント
/// </summary>
public class RewardLetter : MonoBehaviour
{
	/// <summary>
	/// 手紙のImage
	/// </summary>
	[Header("--書信圖像")]
	[SerializeField]
	Image m_LetterImage;

	/// <summary>
	/// キャンバスグループ
	/// </summary>
	[Header("--CanvasGroup")]
	[SerializeField]
	CanvasGroup m_CanvasGroup;

	/// <summary>
	/// OKボタンが押された時のコールバック
	/// </summary>
	System.Action m_OnOK;

	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="letterResource">手紙のリソース</param>
	/// <param name="onOK">OKボタンが押された時のコールバック</param>
	/// <returns></returns>
	public YieldInstruction FadeIn(Sprite letterResource, System.Action onOK)
	{
		// 設定
		m_LetterImage.SetSprite(letterResource);
		m_OnOK = onOK;

		// タッチガードをオン
		ScreenManager.touchGuardEnable = true;

		// Touch is blocked for the whole fade and released in the finish callback, so OK cannot be
		// pressed while the letter is still appearing.
		return StartCoroutine(Easing.RateTimeEasing(1.0f, (r) =>
		{
			m_CanvasGroup.alpha = r;
		}, () =>
		{
				// タッチガードをオフ
				ScreenManager.touchGuardEnable = false;
		}));
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <returns></returns>
	public YieldInstruction FadeOut()
	{
		// タッチガードをオン
		ScreenManager.touchGuardEnable = true;
		return StartCoroutine(Easing.RateTimeEasing(1.0f, (r) =>
		{
			m_CanvasGroup.alpha = 1.0f - r;
		}, () =>
		{
				// タッチガードをオフ
				ScreenManager.touchGuardEnable = false;
		}));
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide()
	{
		m_CanvasGroup.alpha = 0.0f;
	}

	/// <summary>
	/// OKボタンが押された
	/// </summary>
	public void OnOK()
	{
		(m_OnOK ?? (() => { }))();
	}
}
