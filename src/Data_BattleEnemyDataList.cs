/*
 * Describes one enemy in a battle wave: master ID, display name and image, element, weapon, and
 * current and maximum HP. Init reads the regular-enemy group only when "mst_enemy_id" is present
 * and the raid-boss group only when "mst_raid_boss_id" is present. An entry can therefore carry
 * either group, both or neither, and an absent group stays at 0 and null. Element, weapon and both
 * HP values are read unconditionally. All properties have public setters, so other code can change
 * them after Init.
 */
using System;
using System.Linq;

public class Data_BattleEnemyDataList : DataBase
{
    public Data_BattleEnemyDataList(object obj)
        : base(obj)
	{
	}

	public Data_BattleEnemyDataList()
	{
	}

    /// <summary>
    /// mastarID
    /// </summary>
    public System.UInt32 mst_enemy_id { get; set; }

    /// <summary>
    /// name
    /// </summary>
    public string enemy_name { get; set; }

    /// <summary>
    /// element_id
    /// </summary>
    public System.UInt32 element_id { get; set; }

    /// <summary>
    /// weapon_id
    /// </summary>
    public System.UInt32 weapon_id { get; set; }

    /// <summary>
    /// hp
    /// </summary>
    public System.Int32 hp { get; set; }

    /// <summary>
    /// max_hp
    /// </summary>
    public System.Int32 max_hp { get; set; }

    /// <summary>
    /// enemy_image
    /// </summary>
    public System.UInt32 enemy_image { get; set; }

    /// <summary>
    /// raid_bossデータだったときのほうのマスターデータID
    /// </summary>
    public System.UInt32 mst_raid_boss_id { get; set; }

    /// <summary>
    /// raid_bossの名前 何故かenemyとかぶえってるので、ここにマッピング
    /// </summary>
    public string raid_boss_name { get; set; }

    /// <summary>
    /// raid_bossの画像 何故かenemyとかぶえってるので、ここにマッピング
    /// </summary>
    public System.UInt32 raid_boss_image { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        // The ID key gates its name and image as a group; the name and image are read only when
        // the ID is present.
        if (this.Contains("mst_enemy_id"))
        {
            mst_enemy_id = this.getValue<System.UInt32>("mst_enemy_id");
            enemy_name = this.getValue<System.String>("enemy_name");
            enemy_image = this.getValue<System.UInt32>("enemy_image");
        }

        // Raid-boss data goes into its own properties instead of overwriting enemy_name and
        // enemy_image, so both identities can coexist on one entry.
        if (this.Contains("mst_raid_boss_id"))
        {
            mst_raid_boss_id = this.getValue<System.UInt32>("mst_raid_boss_id");
            raid_boss_name = this.getValue<System.String>("raid_boss_name");
            raid_boss_image = this.getValue<System.UInt32>("raid_boss_image");
        }

        element_id = this.getValue<System.UInt32>("element_id");
        weapon_id = this.getValue<System.UInt32>("weapon_id");
        // hp and max_hp are signed ints here, unlike the unsigned HP arrays in Data_BattleDetail.
        hp = this.getValue<System.Int32>("hp");
        max_hp = this.getValue<System.Int32>("max_hp");
    }
}
