//////////////////////////////////////////////////////////////////////////////////////
// アイテム価格情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_ItemPrice : DataBase
{
    public Data_ItemPrice(object obj) : base(obj) { }
    public Data_ItemPrice() { }

    public Data_GachaTypeParam.ePriceType	PriceType { get; private set; }	// 価格タイプ
    public uint PriceID			                    { get; private set; }	// IosProductID 有料のみ
    public int PriceCount			                { get; private set; }	// 価格

    public override void Init(object obj)
    {
        base.Init(obj);
        // priceType is read as an int and cast to Data_GachaTypeParam.ePriceType. The cast never
        // fails, so a number outside 0 to 2 yields an unnamed enum value.
        PriceType = (Data_GachaTypeParam.ePriceType)getValue<int>("priceType");
        PriceID = getValue<uint>("priceID");
        PriceCount = getValue<int>("priceCount");
    }
}
