/*
 * Master data for skinship intimacy rows, loaded from JSON under "skinship/". Each row links a
 * personal id to a card id, a state name and a point cap. onParse builds one instance per array
 * element and keys m_Dic by PersonalId as a string.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// スキンシップ 親密度マスタ用データクラス.
/// </summary>
public class MasterPersonalData : MasterBase<MasterPersonalData>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterPersonalData()
    {
        // PersonalMaxValue is not assigned here and keeps the int default of 0.
        PersonalId = 0;
        CardId = 0;
        PersonalName = string.Empty;
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterPersonalData(object obj)
    {
        Init(obj);

        PersonalId = GetValue<uint>("mst_personal_id"); // 親密ステータスのマスターのID
        CardId = GetValue<uint>("mst_card_id"); // カードのマスターのID
        PersonalName = GetValue<string>("personal_name"); // 親密状態
        PersonalMaxValue = GetValue<int>("personal_max_value"); // 親密ポイントの上限値
    }

    /// <summary>
    /// FullPathへの起点を指定する.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("skinship/");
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
            MasterPersonalData m = new MasterPersonalData(item);
            // Keyed by PersonalId, not CardId, so a lookup by card id needs a scan over the rows.
            m_Dic.Add(m.PersonalId.ToString(), m);
        }
        return true;
    }

    /// <summary>
    /// 親密ステータスのマスターのID
    /// </summary>
    public uint PersonalId { get; private set; }

    /// <summary>
    /// カードのマスターのID
    /// </summary>
    public uint CardId { get; private set; }

    /// <summary>
    /// 親密状態
    /// </summary>
    public string PersonalName { get; private set; }

    /// <summary>
    /// 親密ポイントの上限値
    /// </summary>
    public int PersonalMaxValue { get; private set; }
}
