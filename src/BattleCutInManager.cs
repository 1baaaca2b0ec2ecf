/*
 * Singleton registry that maps each eCutInType to its scene cut-in component and routes start,
 * skip and stop requests to it. Start builds the lookup array indexed by the enum, runs
 * FirstInitialize on each assigned entry and hides the unit-skill and heal objects; OnDestroy
 * calls Release on the same entries. StartCutIn, SkipCutIn and StopCutIn do nothing for a type
 * with an empty slot, such as Start, which is never assigned. Start must have run before any of
 * these calls.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BattleCutInManager : SingletonMonoBehaviour<BattleCutInManager> {
	public struct sTargetsData {
		public List<BattleChara> targets;
		public List<long>[] damageList;
		public uint[] target_states;

		public sTargetsData( List<BattleChara> _targets, List<long>[] _damageList, uint[] _target_states ) {
			targets = _targets;
			damageList = _damageList;
			target_states = _target_states;
		}
	}

	public enum eCutInType{
		PlayerAttack,				//	プレイヤーの攻撃
		EnemyAttack,				//	敵
		Win,						//	勝利
		Lose,						//	ユニット死亡Or負け
		PlayerSkill,				//	技能使った時
		Heal,						//	回復使用
		Start,                      //	開始
		UnitSkill,                  //　ユニット技
		EnemyAppear,                //	敵出現
		BossStart,                  //	ボス出現
		AllWin,                     //	完全勝利
		RaidAppear,					//	強襲ボス出現
		PvPVS,						//	PvP VS演出
        DoubleAttack,               //  雙重攻撃
		EvoRaidAppear,				//	覚醒強襲ボス出現
		/// <summary>
		/// Max equals the number of real types and sizes cutInList, so any new type has to be added
		/// before it.
		/// </summary>
		Max
	}

	[SerializeField, Header( "玩家的攻擊" )]
	private BattleCutInPlayerAttack	m_CutInPlayerAttack;
	[SerializeField, Header( "敵方的攻擊" )]
	private BattleCutInEnemyAttack	m_CutInEnemyAttack;
	[SerializeField, Header( "勝利" )]
	private BattleCutInBase	m_CutInWin;
	[SerializeField, Header( "敗北" )]
	private BattleCutInBase	m_CutInLose;
	[SerializeField, Header( "技能" )]
	private BattleCutInPlayerSkill	m_CutInPlayerSkill;
	[SerializeField, Header( "回復" )]
	private BattleCutInHeal	        m_CutInHeal;
	[SerializeField, Header("組合技能")]
	public BattleCutInUnitSkill m_CutInUnitSkill;
	[SerializeField, Header("敵人出現")]
	public BattleCutInEnemyAppear m_CutInEnemyAppear;
	[SerializeField, Header("頭目出現")]
	public BattleCutInBossStart m_CutInBossStart;
	[SerializeField, Header("完全勝利")]
	public BattleCutInAllWin m_CutInAllWin;
	[SerializeField, Header("強襲的頭目出現")]
	private BattleCutInRaidAppear m_CutInRaidAppear;
	[SerializeField, Header("覺醒強襲的頭目出現")]
	private BattleCutInEvoRaidAppear m_CutInEvoRaidAppear;
	[SerializeField, Header("PvP開始")]
	private BattleCutInPvPVS	m_CutInPvPVS;
	[SerializeField, Header("雙重攻擊")]
	private BattleCutInDoubleAttack	m_CutInDoubleAttack;


	/// <summary>
	/// Filled in Start and indexed by (int)eCutInType. Slots with no component stay null.
	/// </summary>
	private BattleCutInBase[]	cutInList;

	public BattleCutInBase cutInWin {
		get { return m_CutInWin; }
	}

	public BattleCutInBase CutInRaidAppear {
		get {
			return m_CutInRaidAppear;
		}
	}

	// Use this for initialization
	void Start() {
		cutInList = new BattleCutInBase[ ( int )eCutInType.Max ];
		cutInList[ ( int )eCutInType.PlayerAttack ] = m_CutInPlayerAttack;
		cutInList[ ( int )eCutInType.EnemyAttack ] = m_CutInEnemyAttack;
		cutInList[ ( int )eCutInType.Win ] = m_CutInWin;
		cutInList[ ( int )eCutInType.Lose ] = m_CutInLose;
		cutInList[ ( int )eCutInType.PlayerSkill ] = m_CutInPlayerSkill;
		cutInList[ ( int )eCutInType.Heal ] = m_CutInHeal;
		cutInList[( int )eCutInType.UnitSkill] = m_CutInUnitSkill;
		cutInList[ ( int )eCutInType.EnemyAppear ] = m_CutInEnemyAppear;
		cutInList[ ( int )eCutInType.BossStart ] = m_CutInBossStart;
		cutInList[ ( int )eCutInType.AllWin ] = m_CutInAllWin;
		cutInList[ ( int )eCutInType.RaidAppear ] = m_CutInRaidAppear;
		cutInList[ ( int )eCutInType.PvPVS ] = m_CutInPvPVS;
		cutInList[ ( int )eCutInType.DoubleAttack ] = m_CutInDoubleAttack;
		cutInList[ ( int )eCutInType.EvoRaidAppear ] = m_CutInEvoRaidAppear;

		m_CutInUnitSkill.gameObject.SetActive( false );
		m_CutInHeal.gameObject.SetActive( false );

		for ( int i = 0; i < cutInList.Length; ++i ) {
			if ( cutInList[ i ] != null ) {
				cutInList[ i ].FirstInitialize();
			}
		}
		// This comes after FirstInitialize, so the unit-skill object ends up inactive whatever
		// FirstInitialize did to it.
		cutInList[ ( int )eCutInType.UnitSkill ].gameObject.SetActive( false );
	}

	protected override void OnDestroy() {
		for ( int i = 0; i < cutInList.Length; ++i ) {
			if ( cutInList[ i ] != null ) {
				cutInList[ i ].Release();
			}
		}
		base.OnDestroy();
	}

	/// <summary>
	/// カットインを始める
	/// </summary>
	public void StartCutIn( eCutInType cutinType,  Hashtable hash, Action endCallback ) {
		BattleCutInBase cutIn = cutInList[ ( int )cutinType ];
		if( cutIn != null ) {
			cutIn.Initialize( hash, endCallback );
			cutIn.disp();
		}
	}

	public void SkipCutIn( eCutInType cutinType, Hashtable hash ) {
		BattleCutInBase cutIn = cutInList[ ( int )cutinType ];
		if( cutIn != null ) {
			// No callback is passed here, so in the base Initialize any callback stored by an
			// earlier StartCutIn is replaced with null before skip runs.
			cutIn.Initialize( hash );
			cutIn.skip();
		}
	}

	/// <summary>
	/// カットインを急遽止めたい時
	/// </summary>
	public void StopCutIn() {
		for( int i = 0; i < cutInList.Length; ++i ) {
			if( cutInList[ i ] != null ) {
				// StopEnd runs the finish callback only for cut-ins that are active and enabled,
				// but it hides every one of them.
				cutInList[ i ].StopEnd();
			}
		}
	}

	public void StopCutIn( eCutInType cutinType ) {
		BattleCutInBase cutIn = cutInList[ ( int )cutinType ];
		if( cutIn != null ) {
			// hide stops the timeline and deactivates the cut-in without running its finish
			// callback, unlike the parameterless overload.
			cutIn.hide();
		}
	}
	/// <summary>
	/// 全滅カットインのクッソ暫定対処
	/// </summary>
	public void ShowAllWinCutin() {
		// This goes around Initialize and disp, so the call itself stores no finish callback and
		// starts no TimeLine.
		m_CutInAllWin.gameObject.SetActive( true );
		m_CutInAllWin.ResultBGShow();
	}
}
