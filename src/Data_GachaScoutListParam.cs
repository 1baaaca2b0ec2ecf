//////////////////////////////////////////////////////////////////////////////////////
// ガチャリストパラメータ
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaScoutListParam : DataBase
{
    public Data_GachaScoutListParam(object obj) : base(obj) { }
    public Data_GachaScoutListParam() { }

    public uint MstGachaLineupId				{ get; private set; }	// ガチャラインID
    public int RewardType						{ get; private set; }	// 報酬種別
	public int RewardTypeValue 					{ get; private set; } 	// 報酬種別値
	public int RewardCount						{ get; private set; }	// 報酬数

	/// <summary>
	/// All four values are copied without Contains checks, in the order the properties are
	/// declared.
	/// </summary>
	public override void Init( object obj )
    {
        base.Init(obj);
        MstGachaLineupId = getValue<uint>("mst_gacha_lineup_id");
        RewardType = getValue<int>("reward_type");
		// RewardTypeValue is read as an int from reward_type_value, whereas
		// Data_GachaDisChargeParam reads the same key as a uint.
		RewardTypeValue = getValue<int>("reward_type_value");
        RewardCount = getValue<int>("reward_count");
    }
}
