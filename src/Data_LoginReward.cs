//////////////////////////////////////////////////////////////////////////////////////
// ログイン報酬(現在は日毎ログイン報酬で使用) //// 名前はあまり良くないかもしれない
//////////////////////////////////////////////////////////////////////////////////////

public class Data_LoginReward : Data_RewardData
{
    public Data_LoginReward(object obj) : base(obj) { }
    public Data_LoginReward() : base() { }

    // PARTY_STANDING, IN_PARTY_CHANGE, CHARACTER_LOTS_SHOWING 日毎ログイン報酬
    public int effectType { get; set; }

    // 手紙ID
    public uint letterID { get; set; }

    public override void Init(object obj)
    {
        // The Init of Data_RewardData runs first. Then the two fields specific to daily login
        // rewards are read from effectType and letterID.
        base.Init(obj);

        // effectType stays a raw int, and nothing here maps it to the names listed in the comment
        // on the property.
        effectType = getValue<int>("effectType");
        letterID = getValue<uint>("letterID");
    }
}
