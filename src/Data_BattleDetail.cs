/*
 * Holds one entry of a battle log: who acted (playerIDs, playerTeam), the kind of action, whether
 * it was critical or annihilated a side, which targets were hit, and per-slot damage, target state
 * and HP values. Init reads the fixed fields first. It then walks slots 1 to
 * BattleConfig.s_READONLY_CHARA_MAX, reading keys such as "damage1", "targetState1", "userHP1" and
 * "enemyHP1" into zero-based arrays, and a missing slot key falls back to zero so every slot is
 * populated. last_attack is not read from the data; Data_Battle_WaveSetLastAttackFlag sets it on
 * one chosen entry after parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// バトルのログ一つ一つを持つクラス
/// </summary>
public class Data_BattleDetail : DataBase
{
    public Data_BattleDetail(object obj)
        : base(obj)
    {
    }

    public Data_BattleDetail()
    {
    }

    public System.UInt32 battleTurn { get; private set; }//0が行動前、1以上がターンごとの行動時

    /// <summary>
    /// ターン内の各行動を格納
    /// </summary>
	public System.UInt32 subButtleTurn { get; private set; }

    /// <summary>
    /// Returns the first element of playerIDs, so Init must have run and the list must hold at
    /// least one element, or the indexer throws.
    /// </summary>
    public int playerID
    {
        get
        {
            return playerIDs[0];
        }
    }

    /// <summary>
    /// Filled by GetCodesInt from the "playerID" key, so a single log entry can list more than one
    /// actor ID.
    /// </summary>
    public System.Collections.Generic.List<System.Int32> playerIDs { get; private set; }
    /// <summary>
    /// 使用者のチーム
    /// </summary>
    public System.UInt32 playerTeam { get; private set; }

    /// <summary>
    /// 攻撃を行うか等の行動の種類
    /// </summary>
    public System.UInt32 actionType { get; private set; }

    /// <summary>
    /// スキル攻撃であるか通常攻撃であるか
    /// </summary>
    public System.UInt32 actionTypeValue { get; private set; }

    /// <summary>
    /// クリティカルかどうか
    /// </summary>
    public System.UInt32 criticalType { get; private set; }

    /// <summary>
    /// 全滅するかどうか
    /// </summary>
    public System.UInt32 annihilationType { get; private set; }

    /// <summary>
    /// skillが攻撃を伴うものである場合必ず受け取る
    /// </summary>
    public System.UInt32 targetTeam { get; private set; }

    public System.Collections.Generic.List<System.UInt32> targetIDs { get; private set; }

    public System.Int64[] damages { get; private set; }
    /// <summary>
    /// One list of hit values per slot. Index i holds the values parsed from key "damage(i+1)", or
    /// a single 0 when that key is absent.
    /// </summary>
    public List<Int64>[] damageList { get; private set; }

    /// <summary>
    /// 受けた側の状態
    /// </summary>
    public System.UInt32[] targetStates { get; private set; }

    /// <summary>
    /// 個々人のHP
    /// </summary>
    public System.UInt32[] userHPs { get; private set; }

    /// <summary>
    /// 敵のHP
    /// </summary>
    public System.UInt32[] enemyHPs { get; private set; }

    /// <summary>
    /// Not read from the data. Both this public setter and SetLastAttackFlag write it after Init.
    /// </summary>
    public bool last_attack { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        battleTurn = this.getValue<System.UInt32>("battleTurn");
        subButtleTurn = this.getValue<System.UInt32>("subButtleTurn");
        playerIDs = GetCodesInt("playerID");
        playerTeam = this.getValue<System.UInt32>("playerTeam");
        actionType = this.getValue<System.UInt32>("actionType");
        actionTypeValue = this.getValue<System.UInt32>("actionTypeValue");
        criticalType = this.getValue<System.UInt32>("criticalType");
        // Optional key. When it is absent, annihilationType keeps its default of 0;
        // Data_Battle_Wave.SetLastAttackFlag compares this value against 1.
        if (this.Contains("annihilationType"))
        {
            annihilationType = this.getValue<System.UInt32>("annihilationType");
        }

        // Starts as an empty list, so targetIDs is never null even when the entry has no
        // "targetID" key.
        targetIDs = new System.Collections.Generic.List<System.UInt32>();
        if (this.Contains("targetID"))
        {
            targetIDs = GetCodes("targetID");
        }

        // targetTeam is optional as well and stays 0 when its key is absent.
        if (this.Contains("targetTeam"))
        {
            targetTeam = this.getValue<System.UInt32>("targetTeam");
        }

        // All five per-slot arrays are allocated with the same length, so index i in each of them
        // refers to the same slot.
        damages = new System.Int64[BattleConfig.s_READONLY_CHARA_MAX];
        damageList = new List<Int64>[BattleConfig.s_READONLY_CHARA_MAX];
        targetStates = new System.UInt32[BattleConfig.s_READONLY_CHARA_MAX];
        userHPs = new System.UInt32[BattleConfig.s_READONLY_CHARA_MAX];
        enemyHPs = new System.UInt32[BattleConfig.s_READONLY_CHARA_MAX];
        // Keys are one-based and arrays are zero-based. With i = 0 the loop reads "damage1",
        // "targetState1", "userHP1" and "enemyHP1" and stores them at index 0.
        for (int i = 0; i < BattleConfig.s_READONLY_CHARA_MAX; i++)
        {
            string key = "damage" + (i + 1);
            if (this.Contains(key))
            {
                List<Int64> damage = new List<Int64>();
                // Each string passed to the callback is parsed with long.TryParse, and strings
                // that fail are skipped rather than stored as 0. For example, pieces "120", "x"
                // and "80" give the list [120, 80].
                GetSplitCodes(key, (string tmp) =>
                {
                    long result = 0l;
                    if (long.TryParse(tmp, out result))
                        damage.Add(result);
                });

                damageList[i] = damage;
            }
            else
            {
                // An absent damage key still gets a list holding one 0, so damageList[i][0] can be
                // read for every slot.
                List<Int64> damage = new List<Int64>();
                damage.Add(0);

                damageList[i] = damage;
            }

            string target_state_key = "targetState" + (i + 1);
            if (this.Contains(target_state_key))
            {
                targetStates[i] = this.getValue<System.UInt32>(target_state_key);
            }
            else
            {
                targetStates[i] = 0;
            }

            // userHPs and enemyHPs are filled for every slot from separate keys, so one log entry
            // carries both sides' HP after the action.
            string user_hp_key = "userHP" + (i + 1);
            if (this.Contains(user_hp_key))
            {
                userHPs[i] = this.getValue<System.UInt32>(user_hp_key);
            }
            else
            {
                userHPs[i] = 0;
            }

            string enemy_hp_key = "enemyHP" + (i + 1);
            if (this.Contains(enemy_hp_key))
            {
                enemyHPs[i] = this.getValue<System.UInt32>(enemy_hp_key);
            }
            else
            {
                enemyHPs[i] = 0;
            }
        }
    }

    /// <summary>
    /// Data_Battle_Wave.SetLastAttackFlag calls this on a single entry of its log. It changes only
    /// last_attack.
    /// </summary>
    public void SetLastAttackFlag(bool flag)
    {
        this.last_attack = flag;
    }
}
