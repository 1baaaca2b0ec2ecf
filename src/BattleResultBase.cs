/*
 * Base for result screens that throttle taps. Disp sets a 0.5 s lock, and UpdateResult, called
 * each frame, counts it down with TimeManager.deltaTime. Each accepted OnTap relocks for 0.3 s,
 * then runs OnTapAction, which by default calls the callback stored by Initialize.
 */
using UnityEngine;
using System;

public class BattleResultBase : MonoBehaviour {
	public const float CONST_FIRST_TAP_WAIT_TIME = 0.5f;
	public const float CONST_TAP_WAIT_TIME = 0.3f;

	protected Action m_NextTapCallback;
	protected float m_TapWaitTime;

	public virtual void Initialize( Api_battle_Result battleResult, Action nextTapCallback, BattleResultManager btlResultMgr ) {
		m_NextTapCallback = nextTapCallback;
	}

	public virtual void Disp() {
		m_TapWaitTime = CONST_FIRST_TAP_WAIT_TIME;
	}

	public virtual void UpdateResult() {
		if( m_TapWaitTime > 0f ) {
			m_TapWaitTime -= TimeManager.deltaTime;
			if( m_TapWaitTime <= 0f ) {
				m_TapWaitTime = 0f;
			}
		}
	}

	public void OnTap() {
		if( m_TapWaitTime > 0f ) {
			return;
		}
		m_TapWaitTime = CONST_TAP_WAIT_TIME;
		OnTapAction();
	}

	protected virtual void OnTapAction() {
		m_NextTapCallback();
	}
}
