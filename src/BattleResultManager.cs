/*
 * Shows the post-battle result screens one after another. Initialize creates a hidden instance for
 * each part of Api_battle_Result that is present, gives each OnNext as its completion callback,
 * and then calls OnNext itself to start. OnNext walks m_ResultMode through the enum order and
 * skips modes with no screen. At End it hides everything and invokes the end callback. Between
 * those steps, UpdateResult and OnTap forward to whichever screen is current.
 */
using UnityEngine;

public class BattleResultManager : MonoBehaviour
{
	[SerializeField]
	private Transform m_ResultObjParent;

	[SerializeField]
	private BattleResultBase m_RewardPref;

	[SerializeField]
	private BattleResultBase m_MilitaryCommanderPref;

	[SerializeField]
	private BattleResultBase m_MissonPref;

	[SerializeField]
	private BattleResultBase m_FriendPref;

	[SerializeField]
	private BattleResultBase m_EventPref;

	private BattleResultBase m_Reward;
	private BattleResultBase m_MilitaryCommander;
	private BattleResultBase m_Misson;
	private BattleResultBase m_Friend;
	private BattleResultBase m_Event;

	[SerializeField]
	private GameObject m_TapButton;
	[SerializeField]
	private GameObject m_TapButtonText;
	[SerializeField]
	private RectTransform m_TapImageRect;
	[SerializeField]
	private GameObject m_BackGround;

	private Api_battle_Result m_BattleResult;

	private eResultMode m_ResultMode;

	private BattleResultBase m_NowResult;

	private System.Action m_EndCallback;

	/// <summary>
	/// Display order follows these values, not the creation order in Initialize; Friend is
	/// implicitly 5 and End 6.
	/// </summary>
	public enum eResultMode
	{
		Idle	= 0,
		Reward	= 1,
		Event	= 2,
		Misson	= 3,
		MilitaryCommander = 4,
		Friend,
		End
	}

	public void Initialize(Api_battle_Result battleResult, System.Action endCallback)
	{
		m_NowResult = null;
		m_BattleResult = battleResult;
		m_EndCallback = endCallback;
		// Idle is set so that the first OnNext moves to Reward.
		m_ResultMode = eResultMode.Idle;

		//ボタン表示
		m_TapButton.SetActive(true);

		//通常は表示しておく
		m_BackGround.SetActive(true);

		if(battleResult.btr_userInfo != null)
		{
			//報酬結果オブジェクト生成
			m_Reward = CreateResultObj(m_RewardPref);
			m_Reward.Initialize(m_BattleResult, OnNext, this);
		}

		if(battleResult.btr_militaryInfo != null)
		{
			//軍司書結果オブジェクト生成
			m_MilitaryCommander = CreateResultObj(m_MilitaryCommanderPref);
			m_MilitaryCommander.Initialize(m_BattleResult, OnNext, this);
		}

		if(battleResult.btr_missonInfo != null)
		{
			//オペレーション結果オブジェクト生成
			m_Misson = CreateResultObj(m_MissonPref);
			m_Misson.Initialize(m_BattleResult, OnNext, this);
		}

		//最後に出す結果（仲間申請など）
		if(battleResult.btr_helperInfo != null)
		{
			//仲間申請結果オブジェクト生成
			m_Friend = CreateResultObj(m_FriendPref);
			m_Friend.Initialize(m_BattleResult, OnNext, this);
		}

		//エフェクトイベント発生オブジェクト
		if(battleResult.btr_event != null)
		{
			m_Event = CreateResultObj(m_EventPref);
			m_Event.Initialize(m_BattleResult, OnNext, this);
		}

		// The end callback is invoked without a null check, so a non-null callback must be passed
		// in.
		OnNext();
	}

	/// <summary>
	/// Each instance is parented, given zero position and unit scale, and left inactive until
	/// OnNext selects it.
	/// </summary>
	private BattleResultBase CreateResultObj(BattleResultBase pref)
	{
		//オブジェクト生成
		BattleResultBase prefObj = GameObject.Instantiate(pref);
		prefObj.transform.SetParent(m_ResultObjParent);
		prefObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		prefObj.transform.localScale = new Vector3(1f, 1f, 1f);
		prefObj.gameObject.SetActive(false);

		return prefObj;
	}
	
	/// <summary>
	/// Initialize must run first, since m_NowResult is dereferenced whenever the mode is not End.
	/// </summary>
	public void UpdateResult()
	{
		if(m_ResultMode != eResultMode.End)
		{
			m_NowResult.UpdateResult();
		}
	}

	void ChangeBattleMode(eResultMode resultMode)
	{
		m_ResultMode = resultMode;
	}

	public void OnTap()
	{
		if(m_NowResult != null)
		{
			SoundManager.PlaySE(1);
			m_NowResult.OnTap();
		}
	}

	public void OnNext()
	{
		// Example: with only reward and helper data, and a friend type that is neither Follow nor
		// MutalFollow, Idle goes to Reward, which is shown. Its OnNext recurses through Event,
		// Misson and MilitaryCommander, shows Friend, and the next call reaches End.
		m_ResultMode++;

		if(eResultMode.End == m_ResultMode)
		{
			if(m_NowResult != null)
			{
				m_NowResult.gameObject.SetActive(false);
			}

			//ボタン非表示
			m_TapButton.SetActive(false);

			m_EndCallback();
		}
		else
		{
			// The tap button is hidden for the friend screen.
			if(m_ResultMode == eResultMode.Friend)
			{
				m_TapButton.SetActive(false);
			}

			if(m_NowResult != null)
			{
				m_NowResult.gameObject.SetActive(false);
			}

			m_NowResult = GetResultClass(m_ResultMode);
			if(m_NowResult != null)
			{
				m_NowResult.gameObject.SetActive(true);
				m_NowResult.Disp();
			}
			else
			{
				// No screen for this mode, so OnNext recurses at once to the next mode; End stops
				// the recursion.
				OnNext();
			}
		}
	}


	/// <summary>
	/// Returns null when the mode's data is absent. The Reward case casts m_Reward to
	/// BattleResultReward to hand over the tap image rect. The Friend case has side effects on
	/// every call: it pushes a back-key handler and unlocks the back key, and it returns the screen
	/// only for friend types other than Follow and MutalFollow.
	/// </summary>
	public BattleResultBase GetResultClass(eResultMode resultMode)
	{
		BattleResultBase battleResult = null;

		switch(resultMode)
		{
		case eResultMode.Reward:
			if(m_BattleResult.btr_userInfo != null)
			{
				battleResult = m_Reward;
				((BattleResultReward)battleResult).RctTapImage = m_TapImageRect;
			}
			break;

		case eResultMode.Event:
			if(m_BattleResult.btr_event != null)
			{
				battleResult = m_Event;
			}
			break;

		case eResultMode.MilitaryCommander:
			if(m_BattleResult.btr_militaryInfo != null)
			{
				battleResult = m_MilitaryCommander;
			}
			break;

		case eResultMode.Misson:
			if(m_BattleResult.btr_missonInfo != null)
			{
				battleResult = m_Misson;
			}
			break;

		case eResultMode.Friend:
			if(m_BattleResult.btr_helperInfo != null)
			{
				if(m_BattleResult.btr_helperInfo.friendType != (uint)Configuration.eFriendType.Follow
				&& m_BattleResult.btr_helperInfo.friendType != (uint)Configuration.eFriendType.MutalFollow)
				{
					InputManager.BackKeyEventPush(m_Friend.OnTap);
					InputManager.BackKeyEventLock(false);
					battleResult = m_Friend;
				}
			}
			break;

		default:
			break;
		}

		return battleResult;
	}

	//====================================
	// ヘルプ
	//====================================

	public void SetTapButtonTextActive(bool flag)
	{
		m_TapButtonText.SetActive(flag);
	}


	public void SetTapButtonActive(bool flag)
	{
		m_TapButton.SetActive(flag);
	}
}
