/*
 * Enemy character that keeps its battle data and plays its attack as a coroutine. The attack
 * starts the enemy cut-in, waits half a second, then starts damage on each non-null target. It
 * waits for every started animation to report back before calling endCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleEnemy : BattleChara {
	private Data_BattleEnemyDataList m_CardData;

	public void Init( Data_BattleEnemyDataList chara_data, Sprite charaSpr, Sprite charaThumSpr, GameObject atkEff, GameObject crtAtkEff ) {
		m_CardData = chara_data;
		if( m_CardData != null ) {
			base.Init( true, m_CardData.hp, m_CardData.max_hp, charaSpr, charaThumSpr, atkEff, crtAtkEff );
			SetElementIcon( ( int )chara_data.element_id );
		} else {
			// Without data, the base is initialised with false, zero HP and no attack effects.
			base.Init( false, 0, 0, charaSpr, charaThumSpr, null , null );
		}
	}

	public override void DirectingAttack( List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, Action endCallback ) {
		m_DirectingCorou = StartCoroutine( _DirectingAttack( targets, damageList, target_states, criticalType, endCallback ) );
	}

	private IEnumerator _DirectingAttack( List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, Action endCallback ) {
		// Counts unfinished animations: each start adds one and each finish callback subtracts
		// one.
		int coluCnt = 0;

		Hashtable hash = new Hashtable();
		hash.Add( "chara_spr", m_CharaSpr );
		hash.Add( "atkEff", this.GetAttackEffect() );

		uint seNo = GetAtkSeNo(criticalType);
		hash.Add( "atkSeNo", seNo );
		++coluCnt;
		BattleCutInManager.Instance.StartCutIn( BattleCutInManager.eCutInType.EnemyAttack, hash, delegate () { --coluCnt; } );
		yield return UtilBattle.CreateWaitForSeconds( 0.5f );

		for( int i = 0; i < targets.Count; ++i ) {
			if( targets[ i ] == null ) {
				continue;
			}
			++coluCnt;
			// Only the first damage entry for each target, damageList[i][0], is shown.
			targets[ i ].DirectingDamage( damageList[ i ][ 0 ], target_states[ i ], true, delegate () { --coluCnt; } );
		}

		// The do-while yields at least one frame, even when every callback has already fired.
		do {
			yield return null;
		} while( 0 < coluCnt );

		if( endCallback != null ) {
			endCallback();
		}
	}
	/// <summary>
	/// Returns AtkOther for every criticalType value.
	/// </summary>
	public uint GetAtkSeNo( uint criticalType ) {
		return ( uint )BattleConfig.eSeNo.AtkOther;
	}
}
