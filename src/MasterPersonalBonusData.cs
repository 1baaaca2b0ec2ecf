/*
 * Master data for skinship bonus rows, loaded from JSON under "skinship/". Each row ties a
 * personal id to a personal status id and the points gained. onParse builds one instance per array
 * element and keys m_Dic by PersonalBonusId as a string.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// スキンシップ獲得ボーナスマスタ用データクラス.
/// </summary>
public class MasterPersonalBonusData : MasterBase<MasterPersonalBonusData>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterPersonalBonusData()
    {
        PersonalBonusId = 0;
        PersonalId = 0;
        PersonalBonusValue = 0;
        PersonalStatusId = 0;
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterPersonalBonusData(object obj)
    {
        // Takes the raw row object and hands it straight to Init; GetValue then reads the four
        // columns by key.
        Init(obj);

        PersonalBonusId = GetValue<uint>("mst_personal_bonus_id"); // ボーナスマスターのID
        PersonalId = GetValue<uint>("mst_personal_id"); // 親密のマスターのID
        PersonalBonusValue = GetValue<int>("personal_bonus_value"); // 親密ポイント(獲得)
        PersonalStatusId = GetValue<uint>("mst_personal_status_id"); // ステータスのマスターのID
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
            MasterPersonalBonusData m = new MasterPersonalBonusData(item);
            // Bonus ids must be unique, because Dictionary.Add throws when a key repeats.
            m_Dic.Add(m.PersonalBonusId.ToString(), m);
        }
        return true;
    }

    /// <summary>
    /// ボーナスマスターのID
    /// </summary>
    public uint PersonalBonusId { get; private set; }

    /// <summary>
    /// 親密のマスターのID
    /// </summary>
    public uint PersonalId { get; private set; }

    /// <summary>
    /// 親密ポイント(獲得)
    /// </summary>
    public int PersonalBonusValue { get; private set; }

    /// <summary>
    /// ステータスのマスターのID
    /// </summary>
    public uint PersonalStatusId { get; private set; }
}
