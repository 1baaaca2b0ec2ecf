/*
 * Holds one event story record taken from a data object. The object goes to DataBase, and Init
 * copies each named key into a property with a private setter. Because the setters are private,
 * the values change only when Init runs again on another object.
 */
using System;

public class Data_EventStory : DataBase
{
    public Data_EventStory(object obj) : base(obj) { }

	public Data_EventStory() { }

    //--チャートを取得する編-------------------------------------
    /// <summary>
    /// EventStoryID
    /// </summary>
    public uint mst_event_story_id { get; private set; }
    /// <summary>
    /// イベントの説明文
    /// </summary>
    public string event_desc { get; private set; }
    /// <summary>
    /// ストーリーid
    /// </summary>
    public uint story_id { get; private set; }
    /// <summary>
    /// 背景画像ファイル名
    /// </summary>
    public string background_image { get; private set; }
    /// <summary>
    /// 一覧画像ファイル名
    /// </summary>
    public string list_image { get; private set; }
    /// <summary>
    /// ストーリータイトル
    /// </summary>
    public string story_title { get; private set; }
     /// <summary>
    /// サブタイトル
    /// </summary>
    public string story_sub_title { get; private set; }
    /// <summary>
    /// 開始時間
    /// </summary>
    public DateTime start_time { get; private set; }
    /// <summary>
    /// 終了時間
    /// </summary>
    public DateTime end_time { get; private set; }
    /// <summary>
    /// 新規フラグ
    /// </summary>
    public bool new_flg { get; private set; }
    /// <summary>
    /// 実施期間
    /// </summary>
    public string event_time { get; private set; }

    /// <summary>
    /// Runs base.Init before any lookup, then maps each key to the property of the same name.
    /// start_time and end_time are read as DateTime, while event_time stays a string exactly as
    /// read.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);
        this.mst_event_story_id = this.getValue<uint>("mst_event_story_id");
        this.event_desc = this.getValue<string>("event_desc");
        this.story_id = this.getValue<uint>("story_id");
        this.background_image = this.getValue<string>("background_image");
        this.list_image = this.getValue<string>("list_image");
        this.story_title = this.getValue<string>("story_title");
        this.story_sub_title = this.getValue<string>("story_sub_title");
        this.start_time = this.getValue<DateTime>("start_time");
        this.end_time = this.getValue<DateTime>("end_time");
        // The new flag is read through getBool rather than getValue<bool>, unlike every other
        // field here.
        this.new_flg = this.getBool("new_flg");
        this.event_time = this.getValue<string>("event_time");
    }
    //---------------------------------------------------------
}
