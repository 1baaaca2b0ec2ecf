/*
 * Master data for unions, loaded from JSON under "card/" and keyed in m_Dic by UnionId as a
 * string. onParse drops rows whose union_act_season is 0. Main and sub colors are parsed from HTML
 * color strings, and GetList returns the stored rows sorted by ascending sort.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// ユニオンデータマスタ用データクラス.
/// </summary>
public class MasterUnionData : MasterBase<MasterUnionData>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterUnionData() {}

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterUnionData(object obj)
    {
        Init(obj);
        UnionId = GetValue<uint>("mst_union_id");
        UnionName = GetValue<string>("union_name");
        UnionDesc = GetValue<string>("union_description");
        sort = GetValue<int>("sort");
        union_leader_chara = GetValue<uint>("union_leader_chara");
        union_act_season = GetValue<int>("union_act_season");
        // The out argument overwrites color on every TryParseHtmlString call, even a failed one.
        // When parsing fails the property is left unset and keeps default(Color), which is all
        // zeros. Example: "#FF0000" parses to opaque red.
        Color color = Color.white;
        if (ColorUtility.TryParseHtmlString(GetValue<string>("main_color"), out color))
        {
            main_color = color;
        }
        if (ColorUtility.TryParseHtmlString(GetValue<string>("sub_color"), out color))
        {
            sub_color = color;
        }
    }

    /// <summary>
    /// FullPathへの起点を指定する.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("card/");
        sb.Append(fileName);
        return sb.ToString();
    }

    /// <summary>
    /// 独自データに変換される.
    /// </summary>
    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            object item = list[i];
            MasterUnionData m = new MasterUnionData(item);
            // Rows with season 0 never reach m_Dic, so GetList and id lookups cannot return them.
            if ( m.union_act_season == 0 ){ continue; }
            m_Dic.Add(m.UnionId.ToString(), m);
        }
        return true;
    }

    public static List<MasterUnionData> GetList()
    {
        // Reads m_Dic without the null or empty check used by the list builders in the other
        // masters.
        List<MasterUnionData> list = new List<MasterUnionData>(s_Instance.m_Dic.Values);

        // a.sort - b.sort orders by ascending sort value: for sorts 3 and 1 the result is 2, so
        // the row with sort 1 comes first. List.Sort is not stable, so rows with equal sort may
        // come out in any order.
        list.Sort((a, b) => { return a.sort - b.sort; });

        return list;
    }

    /// <summary>
    /// 隊伍ID
    /// </summary>
    public uint UnionId{ get; private set; }

    /// <summary>
    /// 隊伍名
    /// </summary>
    public string UnionName { get; private set; }

    /// <summary>
    /// 隊伍概要
    /// </summary>
    public string UnionDesc { get; private set; }

    /// <summary>
    /// ソートID
    /// </summary>
    public int sort { get; private set; }

    /// <summary>
    /// 表示上部のスプライトに表示する武将ID
    /// </summary>
    public uint union_leader_chara { get; private set; }

    /// <summary>
    /// 隊伍のアルバム画面で銘文(メイン)の色
    /// </summary>
    public Color main_color { get; private set; }

    /// <summary>
    /// 隊伍のアルバム画面で銘文(サブ)の色
    /// </summary>
    public Color sub_color { get; private set; }

    /// <summary>
    /// 隊伍の季節[1:春、2:夏、3:秋、4:冬]
    /// </summary>
    public int union_act_season { get; private set; }
}
