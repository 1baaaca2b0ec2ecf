/*
 * Master data for player levels, each row pairing a level with its cumulative experience. onParse
 * keys m_Dic by the row id UserLevelId, not by UserLevel, so finding a level by its number takes a
 * scan.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// プレイヤーレベル.
/// </summary>
public class MasterUserLevelData : MasterBase<MasterUserLevelData>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterUserLevelData()
    {
        UserLevelId = 0;
        UserLevel = 0;
        TotalExp = 0;
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterUserLevelData(object obj)
    {
        Init(obj);

        UserLevelId = GetValue<uint>("mst_user_level_id");
        UserLevel = GetValue<uint>("user_level");
        TotalExp = GetValue<uint>("total_exp");
    }

    /// <summary>
    /// FullPathへの起点を指定する.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // No folder prefix is added, so the path is the file name alone.
        sb.Append(fileName);
        return sb.ToString();
    }

    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            object item = list[i];
            MasterUserLevelData m = new MasterUserLevelData(item);
            // Row ids must be unique, because Dictionary.Add throws when a key repeats.
            m_Dic.Add(m.UserLevelId.ToString(), m);
        }
        return true;
    }

    /// <summary>
    /// データID
    /// </summary>
    public uint UserLevelId { get; private set; }

    /// <summary>
    /// プレイヤーレベル
    /// </summary>
    public uint UserLevel { get; private set; }

    /// <summary>
    /// 累計経験値
    /// </summary>
    public uint TotalExp { get; private set; }
}
