/*
 * Parses the cooperative raid-event menu. Init wraps the "eventRaidData" and "userPoint"
 * sub-objects in DataBase and passes them to the EventRaidData and UserPoint constructors, then
 * reads a boss-appearance flag and a script name. EventRaidData, AllPoint and UserPoint are plain
 * classes that read their fields in their constructors from a DataBase, not through Init.
 * EventRaidData also reduces background_image to a name without extension and defaults
 * open_event_story_flg to true when absent, and EventRaidPeriodCheck compares start_time and
 * end_time with Global.localDateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Data_CoopMenu : DataBase
{
    public Data_CoopMenu(object obj)
        : base(obj)
    {
    }

    public Data_CoopMenu()
    {
    }

    public EventRaidData eventRaidData { get; private set; }

    public AllPoint allPoint { get; private set; }

    public UserPoint userPoint { get; private set; }

    public bool appearBossFlg { get; private set; }

    public string scriptName { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        // The constructors take a DataBase, so the raw sub-object is wrapped first.
        this.eventRaidData = new EventRaidData(new DataBase(getValue<object>("eventRaidData")));

        userPoint = new UserPoint((new DataBase(getValue<object>("userPoint"))));

        appearBossFlg = getBool("appearBossFlg");
        scriptName = getValue<string>("scriptName");

    }
}

public class EventRaidData
{
    /// <summary>
    /// Read from "eventPeriodType" through getValue; the numeric values 0 to 3 map to the members
    /// in order.
    /// </summary>
    public enum eEventPeriodType
    {
        Befor = 0,
        Start = 1,
        View = 2,
        End = 3,
    }

    public EventRaidData(DataBase data)
    {
        this.mst_event_raid_id = data.getValue<uint>("mst_event_raid_id");
        this.event_raid_name = data.getValue<string>("event_raid_name");
        this.event_raid_desc = data.getValue<string>("event_raid_desc");
        this.raid_item_type = data.getValue<int>("raid_item_type");
        this.raid_item_value = data.getValue<uint>("raid_item_value");
        this.banner_image = data.getValue<string>("banner_image");
        this.mst_gacha_display_id = data.getValue<uint>("mst_gacha_display_id");
        // rule_image stays null when "rule_image" is absent. Otherwise each string passed to the
        // callback is appended in order.
        if (data.Contains("rule_image"))
        {
            this.rule_image = new List<string>();
            data.GetSplitCodes("rule_image", delegate(System.String st) { rule_image.Add(st); });
        }

        this.start_time = data.getValue<DateTime>("start_time");
        this.end_time = data.getValue<DateTime>("end_time");
        this.ranking_delivery_time = data.getValue<DateTime>("ranking_delivery_time");
        this.view_end_time = data.getValue<DateTime>("view_end_time");
        this.background_image = Util.GetFileName(data.getValue<string>("background_image"));
        this.event_time = data.getValue<string>("event_time");
        this.eventPeriodType = data.getValue<EventRaidData.eEventPeriodType>("eventPeriodType");
        // A missing key defaults the flag to true, not false.
        if (data.Contains("open_event_story_flg"))
        {
            this.open_event_story_flg = data.getBool("open_event_story_flg");
        }
        else
        {
            open_event_story_flg = true;
        }

        // Cuts at the first dot, so a value of "raid_bg.v2.png" at this point becomes "raid_bg".
        // The cut runs after Util.GetFileName has already processed the raw value.
        if (this.background_image.Contains("."))
        {
            this.background_image = this.background_image.Substring(0, this.background_image.IndexOf("."));
        }
    }

	/// <summary>
	/// マスタEventRaidID
	/// </summary>
	public uint mst_event_raid_id { get; private set; }

	/// <summary>
	/// イベントコス名
	/// </summary>
	public string event_raid_name {get;private set;}

	/// <summary>
	/// イベントコス説明文
	/// </summary>
	public string event_raid_desc {get;private set;}

	/// <summary>
	/// 場没育成ボスのアイテムタイプ
	/// </summary>
	public int raid_item_type {get;private set;}

	/// <summary>
	/// 場没育成ボスのアイテムのマスターID
	/// </summary>
	public uint raid_item_value {get;private set;}

	public string background_image {get;private set;}

	/// <summary>
	/// バナー画像
	/// </summary>
	public string banner_image {get;private set;}

	/// <summary>
	/// ガチャの表示アイテムマスターID
	/// </summary>
	public uint mst_gacha_display_id {get;private set;}

	/// <summary>
	/// ルール説明の画像
	/// </summary>
	public List<string> rule_image{get;private set;}

	/// <summary>
	/// イベント開始時間
	/// </summary>
	public DateTime start_time {get;private set;}

	/// <summary>
	/// イベント終了時間
	/// </summary>
	public DateTime end_time {get;private set;}

	/// <summary>
	/// ランキング集計終了時間
	/// </summary>
	public DateTime ranking_delivery_time{get;private set;}

	/// <summary>
	/// イベントビュー終了時間
	/// </summary>
	public DateTime view_end_time {get;private set;}
	
	/// <summary>
	/// イベント期間
	/// </summary>
	public String event_time {get;private set;}
	
	public eEventPeriodType eventPeriodType{get;private set;}

    public bool open_event_story_flg{get;private set;}

    /// <summary>
    /// Both bounds are inclusive: the check returns true when the local time equals start_time or
    /// end_time exactly.
    /// </summary>
    public bool EventRaidPeriodCheck()
    {
        if (start_time <= Global.localDateTime && end_time >= Global.localDateTime)
        {
            return true;
        }
        return false;
    }
}

public class AllPoint
{
	/// <summary>
	/// Both point values are kept as strings, as in UserPoint.
	/// </summary>
	public AllPoint(DataBase data)
	{
		this.sumPoint = data.getValue<string>("sumPoint");
		this.nextRewardNecessaryPoint = data.getValue<string>("nextRewardNecessaryPoint");
		this.receiveRewardFlg = data.getBool("receiveRewardFlg");
	}

	public string sumPoint{get;private set;}
	public string nextRewardNecessaryPoint{get;private set;}
	public bool receiveRewardFlg{get;private set;}
}

public class UserPoint
{

	public UserPoint(DataBase data)
	{
		// rank is a ulong, while point and nextRewardNecessaryPoint are strings and are not
		// parsed.
		this.rank = data.getValue<ulong>("rank");
		this.point = data.getValue<string>("point");
		this.nextRewardNecessaryPoint = data.getValue<string>("nextRewardNecessaryPoint");
		this.presentType = data.getValue<int>("presentType");
		this.presentValue = data.getValue<uint>("presentValue");
		this.presentCount = data.getValue<uint>("presentCount");
		this.receiveUserRewardFlg = data.getBool("receiveUserRewardFlg");
		this.receiveRankingRewardFlg = data.getBool("receiveRankingRewardFlg");
		this.storyID = data.getValue<uint>("storyID");
        // aggregationFlg is false whenever the key is absent.
        if (data.Contains("aggregationFlg")) 
        this.aggregationFlg = data.getBool("aggregationFlg");
        else
            this.aggregationFlg = false;
	}

	public ulong rank{get;private set;}
	public string point{get;private set;}
	public string nextRewardNecessaryPoint{get;private set;}
	public int presentType{get;private set;}
	public uint presentValue{get;private set;}
	public uint presentCount{get;private set;}
	public bool receiveUserRewardFlg{get;private set;}
	public bool receiveRankingRewardFlg{get;private set;}
	public uint storyID{get;private set;}

    public bool aggregationFlg{get;private set;}
}
