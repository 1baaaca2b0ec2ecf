/*
 * Holds a list of battle characters and forwards directing calls to one of them by list index, or
 * to all of them in list order. Init and Set store the caller's list reference rather than a copy,
 * so later changes to that list show up here. A list must be assigned before Reset, StopDirecting
 * or any indexed call. Subclasses can override the virtual directing and lookup methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BattleCharaManager {
	protected List<BattleChara> m_Chara;

	public BattleCharaManager() {
	}

	public void Init( List<BattleChara> chara ) {
		m_Chara = chara;
	}

	public void Set( List<BattleChara> chara ) {
		m_Chara = chara;
	}

	public List<BattleChara> Get() {
		return m_Chara;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset() {
		for( int i = 0; i < m_Chara.Count; ++i ) {
			m_Chara[i].Reset();
		}
	}

	/// <summary>
	/// 対象を攻撃する
	/// </summary>
	/// <param name="actors_id">ID</param>
	/// <param name="targets">対象</param>
	public virtual BattleChara DirectingAttack( int actors_id, List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, Action endCallback ) {
		// actors_id is a position in m_Chara. The chosen character is returned so the caller can
		// keep working with the actor.
		m_Chara[ actors_id ].DirectingAttack( targets, damageList, target_states, criticalType, endCallback );

		return m_Chara[ actors_id ];
	}

	public virtual void DirectingRequestHeal( int actors_id, Hashtable requestHash, Action<Hashtable, Action> APIHeal, Action rejectHeal, Action endCallback ) {
		m_Chara[ actors_id ].DirectingRequestHeal( requestHash, APIHeal, rejectHeal, endCallback );
	}

	public virtual BattleChara DirectingSkill( int actors_id, List<BattleChara> targets, uint skillId, BattleConfig.eSkillType skillType, List<long>[] damageList, uint[] target_states, Action endCallback ) {
		m_Chara[ actors_id ].DirectingSkill( targets, skillId, skillType, damageList, target_states, endCallback );

		return m_Chara[ actors_id ];
	}

	/// <summary>
	/// This base class plays no double attack: endCallback runs at once and null is returned in
	/// place of an actor.
	/// </summary>
	public virtual BattleChara DirectingDoubleAttack( List<int> actors_ids, List<BattleChara> targets, List<long>[] damageList, uint[] target_states, Action endCallback ) {
		if( endCallback != null ) {
			endCallback();
		}
		return null;
	}

	/// <summary>
	/// 演出を停止
	/// </summary>
	public virtual void StopDirecting() {
		for( int i = 0; i < m_Chara.Count; ++i ) {
			m_Chara[ i ].StopDirecting();
		}
	}

	/// <summary>
	/// Both arrays are read at the list's index, so each needs at least m_Chara.Count entries;
	/// hp[2] and targetStates[2] go to the third character.
	/// </summary>
	public virtual void SetAllCharaHP( uint[] hp, uint[] targetStates ) {
		for( int i = 0; i < m_Chara.Count;++i ) {
			m_Chara[ i ].SetHP( hp[ i ], targetStates[ i ] );
		}
	}

	public virtual void SetAllCharaHPCalcState( uint[] hp ) {
		for( int i = 0; i < m_Chara.Count; ++i ) {
			m_Chara[ i ].SetHPCalcState( hp[ i ] );
		}
	}

	public BattleChara GetBattleChara( int index_id ) {
		return m_Chara[ index_id ];
	}

	public virtual BattlePlayer GetRandomChara() {
		return null;
	}
}
