/*
 * Shows the detail popup for one card from a gacha's drop list. OpenCoroutine spawns a card view
 * under m_CardInfoRoot, fills the nickname, name and skill-name labels from the master card
 * record, sets the two skill text labels, and then opens the popup with ClosePopup as its close
 * action. ClosePopup turns off the touch guard that OpenCoroutine turned on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gacha内部の排出内容詳細のポップアップ
/// (List内での詳細ボタンを押した際に開く個別のポップアップ)
/// </summary>
public class PopupGachaDisChargeDetail : PopupBase
{
	[SerializeField]
	private Text m_CardSubNameLbl = null;

	[SerializeField]
	private Text m_CardNameLbl = null;

	[SerializeField]
	private Text m_SkillNameLbl = null;

	[SerializeField]
	private Text m_SkillContentLbl = null;

	[SerializeField]
	private Text m_SpecialSkillContentLbl = null;

	[SerializeField]
	private Transform m_CardInfoRoot = null;

	[SerializeField]
	private CardInfo m_CardInfoPrefabObj = null;

	/// <summary>
	/// Wraps the nickname in brackets, so a nickname "Ace" is shown as "[Ace]".
	/// </summary>
	private const string NICKANME_FORMAT = "[{0}]";

	public PopupGachaDisChargeDetail()
	{
	}

	/// <summary>
	/// ポップアップ呼び出し
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="mstCardId">多ガチャに使用しているmstCardId</param>
	/// <param name="specialSkillInfo">特殊スキル説明文</param>
	/// <param name="skillInfo">スキル説明文</param>
	public void Open(string title, uint mstCardId, string specialSkillInfo, string skillInfo)
	{
		// Returns at once; the labels are filled and the popup opens only when the coroutine
		// reaches its end.
		StartCoroutine(OpenCoroutine(title, mstCardId, specialSkillInfo, skillInfo));
	}

	/// <summary>
	/// ポップアップ呼び出し
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="mstCardId">多ガチャに使用しているmstCardId</param>
	/// <param name="specialSkillInfo">特殊スキル説明文</param>
	/// <param name="skillInfo">スキル説明文</param>
	private IEnumerator OpenCoroutine(string title, uint mstCardId, string specialSkillInfo, string skillInfo)
	{
		// カード表示設定
		CardInfo cardInfoObj = Object.Instantiate(m_CardInfoPrefabObj);
		// Waits for the card view's own setup for this id to finish before it is placed.
		yield return cardInfoObj.InitSetCoroutine(mstCardId, 0);
		cardInfoObj.transform.localPosition = Vector3.zero;
		// Passing false keeps the local values, so the zero local position set just above holds
		// under the new parent.
		cardInfoObj.transform.SetParent(m_CardInfoRoot, false);

		// マスタデータ設定
		MasterCardData mstCardData = MasterBase<MasterCardData>.Get(mstCardId.ToString());
		// With no master record for the id, the nickname, name and skill-name labels keep whatever
		// text they already had.
		if (mstCardData != null)
		{
			if (!string.IsNullOrEmpty(mstCardData.CardNickName))
			{
				// ニックネームがあったら表示する
				m_CardSubNameLbl.text = string.Format(NICKANME_FORMAT, mstCardData.CardNickName);
			}
			else
			{
				m_CardSubNameLbl.text = string.Empty;
			}
			m_CardNameLbl.text = mstCardData.CardName;
			m_SkillNameLbl.text = mstCardData.CardSkillName;
		}
		//特殊スキル説明文
		m_SpecialSkillContentLbl.text = specialSkillInfo;
		// Hidden when the text is null or empty; the plain skill label below always stays visible.
		m_SpecialSkillContentLbl.gameObject.SetActive(!string.IsNullOrEmpty(specialSkillInfo));
		// スキル説明文
		m_SkillContentLbl.text = skillInfo;
		// Stays on until ClosePopup turns it off again.
		ScreenManager.touchGuardEnable = true;
		gameObject.SetActive(true);
		Open(title, ClosePopup);
	}

	/// <summary>
	/// 閉じるボタンを押して閉じる
	/// </summary>
	public void ClosePopup()
	{
		ScreenManager.touchGuardEnable = false;
		SoundManager.PlaySE(6u);
		Close();
	}
}
