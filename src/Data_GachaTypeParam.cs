/*
 * Describes one draw option of a gacha, either single or multi. Init reads ids, texts, prize
 * count, price data and limit flags from snake_case keys. Integer flags are turned into bools, and
 * only the display limit date is optional.
 */
using System;

//////////////////////////////////////////////////////////////////////////////////////
// ガチャタイプ情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaTypeParam : DataBase
{
    public Data_GachaTypeParam(object obj) : base(obj) { }
    public Data_GachaTypeParam() { }

	/// <summary>
	/// The values are explicit: 0, 1 and 2. PriceType below stays an int, so compare it with
	/// (int)ePriceType.PAY and the other members.
	/// </summary>
	public enum ePriceType
	{
		PAY		  = 0,		// 有料
		NOTPAY	  = 1,		// 無料
		ITEM	  = 2,		// アイテム
	}

    public uint MstGachaId								{ get; private set; }		// ガチャID
    public uint GachaSetId								{ get; private set; }		// ガチャセットID
    public string GachaName								{ get; private set; }		// ガチャ名	
    public string Description							{ get; private set; }		// ガチャ説明	
    public int PrizeCount								{ get; private set; }		// 排出数	
    public int PriceType								{ get; private set; }		// 価格種類 0:有料、1:無料
    /// <summary>
    /// PriceValue (uint, from price_value) and PriceCount (int, from price_count) are two separate
    /// amounts, and both are read unconditionally.
    /// </summary>
    public uint PriceValue								{ get; private set; }		// 金額
	public int PriceCount								{ get; private set; }		// 金額
	public int GachaLimitType							{ get; private set; }		// 日本用価格種類
    public int GachaLimitCount							{ get; private set; }		// 日本用価格
    public string PresentText							{ get; private set; }		// おまけ文言
    public bool OnceLimitFlg							{ get; private set; }		// ガチャ初回消費無料枠フラグ
    public bool ScoutFlg								{ get; private set; }		// 確定ガチャフラグ
    public int WithinCount								{ get; private set; }		// 無料限定ガチャの実行可能回数
    public DateTime DisplayLimitDate					{ get; private set; }		// 無料限定ガチャの表示終了時間

    public override void Init(object obj)
    {
        base.Init(obj);
        MstGachaId = getValue<uint>("mst_gacha_id");
        GachaSetId = getValue<uint>("gacha_set_id");
        GachaName = getValue<string>("gacha_name");
        Description = getValue<string>("description");
        PrizeCount = getValue<int>("prize_count");
        PriceType = getValue<int>("price_type");
        PriceValue = getValue<uint>("price_value");
        PriceCount = getValue<int>("price_count");
		GachaLimitType = getValue<int>("gacha_limit_type");
        GachaLimitCount = getValue<int>("gacha_limit_count");
        PresentText = getValue<string>("present_text");
        // Any nonzero scout_flg gives true: 1 or 2 give true, 0 gives false. The same rule applies
        // to limit_flg below.
        ScoutFlg = getValue<int>("scout_flg") == 0 ? false : true;
        // Without display_limit_date, DisplayLimitDate is new DateTime(). This is the only key in
        // this Init checked with Contains.
        if ( Contains("display_limit_date") ) DisplayLimitDate = getValue<DateTime>("display_limit_date");
        else                                  DisplayLimitDate = new DateTime();
        OnceLimitFlg = getValue<int>("limit_flg") == 0 ? false : true;
        WithinCount = getValue<int>("within_count");
    }
}
