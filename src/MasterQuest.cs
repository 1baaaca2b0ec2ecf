/*
 * Master data for quest rows, loaded from JSON under "quest/" and keyed in m_Dic by mst_quest_id
 * as a string. Each row carries display text, a type code, a start and end time, and open weekdays
 * and hours as strings. GetAriaList hands the quest id to MasterArea to get the quest's areas.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// クエストマスタ用データクラス.
/// </summary>
public class MasterQuest : MasterBase<MasterQuest>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterQuest() { }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterQuest(object obj)
    {
        Init(obj);
        this.mst_quest_id = GetValue<uint>("mst_quest_id");
        this.sort_no = GetValue<int>("sort_no");
        this.quest_name = GetValue<string>("quest_name");
        this.description = GetValue<string>("description");
        this.quest_type = GetValue<uint>("quest_type");
        this.quest_title = GetValue<string>("quest_title");
        // The time columns are read through GetValue<DateTime>; week_cds and hours are kept as raw
        // strings and are not parsed here.
        this.start_time = GetValue<DateTime>("start_time");
        this.end_time = GetValue<DateTime>("end_time");
        this.week_cds = GetValue<string>("week_cds");
        this.hours = GetValue<string>("hours");
    }

    /// <summary>
    /// FullPathへの起点を指定する.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("quest/");
        sb.Append(fileName);
        return sb.ToString();
    }

    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            // Rows are cast to dictionaries before reaching the object-typed constructor; an
            // element that is not an object arrives as null.
            Dictionary<string, object> item = list[i] as Dictionary<string, object>;
            MasterQuest m = new MasterQuest(item);
            // Quest ids must be unique, because Dictionary.Add throws on a duplicate.
            m_Dic.Add(m.mst_quest_id.ToString(), m);
        }
        return true;
    }

    /// <summary>
    /// クエストID
    /// </summary>
    public uint mst_quest_id { get; private set; }

    /// <summary>
    /// get_listの表示順
    /// </summary>
    public int sort_no { get; private set; }

    /// <summary>
    /// クエスト名
    /// </summary>
    public string quest_name { get; private set; }
    
    /// <summary>
    /// クエスト説明文
    /// </summary>
    public string description { get; private set; }

    /// <summary>
    /// クエストタイプ[1:通常、2:日替わり、3:週替わり、6:イベント]
    /// </summary>
    public uint quest_type { get; private set; }

    /// <summary>
    /// 右上の表示文字 null表示無し
    /// </summary>
    public string quest_title { get; private set; }
    
    /// <summary>
    /// 開始日時
    /// </summary>
    public DateTime start_time { get; private set; }

    /// <summary>
    /// 終了日時
    /// </summary>
    public DateTime end_time { get; private set; }

    /// <summary>
    /// クエストが開いている曜日
    /// </summary>
    public string week_cds { get; private set; }

    /// <summary>
    /// クエストが開いている時間帯
    /// </summary>
    public string hours { get; private set; }

    /// <summary>
    /// エリア情報リストを取得する.
    /// </summary>
    public List<MasterArea> GetAriaList() {
        // Does no filtering of its own; it delegates to MasterArea.GetAriaList with this quest's
        // id.
        return MasterArea.GetAriaList(this.mst_quest_id);
    }
}
