/*
 * Collects battle constants in one static class. These include field positions for six character
 * slots per side, speed factors, effect name format strings and a character scale. It also holds
 * the enums that tag actions, teams, skill targets, unit kinds, voices, music and sound numbers.
 */
using UnityEngine;

public class BattleConfig {
	/// <summary>
	/// 座標群
	/// </summary>
	public static readonly Vector3[] s_READONLY_TEST_PLAYER_CHARA_POSITION = {
		new Vector3( 104.0f, 105.0f, 0.0f ),
		new Vector3( 0.0f, 209.0f, 0.0f ),
		new Vector3( 208.0f, 0.0f, 0.0f ),
		new Vector3( 208.0f, 209.0f, 0.0f ),
		new Vector3( 104.0f, 313.0f, 0.0f ),
		new Vector3( 312.0f, 105.0f, 0.0f )
	};

	/// <summary>
	/// The enemy slots lie at negative coordinates, roughly opposite the player slots. Both arrays
	/// have six entries, the same as s_READONLY_CHARA_MAX.
	/// </summary>
	public static readonly Vector3[] s_READONLY_TEST_ENEMY_CHARA_POSITION = {
		new Vector3( -104.0f, -104.0f, 0.0f ),
		new Vector3( 0.0f, -208.0f, 0.0f ),
		new Vector3( -208.0f, 0.0f, 0.0f ),
		new Vector3( -208.0f, -208.0f, 0.0f ),
		new Vector3( -104.0f, -312.0f, 0.0f ),
		new Vector3( -312.0f, -104.0f, 0.0f )
	};

	public static readonly int s_READONLY_CHARA_MAX = 6;

	public static readonly uint s_READONLY_ONEFRAME_UP_EXP_VALUE = 5;
	public static readonly float s_READONLY_UP_EXP_TIME = 3.0f;

	public static readonly int	s_READONLY_MISSON_MAX = 3;

	/// <summary>
	/// Stop, normal and high speed factors of 0, 1 and 3.
	/// </summary>
	public static readonly float s_READONLY_STOPSPEED = 0.0f;
	public static readonly float s_READONLY_NORMALSPEED = 1.0f;
	public static readonly float s_READONLY_HISPEED = 3.0f;

	//	攻撃エフェクト名
	public static readonly string s_READONLY_ATK_EFFECT_NAME = "ef_battle_atk_{0}{1}";
	/// <summary>
	/// Uses the same two-argument {0}{1} format as the player attack effect name. Only the prefix
	/// differs, so enemy and PvP-opponent effects get separate names.
	/// </summary>
	public static readonly string s_READONLY_ATK_EFFECT_ENEMY_NAME = "ef_battle_atk_en_{0}{1}";
	public static readonly string s_READONLY_ATK_EFFECT_PVPENEMY_NAME = "ef_battle_atk_op_{0}{1}";

	//	コンティニュー石の引数
	public static readonly int s_READONLY_USE_CONTINUE_STONE = 1;

	//	戦闘時のキャラスケール
	public static readonly Vector3 s_READONLY_BATTLE_CHARA_SCALE = new Vector3( 0.5f, 0.5f, 1 );

	//	ラストターンの時に生き残っているはずの数
	public static readonly int s_READONLY_CHECK_LAST_MINUS_TURN = 2;

	public static readonly int s_READONLY_UNITSKILL_MAX_NUM = 5;

	//	攻撃タイプ
	public enum eActionType {
		/// <summary>
		/// The basic actions run from 1 to 5, and Skill is set apart at 100.
		/// </summary>
		Attack = 1,
		Heal = 2,
		HealRun = 3,
		Continue = 4,
		DoubleAttack = 5,

		Skill = 100,
	}

	//	味方と敵のアレ
	public enum eActorsTeamType {
		Player = 0,
		Enemy = 1,

		/// <summary>
		/// None is set to 1000, away from the team values 0 and 1.
		/// </summary>
		None = 1000,
	}

	//	winとloseの数字を別のにする
	public enum eWinCd {
		Win,
		Lose
	}

	public enum eTargetState {
		Alive = 0,
		Dead = 1,
	}

	//	雑魚敵かボスか
	public enum eDirectingType {
		None = 0,
		Zako = 1,
		Boss = 2,
		ItemOnly = 3,
	}

	//	ターゲットの閾値
	public enum eSkillTargetThresholdNo{
		Min			=	0,	//	1未満は攻撃対象単体
		AllMyTeam	=	40, //	40だけは味方、全体
		AllOpponentTeam = 80,   //	80だけは敵、全体
	}

	public enum eSkillType {
		PlayerBuff = 1,
		PlayerAttack = 2,
		EnemyBuff = 3,
		EnemyAttack = 4,
	}

	public enum eUnitType {
		Player = 1,
		Enemy = 2,
		PvPEnemy = 3,
	}

	public enum eAllDeadType {
		Alive,		//  生存
		PlayerDead,	//	プレイヤー側の死
		EnemyDead,	//	敵の死
	}

	//	シーンアセット
	public struct stCharaResouce {
		public StoryChara m_CharaStandObj;
		public Sprite m_CardStandSpr;
		public Sprite m_ThumSpr;   //	サムネ表示用
		public Sprite m_CardSpr;
		public GameObject m_AtkEffObj;

		public stCharaResouce( StoryChara charaStandObj, Sprite cardStandSpr, Sprite thumSpr, Sprite cardSpr, GameObject atkEffObj ) {
			m_CharaStandObj = charaStandObj;
			m_CardStandSpr = cardStandSpr;
			m_ThumSpr = thumSpr;
			m_CardSpr = cardSpr;
			m_AtkEffObj = atkEffObj;
		}
	}

	/// <summary>
	/// None takes the implicit value 0. The other voice types step by 10, from GoBattle at 10 up to
	/// DoubleAtk_Second at 190.
	/// </summary>
	public enum eBattleVoiceType {
		None,
		GoBattle = 10,
		UnitSkill_Atk = 20,
		UnitSkill_Def = 30,
		EnemyAppearLast = 40,
		Atk_Weak = 50,
		Atk_Middle = 60,
		Atk_Strong = 70,
		Critical = 80,
		Damage = 90,
		Injured = 100,
		HealRequest = 110,
		HealThanks = 120,
		SkillAtk = 130,
		SkillBuff = 140,
		LastAttack = 150,
		Win = 160,
		Result = 170,
		DoubleAtk_First = 180,
		DoubleAtk_Second = 190,
	}

	public enum eBGMNo {
		None = 0,
		Battle = 22,
	}

	public enum eJingleNo{
		None		= 0,
		BattleWin	= 2,
		BattleLose	= 3,
		RaidBossAppear = 5,
	}
	/// <summary>
	/// These are fixed sound numbers with gaps: 36, 37, 43 and 44 are skipped. The PvP and raid
	/// entries sit above 1000.
	/// </summary>
	public enum eSeNo {
		None = 0,
		BattleStart = 18,
		EnemyAppear = 19,
		BreakThrough01 = 20,
		FormidableEnemy02 = 21,
		Win = 22,
		Lose = 23,
		GetIncense01 = 24,
		UnitSkillCardAllIn = 25,
		UnitSkillDispSkillName = 26,
		SkillStart = 27,    //    奮戦START!!

		SkillNameDisp = 28, //    技能名のSE

		HealInjury = 29,
		HealLongPress = 30,
		Heal = 31,
		HealReject = 32,

		AtkSword01 = 33,
		AtkSword02 = 34,
		AtkSword03 = 35,
		AtkClaw = 38,
		AtkOther = 39,

		AtkSwordCri01 = 40,
		AtkSwordCri02 = 41,
		AtkSwordCri03 = 42,

		AtkClawCri = 45,
		AtkOtherCri = 46,

		Buff = 47,

		ExpGaugeUp = 59,
		UserLvUp = 60,
		CardLvUp = 61,
		MissionClear = 62,
		GetRewardItem = 63,

		DoubleAttackEye = 96,

		PvPStart01 = 1001,
		PvPStart02 = 1002,

		RaidBossAppear = 1021,
	}

	public enum eMissionClearType {
		NotClear,
		Clear,
		AlreadyCleared,
	}
}
