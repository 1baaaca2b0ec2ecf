//////////////////////////////////////////////////////////////////////////////////////
// ガチャ排出確率情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaDisChargeParam : DataBase
{
    public Data_GachaDisChargeParam(object obj) : base(obj) { }
    public Data_GachaDisChargeParam() { }

    public int RewardType							{ get; private set; }	// 報酬種別		
    public uint RewardId								{ get; private set; }	// 報酬ID/魔石数/マジックドロップ数
    public int RewardCount							{ get; private set; }	// 報酬数/(フレンド限定・レアリティのみ1枚)
    public string CardRate							{ get; private set; }	// カード排出率

    public override void Init(object obj)
    {
        base.Init(obj);
        RewardType = getValue<int>("reward_type");
        // RewardId comes from reward_type_value and is a uint here, while Data_GachaScoutListParam
        // reads the same key as an int.
        RewardId = getValue<uint>("reward_type_value");
        RewardCount = getValue<int>("reward_count");
        // The card rate stays a string. This class does no numeric parsing or rounding.
        CardRate = getValue<string>("card_rate");
    }
}
