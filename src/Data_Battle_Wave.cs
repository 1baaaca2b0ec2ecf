/*
 * Parses one wave of a battle: number, lots ID, BGM and background, the battle log, the player's
 * cards and unit skills, and optionally enemies, rewards and, for PvP, the opposing cards and unit
 * skills. Each scalar is given a default first and overwritten only when its key exists. Both
 * unit-skill lists start empty so they are never null, while enemy_data_list, reward_data_list and
 * pvp_enemy_card_data_list stay null when their keys are absent. SetLastAttackFlag reads
 * battle_log_list, so it must be called after Init.
 */
using System;
using System.Collections.Generic;

public class Data_Battle_Wave : DataBase
{
    public Data_Battle_Wave(object obj)
        : base(obj)
    {
    }

    public Data_Battle_Wave()
    {
    }

    /// <summary>
    /// ウエーブ番号
    /// </summary>
    public System.UInt32 waveNo { get; set; }

    /// <summary>
    /// くじID
    /// </summary>
    public System.UInt32 lotsID { get; set; }

    /// <summary>
    /// BGMID
    /// </summary>
    public System.UInt32 bgm { get; set; }

    /// <summary>
    /// 背景画像
    /// </summary>
    public System.UInt32 background { get; set; }

    /// <summary>
    /// バトルログ
    /// </summary>
    public System.Collections.Generic.List<Data_BattleDetail> battle_log_list { get; set; }

    /// <summary>
    /// ユーザカードデータリスト
    /// </summary>
    public System.Collections.Generic.List<Data_BattleUserCardDataList> user_card_data_list { get; set; }

    /// <summary>
    /// アンットスキルデータリスト
    /// </summary>
    public System.Collections.Generic.List<Data_BattleUnitSkillDataList> unitskill_data_list { get; set; }

    /// <summary>
    /// 敵データリスト
    /// </summary>
    public System.Collections.Generic.List<Data_BattleEnemyDataList> enemy_data_list { get; set; }

    /// <summary>
    /// 報酬データリスト
    /// </summary>
    public System.Collections.Generic.List<Data_RewardData> reward_data_list { get; set; }

    /// <summary>
    /// ユーザカードデータリスト
    /// </summary>
    public System.Collections.Generic.List<Data_BattleUserCardDataList> pvp_enemy_card_data_list { get; set; }

    /// <summary>
    /// アンットスキルデータリスト
    /// </summary>
    public System.Collections.Generic.List<Data_BattleUnitSkillDataList> enemy_unitskill_data_list { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        // The defaults are not all zero: waveNo and bgm fall back to 0, but lotsID and background
        // fall back to 1.
        waveNo = 0;
        if (Contains("waveNo"))
        {
            waveNo = this.getValue<System.UInt32>("waveNo");
        }

        lotsID = 1;
        if (Contains("lotsID"))
        {
            lotsID = this.getValue<System.UInt32>("lotsID");
        }

        bgm = 0;
        if (Contains("bgm"))
        {
            bgm = this.getValue<System.UInt32>("bgm");
        }

        background = 1;
        if (Contains("background"))
        {
            background = this.getValue<System.UInt32>("background");
        }

        // The log and the user card list are read without a Contains check, unlike the optional
        // lists below.
        this.battle_log_list = this.CreateList<Data_BattleDetail>("battleDetail");
        this.user_card_data_list = this.CreateList<Data_BattleUserCardDataList>("userCardDataList");
        // Preset to an empty list so code iterating unit skills needs no null check when
        // "unitSkillDataList" is absent.
        this.unitskill_data_list = new System.Collections.Generic.List<Data_BattleUnitSkillDataList>();
        if (Contains("unitSkillDataList"))
        {
            this.unitskill_data_list = this.CreateList<Data_BattleUnitSkillDataList>("unitSkillDataList");
        }
        // No empty default here: callers must null-check enemy_data_list, reward_data_list and
        // pvp_enemy_card_data_list.
        if (Contains("enemyDataList"))
        {
            this.enemy_data_list = this.CreateList<Data_BattleEnemyDataList>("enemyDataList");
        }

        if (Contains("rewardDataList"))
        {
            this.reward_data_list = this.CreateList<Data_RewardData>("rewardDataList");
        }

        if (Contains("enemyCardDataList"))
        {
            this.pvp_enemy_card_data_list = this.CreateList<Data_BattleUserCardDataList>("enemyCardDataList");
        }
        // Same empty-list default as the player's unit skills, so enemy_unitskill_data_list is
        // never null after Init.
        this.enemy_unitskill_data_list = new System.Collections.Generic.List<Data_BattleUnitSkillDataList>();
        if (Contains("enemyUnitSkillDataList"))
        {
            this.enemy_unitskill_data_list = this.CreateList<Data_BattleUnitSkillDataList>("enemyUnitSkillDataList");
        }
    }

    /// <summary>
    /// Chooses the entry from the last log entry. If that entry's annihilationType is not 1, the
    /// flag goes on the second-to-last entry; if it is 1, no entry is marked. For example, with
    /// three entries whose last has annihilationType 0, entry index 1 is flagged. In the non-1 case
    /// the log must hold at least two entries.
    /// </summary>
    public void SetLastAttackFlag(bool flag)
    {
        if (this.battle_log_list[this.battle_log_list.Count - 1].annihilationType != 1)
        {
            this.battle_log_list[this.battle_log_list.Count - 2].SetLastAttackFlag(flag);
        }
    }
}
