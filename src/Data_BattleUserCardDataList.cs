/*
 * Holds one card taking part in a battle: the user card ID when present, the master card ID,
 * current and maximum HP, and the card and character master records. Init reads the IDs first and
 * then looks up master data in order: the card by mst_card_id, then the character by that card's
 * CharaId. The character lookup therefore depends on the card lookup returning a record.
 */
using System;
using System.Linq;

public class Data_BattleUserCardDataList : DataBase
{
    public Data_BattleUserCardDataList(object obj)
        : base(obj)
	{
	}

	public Data_BattleUserCardDataList()
	{
	}

    /// <summary>
    /// ユーザーカードID
    /// </summary>
    public System.UInt32 user_card_id { get; set; }

    /// <summary>
    /// カードマスターID
    /// </summary>
    public System.UInt32 mst_card_id { get; set; }

    /// <summary>
    /// 現在HP
    /// </summary>
    public System.Int32 hp { get; set; }

    /// <summary>
    /// 最大のHP
    /// </summary>
    public System.Int32 max_hp { get; set; }

    /// <summary>
    /// カードマスターデータ
    /// </summary>
    public MasterCardData mst_card { get; set; }

    /// <summary>
    /// キャラマスターデータ
    /// </summary>
    public MasterCharaData mst_chara { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        // Optional: user_card_id stays 0 when absent. Data_Battle_Wave also uses this class for
        // the opposing side's cards in pvp_enemy_card_data_list.
        if (this.Contains("user_card_id"))
        {
            user_card_id = this.getValue<System.UInt32>("user_card_id");
        }
        mst_card_id = this.getValue<System.UInt32>("mst_card_id");
        hp = this.getValue<System.Int32>("hp");
        max_hp = this.getValue<System.Int32>("max_hp");

        // Master lookups are keyed by the ID's string form, e.g. 1024 becomes "1024".
        mst_card = MasterBase<MasterCardData>.Get(this.mst_card_id.ToString());
        mst_chara = MasterBase<MasterCharaData>.Get(this.mst_card.CharaId.ToString());
    }
}
