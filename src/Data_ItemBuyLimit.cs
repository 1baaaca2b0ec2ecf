//////////////////////////////////////////////////////////////////////////////////////
// アイテムパック購入制限情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_ItemBuyLimit : DataBase
{
    public Data_ItemBuyLimit(object obj) : base(obj) { }
    public Data_ItemBuyLimit() { }

    public int LimitType		{ get; private set; }	// 制限タイプ
    public int LimitCount		{ get; private set; }	// 制限回数
    public int BuyCount		    { get; private set; }	// 購入数
    public int LimitFlg		    { get; private set; }	// 制限フラグ

    public override void Init(object obj)
    {
        // All four limit values are copied as raw ints from camelCase keys. Comparing BuyCount
        // against LimitCount, or interpreting LimitType and LimitFlg, is left to callers.
        base.Init(obj);
        LimitType = getValue<int>("limitType");
        LimitCount = getValue<int>("limitCount");
        BuyCount = getValue<int>("buyCount");
        LimitFlg = getValue<int>("limitFlg");
    }
}
