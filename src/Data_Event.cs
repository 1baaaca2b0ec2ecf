/*
 * Parses the event screen payload. Data_Event builds two lists through CreateList, one of events
 * and one of filter buttons, and each item is parsed by its own DataBase subclass.
 * Data_EventAnnounce carries an introduction page with images, text and a list of featured cards,
 * each a Data_EventAnnounceChara. Every class reads its fields in Init after the base
 * initialization. Key spellings differ between classes: camelCase in Data_EventData, snake_case in
 * Data_EventFilter.
 */
using System;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////
// イベント
//////////////////////////////////////////////////////////////////////////////////////

public class Data_Event : DataBase
{
    /// <summary>
    /// These are public fields, not properties, so callers can replace either list after Init.
    /// </summary>
    public List<Data_EventData> event_list;
    public List<Data_EventFilter> filterList;

    public Data_Event(object obj) : base(obj){   }
    public Data_Event() { }

    public override void Init(object obj)
    {
        base.Init(obj);

        // The payload key is eventList, although the field is named event_list.
        event_list = CreateList<Data_EventData>("eventList");
        filterList = CreateList<Data_EventFilter>("filterList");
    }
}


public class Data_EventData : DataBase
{
    public Data_EventData(object obj) : base(obj) { }
     public Data_EventData() { }

    // MstイベントID
    public uint          mst_event_id  { get; private set; }
    // イベントタイプ
    public int          event_type    { get; private set; }
    // 開催中イベント画像名
    public string        banner_image  { get; private set; }
    // 未見のイベントかどうかのフラグ
    public bool          newflag        { get; private set; }
    // 開始日時
    public DateTime      start_time    { get; private set; }
	// 並び替えの重み
	public long 		sort		  { get; private set; }
	// 表示テキスト
	public string 		eventName	  { get; private set; }
	


    public override void Init(object obj)
    {
        base.Init(obj);

        // The keys below are camelCase (mstEventID, eventType and so on) and do not match the
        // snake_case property names.
        mst_event_id    = getValue<uint>  ("mstEventID");
        event_type      = getValue<int>    ("eventType");
        banner_image    = getValue<string>  ("bannerImage");
		newflag          = getBool("newflag");
        start_time      = getValue<DateTime>("startTime");
		// A long ordering weight. This class stores it but does no sorting itself.
		sort			= getValue<long>	("sort");
		eventName		= getValue<string>	("eventName");
    }
}


public class Data_EventFilter : DataBase
{
    public Data_EventFilter(object obj) : base(obj) { }
    public Data_EventFilter() { }

    // ボタンに表示されるテキスト
    public string    title          { get; private set; }

    // イベントチェック開始時刻
    public DateTime  start_time     { get; private set; }
    // イベントチェック終了時刻
    public DateTime  end_time       { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        title   = getValue<string>("title");
        // Reads the snake_case keys start_time and end_time, unlike the startTime key in
        // Data_EventData.
        start_time = getValue<DateTime>("start_time");
        end_time   = getValue<DateTime>("end_time");
    }
}

//////////////////////////////////////////////////////////////////////////////////////
// イベント紹介
//////////////////////////////////////////////////////////////////////////////////////

public class Data_EventAnnounce : DataBase
{
    public Data_EventAnnounce(object obj) : base(obj) { }
    public Data_EventAnnounce() { }

	// イベント紹介ヘッダーID
	public uint mstEventNoticeID { get; private set; }
	// イベントタイプ
	public eEventType eventNoticeType { get; private set; }
	/// <summary>
	/// The members have no explicit values, so None is 0, Raid 1, Support 2 and Gacha 3. Reordering
	/// them changes which payload number maps to which type.
	/// </summary>
	public enum eEventType
	{
		None,
		Raid,
		Support,
		Gacha,
	}
	// キービジュアル画像 イベント・ガチャタイトル画像
	public string keyImageName { get; private set; }
	// 背景画像 白余白
	public string bgImageName { get; private set; }
	// テキスト　イベント・ガチャ案内テキスト
	public string eventText { get; private set; }
	// カードリスト
	public List<Data_EventAnnounceChara> cardList { get; private set; }

	public override void Init(object obj)
	{
        base.Init(obj);
		mstEventNoticeID  = getValue<uint>("mstEventNoticeID");
		eventNoticeType  = getValue<eEventType>("eventNoticeType");
		keyImageName  = getValue<string>("keyImageName");
		bgImageName  = getValue<string>("bgImageName");
		eventText  = getValue<string>("eventText");
		// Each cardList entry becomes a Data_EventAnnounceChara holding a card id and a voice file
		// name.
		cardList = CreateList<Data_EventAnnounceChara>("cardList");
	}
}

// 説明に登場するキャラ
public class Data_EventAnnounceChara : DataBase
{
    public Data_EventAnnounceChara(object obj) : base(obj) { }
    public Data_EventAnnounceChara() { }

	// カードID
	public uint mst_card_id { get; private set; }
	// ボイスファイル名
	public string voice_name { get; private set; }

	public override void Init(object obj)
	{
        base.Init(obj);
		mst_card_id        = getValue<uint>("mst_card_id");
		voice_name         = getValue<string>("voice_name");
	}
}
