/*
 * Shows the helper player who joined the battle and offers to follow them. Initialize fills in the
 * helper's name, card, level and total power, sets the friend rank icon, creates the card
 * thumbnail once and loads the card icon through a coroutine on BattleManager, recording its
 * resource key. A tap, OnYes and OnNo each pop and lock the back key and end in GoNext. GoNext
 * unloads the recorded keys and calls the next-result callback; OnYes first sends a follow request
 * and waits for its reply.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleResultFriend : BattleResultBase
{
	private const string TXT_KEY_CAMMAFORMAT = "result_reward_cammaformat";


	[SerializeField] private Text m_FriendNameText;
	[SerializeField] private Text m_CardNameText;
	[SerializeField] private Text m_CardLvText;
	[SerializeField] private Text m_TotalPower;
	[SerializeField] private Transform m_CardThumParent;
	[SerializeField] private BattleCardThum	m_CardThumPref;

	[SerializeField]
	private Image	m_FriendRankImg;

	[SerializeField]
	private UnityUIAtlas	m_Atlas;

	/// <summary>
	/// The order must match m_Texts.
	/// </summary>
	private static readonly string[] TXT_KEYS = new string[]
	{
		"result_followrequest_title"
		,"result_followrequest_msg"
		,"status_lvl2"
		,"status_total_power"
		,"common_yes"
		,"common_no"
	};

	[SerializeField]
	private Text[]	m_Texts;

	MasterCardData mstCard;

	private BattleCardThum m_CardThum;

	private List<ulong> resourceKeyList;
	
	private Data_BTResult_Helper m_HelperInfo;

	//--------------------------------------------
	public override void Initialize(Api_battle_Result battleResult, System.Action nextTapCallback, BattleResultManager btlResultMgr)
	{
		base.Initialize(battleResult, nextTapCallback, btlResultMgr);

		m_HelperInfo = battleResult.btr_helperInfo;

		mstCard = MasterBase<MasterCardData>.Get( m_HelperInfo.masterCardID.ToString());

		resourceKeyList = new List<ulong>();

		m_FriendNameText.text = m_HelperInfo.helpUserName;
		m_CardNameText.text = mstCard.CardName;
		m_CardLvText.text = m_HelperInfo.cardLevel.ToString();
		m_TotalPower.text = string.Format(GlobalText.GetText(TXT_KEY_CAMMAFORMAT), m_HelperInfo.totalPower);

		// 外部から来るTEXTデータを反映させる
		int cnt = TXT_KEYS.Length;
		for (int k = 0; k < cnt; k++)
		{
			m_Texts[k].text = GlobalText.GetText(TXT_KEYS[k]);
		}

		// The rank icon is hidden for NotFollowAndFollower. Otherwise it shows the atlas sprite
		// for the type, or keeps the current sprite when no name comes back.
		if (m_HelperInfo.friendType != (uint)Configuration.eFriendType.NotFollowAndFollower)
		{
			m_FriendRankImg.gameObject.SetActive(true);
			string imgName = SenkokuUtil.GetFriendRankImgName((Configuration.eFriendType)m_HelperInfo.friendType);
			if (!string.IsNullOrEmpty(imgName))
			{
				m_FriendRankImg.sprite = m_Atlas.GetSprite(imgName);
			}
		}
		else
		{
			m_FriendRankImg.gameObject.SetActive(false);
		}

		// Reused across Initialize calls, so only one thumbnail is ever created.
		if (m_CardThum == null)
		{
			m_CardThum = Instantiate(m_CardThumPref);
			Util.Attach(m_CardThumParent, m_CardThum.gameObject.transform);
		}

		BattleManager.Instance.StartCoroutine(ResourceLoad.LoadCharaIcon(mstCard.CardId, (key, resObj, spr) => {
			resourceKeyList.Add(key);
			m_CardThum.Init(spr, false, Global.GetCardType(mstCard.CardId), mstCard.CardId, m_HelperInfo.helpUserID, 0, null, 1);
			m_CardThum.ShowSpecialSkillIcon(m_HelperInfo.iconType);
		}));
	}

	//----------------------------------
	override public void UpdateResult()
	{
		base.UpdateResult();
	}

	//----------------------------------------------
	override protected void OnTapAction()
	{
		InputManager.BackKeyEventPop(); //フォロー申請ウィンドウだけ表示で終わる場合行わなければ戻るキーが動かなくなるので対応
		InputManager.BackKeyEventLock(true); // 画面が消えるのでロック

		GoNext();
	}

	//-------------------------------------
	public void OnYes()
	{
		InputManager.BackKeyEventPop();
		InputManager.BackKeyEventLock(true);

		// GoNext runs only in the reply callback, after the follow request returns.
		Global.FriendFollow(m_HelperInfo.helpUserID, m_HelperInfo.helpUserName,1, data =>
		{
			GoNext();
		});
	}

	//-------------------------------------
	public void OnNo()
	{
		InputManager.BackKeyEventPop();
		InputManager.BackKeyEventLock(true);
		GoNext();
	}

	//-------------------------------------
	public void GoNext()
	{
		for (int i = 0; i < resourceKeyList.Count; ++i)
		{
			ResourceLoad.Unload(resourceKeyList[i]);
		}

		m_NextTapCallback();
	}


}
