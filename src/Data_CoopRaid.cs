/*
 * Holds the state of one co-op raid boss, read from a server payload. Init copies keyed values
 * into read-only properties. Along the way, status and raid_boss_type are read straight into their
 * nested enums and limit_time into a DateTime. GetElementName later turns the numeric element_id
 * into a lowercase colour word for callers.
 */
using System;
using UnityEngine;
using Firebase.Analytics;


//////////////////////////////////////////////////////////////////////////////////////
// 攻略情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_CoopRaid : DataBase
{
    public Data_CoopRaid(object obj) : base(obj) { }
    public Data_CoopRaid() { }

	// マスターレイドイベントID
	public uint mst_event_raid_id      { get; private set; }
	// ボスマスターID
	public uint mst_raid_boss_id       { get; private set; }
	// ステータス　1: 初登場、2: 登場中 3: 退散 4: 制限時間　その他: エラー
	public eBossStatus status          { get; private set; }
	// レイドボススタータス
	public enum eBossStatus
	{
		/// <summary>
		/// Members start at 1, so an unset status of 0 matches none of them.
		/// </summary>
		First = 1,
		Apper = 2,
		Retreat = 3,
		Limit = 4,
		etc = 5,	// エラー
	}
	// ボス名
	public string raid_boss_name       { get; private set; }
	// レベル
	public int level                   { get; private set; }
	// 倒し方
	public string guide                { get; private set; }
	// 現在HP
	public int hp                      { get; private set; }
	// 最大HP
	public int hp_max                  { get; private set; }
	// ボスのマスター画像ID
	public uint raid_boss_image        { get; private set; }
	// ボスの属性ID	(1:燃,2:静,3:探　など)
	public int element_id              { get; private set; }
	// 制限時間
	public DateTime limit_time         { get; private set; }
	// 出撃ボスの種類　0: 通常、1: スペシャル、その他: エラー
	public eBossType raid_boss_type   { get; private set; }
	public enum eBossType
	{
		/// <summary>
		/// Normal is 0, the enum's default value, so a property that has not been assigned reads as
		/// Normal.
		/// </summary>
		Normal = 0,
		Special = 1,
		etc = 2,	// エラー
	}
	// 属性によるボーナスの数値
	public string raid_bonus_rate      { get; private set; }

    public override void Init(object obj)
    {
        // Base initialization runs before the getValue reads below. Every Init in these data
        // classes uses this order.
        base.Init(obj);
        mst_event_raid_id      = getValue<uint>("mst_event_raid_id");
        mst_raid_boss_id       = getValue<uint>("mst_raid_boss_id");
        status                 = getValue<eBossStatus>("status");
        raid_boss_name         = getValue<string>("raid_boss_name");
        level                  = getValue<int>("level");
        guide                  = getValue<string>("guide");
        hp                     = getValue<int>("hp");
        hp_max                 = getValue<int>("hp_max");
        raid_boss_image        = getValue<uint>("raid_boss_image");
        limit_time             = getValue<DateTime>("limit_time");
        element_id             = getValue<int>("element_id");
        raid_boss_type         = getValue<eBossType>("raid_boss_type");
        raid_bonus_rate        = getValue<string>("raid_bonus_rate");
    }

    /// <summary>
    /// Returns "red", "blue" or "green" when element_id equals one of those Configuration.eCardType
    /// members. For example, an id that matches no case leaves element_name at string.Empty, and
    /// that is what comes back.
    /// </summary>
    public string GetElementName()
    {
        string element_name = string.Empty;

        // Casting an int to an enum never throws in C#, so unmatched ids simply fall to the
        // default branch.
        switch ( (Configuration.eCardType)element_id ) {
        case Configuration.eCardType.RED:
            element_name = "red";
            break;
        case Configuration.eCardType.BLUE:
            element_name = "blue";
            break;
        case Configuration.eCardType.GREEN:
            element_name = "green";
            break;
        default:
            break;
        }

        return element_name;
    }
}
