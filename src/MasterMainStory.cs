/*
 * Master data for main story rows, loaded from JSON under the "story/" folder. onParse expects a
 * top-level JSON array, builds one instance per object and stores it in m_Dic under its
 * mst_main_story_id as a string. GetArmyChapterList walks chapter ids upward from 0 and returns
 * one row per chapter for a union, stopping at the first chapter number that has no row.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// メイン隊伍ストーリーマスタ用データクラス.
/// </summary>
public class MasterMainStory : MasterBase<MasterMainStory>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterMainStory() { }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterMainStory(Dictionary<string, object> dic)
    {
        // Init receives this row's dictionary, and each GetValue call below reads one column of
        // that row by key.
        Init(dic);
        this.mst_main_story_id = GetValue<uint>("mst_main_story_id"); // メイン隊伍ストーリーのID
        this.mst_union_id = GetValue<uint>("mst_union_id"); // 隊伍のID
        this.chapter_id = GetValue<uint>("chapter_id"); // 章ID
        this.chapter_title = GetValue<string>("chapter_title"); // 章タイトル
        this.story_id = GetValue<uint>("story_id"); // 章内の話数
        this.story_title = GetValue<string>("story_title"); // 章内の話タイトル
        this.open_key_count = GetValue<int>("open_key_count"); // カギ消費開放数
        this.open_stone_count = GetValue<int>("open_stone_count"); // 石消費開放数
        this.story_script_name = GetValue<string>("story_script_name"); // ストーリースプリクト名
        this.chapter_desc = GetValue<string>("chapter_desc"); // 第n章テキスト
        this.chapter_background_image = GetValue<string>("chapter_background_image"); // 背景画像
        this.chapter_list_image = GetValue<string>("chapter_list_image"); // 章立て画像
    }

    /// <summary>
    /// FullPathへの起点を指定する.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("story/");
        sb.Append(fileName);
        return sb.ToString();
    }

    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, object> item = list[i] as Dictionary<string, object>;
            MasterMainStory m = new MasterMainStory(item);
            // Ids must be unique within the file, because Dictionary.Add throws on a repeated key.
            m_Dic.Add(m.mst_main_story_id.ToString(), m);
        }
        return true;
    }

    /// <summary>
    /// メイン隊伍ストーリーのID
    /// </summary>
    public uint mst_main_story_id { get; private set; }

    /// <summary>
    /// 隊伍のID
    /// </summary>
    public uint mst_union_id { get; private set; }

    /// <summary>
    /// 章ID
    /// </summary>
    public uint chapter_id { get; private set; }

    /// <summary>
    /// 章タイトル
    /// </summary>
    public string chapter_title { get; private set; }

    /// <summary>
    /// 章内の話数
    /// </summary>
    public uint story_id { get; private set; }

    /// <summary>
    /// 章内の話タイトル
    /// </summary>
    public string story_title { get; private set; }

    /// <summary>
    /// カギ消費開放数
    /// </summary>
    public int open_key_count { get; private set; }

    /// <summary>
    /// 石消費開放数
    /// </summary>
    public int open_stone_count { get; private set; }

    /// <summary>
    /// ストーリースプリクト名
    /// </summary>
    public string story_script_name { get; private set; }

    /// <summary>
    /// 第n章テキスト
    /// </summary>
    public string chapter_desc { get; private set; }

    /// <summary>
    /// 背景画像
    /// </summary>
    public string chapter_background_image { get; private set; }

    /// <summary>
    /// 章立て画像
    /// </summary>
    public string chapter_list_image { get; private set; }

    //--------------------------------------------------------------
    // 静的メソッド
    //--------------------------------------------------------------
    /// <summary>
    /// 指定した隊伍IDのメイン隊伍ストーリーリストを作成.
    /// 同時にソートをかける.
    /// </summary>
    public static List<MasterMainStory> GetArmyChapterList(uint unionID)
    {
        // Returns null, not an empty list, when the master is unloaded or has no rows, so callers
        // must handle both null and empty results.
        if (s_Instance.m_Dic == null || 0 >= s_Instance.m_Dic.Count)
        {
            UnityEngine.Debug.LogError("メインストーリーマスタは読み込まれていない");
            return null;
        }

        // データを流し込む
        List<MasterMainStory> mstMainStoryDic = new List<MasterMainStory>(s_Instance.m_Dic.Values);

        // 返却用
        List<MasterMainStory> list = new List<MasterMainStory>();

        // 第1章から順に取り出していく
        uint chapter = 0;
        // Each pass looks for chapter number `chapter` in the given union and keeps only the first
        // matching row found, even if the chapter has several stories. Example: if union 5 has
        // rows for chapters 0, 1, 1 and 3, the result holds the chapter 0 row and one chapter 1
        // row. The search then stops at chapter 2, so chapter 3 is never returned.
        while (true) {
            bool isGetChapter = false;

            //mstMainStoryDicからchapterに該当するデータを取り出す.
            //ついでに引数で指定されている隊伍IDのものだけをリストに登録する
            for (int i = 0; i < mstMainStoryDic.Count; i++) {
                // 第n章で且つ隊伍ID一致
                if (mstMainStoryDic[i].chapter_id == chapter && 
                    mstMainStoryDic[i].mst_union_id == unionID ) {
                    list.Add(mstMainStoryDic[i]);
                    isGetChapter = true;
                    break;
                }
            }

            // 取得していなければ、戻る.
            if (isGetChapter) {
                // Moves to the next chapter only when the current one was found, so the list comes
                // out in ascending chapter order with no gaps.
                chapter++;
            } else {
                break;
            }
        }

        // Empty when the union has no chapter 0 row.
        return list;
    }
}
