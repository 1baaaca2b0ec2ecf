/*
 * Parses one shop pack. It reads the name, description and image, a list of Data_Reward contents,
 * a nested price, a nested purchase limit, and start and end times.
 */
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////
// アイテムパック情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_ItemPack : DataBase
{
    public Data_ItemPack(object obj) : base(obj) { }
    public Data_ItemPack() { }

    public int MasterItemShopId			                { get; private set; }	// マスターアイテムショップID
    public string ItemName			                    { get; private set; }	// アイテム名
    public string Description			                { get; private set; }	// 説明
    public List<Data_Reward> RewardItemList				{ get; private set; }	// アイテムパック報酬リスト
    public Data_ItemPrice ItemPrice                     { get; private set; }	// アイテム価格情報
    public Data_ItemBuyLimit ItemBuyLimit               { get; private set; }	// アイテムパック購入制限情報
    public string StartTime                             { get; private set; }	// 開催開始日時
    public string EndTime                               { get; private set; }	// 開催終了日時
    public string Image                                 { get; private set; }	// 画像

    public override void Init(object obj)
    {
        base.Init(obj);
        // MasterItemShopId is an int, read from the mstItemShopID key.
        MasterItemShopId = getValue<int>("mstItemShopID");
        ItemName = getValue<string>("itemName");
        Description = getValue<string>("description");
        RewardItemList = CreateList<Data_Reward>("rewardItemList");
        // priceData and limitData are nested objects, each handed to its own class. Neither key is
        // checked with Contains first.
        ItemPrice = new Data_ItemPrice(getValue<object>("priceData"));
        ItemBuyLimit = new Data_ItemBuyLimit(getValue<object>("limitData"));
        // Start and end times are kept as raw strings from startTime and endTime and are not
        // converted to DateTime.
        StartTime = getValue<string>("startTime");
        EndTime = getValue<string>("endTime");
        Image = getValue<string>("image");
    }
}
