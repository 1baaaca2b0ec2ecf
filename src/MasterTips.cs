/*
 * Master data for tips rows, loaded from JSON under "tips/" and keyed in m_Dic by mst_dl_txt_id as
 * a string. A row carries a type code and a title and text. It can also carry a union id, or a
 * character id with profile fields, plus a start and end time. GetTipsList returns the rows of one
 * type, by default only those whose period contains the current local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON;

/// <summary>
/// チップスマスタ用データクラス.
/// </summary>
public class MasterTips : MasterBase<MasterTips>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterTips() { }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterTips(Dictionary<string, object> dic)
    {
        Init(dic);
        this.mst_dl_txt_id = GetValue<uint>("mst_dl_txt_id"); // download_txt内のid
        this.dl_txt_type = GetValue<int>("dl_txt_type"); // download_txt内の分類
        this.mst_union_id = GetValue<uint>("mst_union_id"); // 隊伍ガイドの場合の隊伍
        this.mst_chara_id = GetValue<uint>("mst_chara_id"); // 武将プロフィールの場合の武将
        this.tips_title = GetValue<string>("tips_title"); // チップスのタイトル
        this.tips_desc = GetValue<string>("tips_desc"); // 得たチップスの詳細説明文
        this.chara_name = GetValue<string>("chara_name"); // 武将名
        this.chara_voice_actor = GetValue<string>("chara_voice_actor"); // 担当声優
        this.chara_illustrator = GetValue<string>("chara_illustrator"); // 担当画師
        this.chara_age = GetValue<string>("chara_age"); // 年齢
        this.chara_height = GetValue<string>("chara_height"); // 身長
        this.chara_favorite_food = GetValue<string>("chara_favorite_food"); // 好物
        this.chara_desc = GetValue<string>("chara_desc"); // 武将説明
        this.start_time = GetValue<DateTime>("start_time"); // 開始日
        this.end_time = GetValue<DateTime>("end_time"); // 終了日
    }

    /// <summary>
    /// FullPathへの起点を指定する.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("tips/");
        sb.Append(fileName);
        return sb.ToString();
    }

    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, object> item = list[i] as Dictionary<string, object>;
            MasterTips m = new MasterTips(item);
            m_Dic.Add(m.mst_dl_txt_id.ToString(), m);
        }
        return true;
    }

    /// <summary>
    /// download_txt内のid
    /// </summary>
    public uint mst_dl_txt_id { get; private set; }

    /// <summary>
    /// download_txt内での分類
    /// </summary>
    public int dl_txt_type { get; private set; }

    /// <summary>
    /// 隊伍ガイドの場合の隊伍ID
    /// </summary>
    public uint mst_union_id { get; private set; }

    /// <summary>
    /// 武将プロフィールの場合の武将ID
    /// </summary>
    public uint mst_chara_id { get; private set; }

    /// <summary>
    /// チップスのタイトル
    /// </summary>
    public string tips_title { get; private set; }

    /// <summary>
    /// 得たチップスの詳細説明文
    /// </summary>
    public string tips_desc { get; private set; }

    /// <summary>
    /// 武将名
    /// </summary>
    public string chara_name { get; private set; }

    /// <summary>
    /// 担当声優
    /// </summary>
    public string chara_voice_actor { get; private set; }

    /// <summary>
    /// 担当画師
    /// </summary>
    public string chara_illustrator { get; private set; }

    /// <summary>
    /// 年齢
    /// </summary>
    public string chara_age { get; private set; }

    /// <summary>
    /// 身長
    /// </summary>
    public string chara_height { get; private set; }

    /// <summary>
    /// 好物
    /// </summary>
    public string chara_favorite_food { get; private set; }

    /// <summary>
    /// 武将説明
    /// </summary>
    public string chara_desc { get; private set; }

    /// <summary>
    /// 開始日
    /// </summary>
    public DateTime start_time { get; private set; }

    /// <summary>
    /// 終了日
    /// </summary>
    public DateTime end_time { get; private set; }

    /// <summary>
    /// 指定したデータタイプのリストを作成.
    /// </summary>
    public static List<MasterTips> GetTipsList(int type, bool withinPeriod = true)
    {
        // Returns null, not an empty list, when the master is unloaded or empty.
        if (s_Instance.m_Dic == null || 0 >= s_Instance.m_Dic.Count)
        {
            SBDebugManager.LogError("チップスマスタは読み込まれていない");
            return null;
        }

        // データを流し込む
        List<MasterTips> mstTipsDic = new List<MasterTips>(s_Instance.m_Dic.Values);

        // 返却用
        List<MasterTips> list = new List<MasterTips>();

        // 指定したデータタイプのものだけをリストに登録する
        for (int i = 0; i < mstTipsDic.Count; i++) {
            // When withinPeriod is true, a row is kept only if start_time <= now <= end_time, with
            // both ends included. Example: for a start of 10:00 and an end of 12:00, a row is kept
            // at 12:00 and skipped at 12:00:01. DateTime.Now gives local time and is read again
            // for each row.
            if (withinPeriod) {
                DateTime currentTime = DateTime.Now;
                if (currentTime < mstTipsDic[i].start_time ||
                    currentTime > mstTipsDic[i].end_time) {
                    continue;
                }
            }

            // The type filter runs after the period check, so with withinPeriod false every row of
            // that type is returned.
            if (type == mstTipsDic[i].dl_txt_type) {
                list.Add(mstTipsDic[i]);
            }
        }
        // Empty when nothing matches, which callers can tell apart from the null returned for an
        // unloaded master.
        return list;
    }
}
