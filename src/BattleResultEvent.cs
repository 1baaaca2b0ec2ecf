/*
 * Runs the event part of the battle result as a state machine on m_ResultType. It shows the event
 * point popup first, then the event reward popups, and then hands off to the next result.
 * UpdateResult skips steps that have no data, and taps, routed to OnTapAction, move from one shown
 * step to the next. The manager's tap button and its text stay hidden while these steps run;
 * GoNextResult shows them again before invoking the next-result callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultEvent : BattleResultBase
{

	[SerializeField] private BattleResultEventReward m_EventRewardPref;

	[Header("點數彈出視窗")]
	[SerializeField] private GameObject m_PointPopup;
	[SerializeField] private UnityEngine.UI.Text m_PointText;
	[SerializeField] private UnityEngine.UI.Text m_BefPointText;
	[SerializeField] private UnityEngine.UI.Text m_AftPointText;

	/// <summary>
	/// States ending in Start are set before their content appears; the others hold while it is on
	/// screen.
	/// </summary>
	eEventResultType m_ResultType;

	BattleResultEventReward m_EventRewardObj;

	Data_BattleEventPoint	m_EventPointData;

	/// <summary>
	/// 結果リスト
	/// </summary>
	private BattleResultManager	m_BtlResultMgr;	

	//--------------------------------------------
	public override void Initialize(Api_battle_Result battleResult, System.Action nextTapCallback, BattleResultManager btlResultMgr)
	{
		base.Initialize(battleResult, nextTapCallback,btlResultMgr);
		m_BtlResultMgr = btlResultMgr;

		List<Data_BattleEventReward> reward = battleResult.btr_event.btr_eventReward;
		m_EventPointData = battleResult.btr_event.btr_eventPoint;

		m_ResultType = eEventResultType.GetEventPointStart;

		m_PointPopup.SetActive(false);

		m_EventRewardObj = null;
		// The reward object is created only when rewards exist, so a null here makes UpdateResult
		// skip the reward step.
		if ( reward != null )
		{
			m_EventRewardObj = Instantiate(m_EventRewardPref);
			UtilBattle.AttachObject(m_EventRewardObj.gameObject, this.transform);

			// HideEventReward is the end callback, so closing the last reward popup acts like a
			// tap.
			m_EventRewardObj.Init(reward, btlResultMgr, HideEventReward);
		}
	}

	//----------------------------------
	override public void UpdateResult()
	{
		base.UpdateResult();

		if (m_ResultType == eEventResultType.GetEventPointStart)
		{
			if( m_BtlResultMgr != null )
			{
				// 更新ボタンを消して誤操作を防止する
				m_BtlResultMgr.SetTapButtonTextActive(false);
				m_BtlResultMgr.SetTapButtonActive(false);
			}
		}

		// The three checks run in sequence within one call, so with no points and no rewards the
		// first call already reaches GoNextResult.
		if (m_ResultType == eEventResultType.GetEventPointStart)
		{
			if (m_EventPointData != null)
			{
				DispEventPoint();
			}
			else
			{
				m_ResultType = eEventResultType.GetEventRewardStart;
			}
		}

		if (m_ResultType == eEventResultType.GetEventRewardStart)
		{
			if (m_EventRewardObj != null)
			{
				DispEventReward();
			}
			else
			{
				m_ResultType = eEventResultType.EndStart;
			}
		}

		if (m_ResultType == eEventResultType.EndStart)
		{
			GoNextResult();
		}
	}

	//----------------------------------------------
	override protected void OnTapAction()
	{
		// Tapping the point popup goes to rewards when m_EventRewardObj exists, otherwise
		// straight to the end.
		if (m_ResultType == eEventResultType.GetEventPoint)
		{
			m_PointPopup.gameObject.SetActive(false);

			if (m_EventRewardObj != null)
			{
				DispEventReward();
			}
			else
			{
				m_ResultType = eEventResultType.EndStart;
				GoNextResult();
			}
		}
		else if( m_ResultType == eEventResultType.GetEventReward)
		{
			// Hiding the reward object also unloads its resources.
			m_EventRewardObj.Hide();
			GoNextResult();
		}
		else
		{
			// Any other state ends the event part.
			m_ResultType = eEventResultType.EndStart;
			GoNextResult();
		}
	}

	private void DispEventPoint()
	{
		m_ResultType = eEventResultType.GetEventPoint;
		m_PointPopup.SetActive(true);
		// EventPoint設定
		m_PointText.text = string.Format(GlobalText.GetText(GlobalTextID.BATTLE_RESULT_EVENTPOINT_FORMAT), Util.ThousandsSep(m_EventPointData.getPointText));
		// The multiplier line is added only when a multiplier text is present.
		if( !string.IsNullOrEmpty( m_EventPointData.multipleText))
		{
			m_PointText.text += "\n" + string.Format(GlobalText.GetText(GlobalTextID.BATTLE_RESULT_EVENTPOINT_RATE_TEXT), Util.ThousandsSep(m_EventPointData.getBefPointText), Util.ThousandsSep(m_EventPointData.multipleText));
		}

		string fmt = GlobalText.GetText(GlobalTextID.BATTLE_RESULT_EVENTPOINT_POINT_FORMAT);
		m_BefPointText.text = string.Format(fmt, Util.ThousandsSep(m_EventPointData.befPoint));
		m_AftPointText.text = string.Format(fmt, Util.ThousandsSep(m_EventPointData.aftPoint));
	}

	//---------------------------------------------
	public void HideEventPoint()
	{
		// Goes through the base OnTap, so it behaves like a screen tap.
		OnTap();
	}

	//---------------------------------------------
	private void DispEventReward()
	{
		m_ResultType = eEventResultType.GetEventReward;
		m_EventRewardObj.Disp();
	}

	//---------------------------------------------
	private void HideEventReward()
	{
		OnTap();
	}

	//----------------------------------------------
	private void GoNextResult()
	{
		if( m_BtlResultMgr != null )
		{
			m_BtlResultMgr.SetTapButtonTextActive(true);
			m_BtlResultMgr.SetTapButtonActive(true);
		}

		m_NextTapCallback();
	}

	//--------------------------------------
	enum eEventResultType
	{
		GetEventPointStart,
		GetEventPoint,
		GetEventRewardStart,
		GetEventReward,
		EndStart,
		End,
	}
}
