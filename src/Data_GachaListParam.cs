/*
 * Parses one gacha banner. It reads display texts and images, plus an optional end time, optional
 * single and multi draw options and an optional union gacha list.
 */
using System.Collections.Generic;
using System;

//////////////////////////////////////////////////////////////////////////////////////
// ガチャリストパラメータ
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaListParam : DataBase
{
    public Data_GachaListParam(object obj) : base(obj) { }
    public Data_GachaListParam() { }

    public int GachaType						{ get; private set; }		// ガチャタイプ
    public string EventName						{ get; private set; }		// ガチャ文言
    public uint MstGachaDisplayId				{ get; private set; }		// ガチャ表示ID
    public string GachaDisplayName				{ get; private set; }		// ガチャ名	
	public string GachaDisplaySubName			{ get; private set; }		// ガチャ副題	
	public string Description					{ get; private set; }		// ガチャ説明	
    public string MainImage						{ get; private set; }		// ガチャ画像	
    public string DetailUrl						{ get; private set; }		// ガチャURL
    public int NewFlg							{ get; private set; }		// NEWフラグ
    public DateTime EndTime						{ get; private set; }		// 終了日時
    public Data_GachaTypeParam SingleGachaData	{ get; private set; }		// タイプ単発ガチャデータ	
    public Data_GachaTypeParam MultiGachaData	{ get; private set; }		// タイプ複数ガチャデータ	
    public List<Data_GachaUnionParam> UnionGachaList	{ get; private set; }	// ユニオンガチャリスト	

    public override void Init(object obj)
    {
        base.Init(obj);
        // GachaType is kept as a raw int and is not cast to an enum here.
        GachaType = getValue<int>("gachaType");
        MstGachaDisplayId = getValue<uint>("mstGachaDisplayID");
        GachaDisplayName = getValue<string>("gachaDisplayName");
		GachaDisplaySubName = getValue<string>("gachaDisplaySubName");
		Description = getValue<string>("description");
        // MainImage reads the mainImageList key as a single string.
        MainImage = getValue<string>("mainImageList");
        DetailUrl = getValue<string>("detailUrl");
        // Without end_time, EndTime is new DateTime(), which equals DateTime.MinValue, so callers
        // can tell "no end time" apart from a real one.
        if ( Contains("end_time") )      EndTime = getValue<DateTime>("end_time");
        else                             EndTime = new DateTime();
        // A missing single or multi key leaves the matching property null, so each draw option
        // must be null-checked before use.
        if (Contains("single"))         SingleGachaData = new Data_GachaTypeParam(getValue<object>("single"));
        if (Contains("multi"))          MultiGachaData = new Data_GachaTypeParam(getValue<object>("multi"));
        // When new_flg is absent, NewFlg stays 0.
        if (Contains("new_flg"))        NewFlg = getValue<int>("new_flg");
        // When unionGachaList is absent, UnionGachaList stays null rather than becoming an empty
        // list.
        if (Contains("unionGachaList")) UnionGachaList = CreateList<Data_GachaUnionParam>("unionGachaList");
    }
}
