/*
 * Master data for the status gains granted by skinship, loaded from JSON under "skinship/". Each
 * row names a status, its kind as an int and the amount it rises. onParse keys m_Dic by
 * PersonalStatusId as a string.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// スキンシップ獲得ステータスマスタ用データクラス.
/// </summary>
public class MasterPersonalStatusData : MasterBase<MasterPersonalStatusData>
{
    /// <summary>
    /// 親密ステータスの種類
    /// </summary>
    public enum ePersonalStatusKind {
        /// <summary>
        /// The values run from NONE = 0 to SKILL_ADD = 6 in declaration order, so
        /// PersonalStatusKind 3 cast to this enum gives DEFFENCE.
        /// </summary>
        NONE = 0,       // 初期化、エラー判定用
        HP,             // HP
        ATACK,          // ATACK
        DEFFENCE,       // DEFFENCE
        SPEED,          // SPEED
        SKILL_UP,       // SKILL_UP
        SKILL_ADD,      // SKILL_ADD
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterPersonalStatusData()
    {
        PersonalStatusId = 0;
        PersonalStatusName = string.Empty;
        // 0 matches ePersonalStatusKind.NONE. The property is a plain int, so any value from the
        // file is stored whether or not the enum defines it.
        PersonalStatusKind = 0;
        PersonalStatusValue = 0;
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterPersonalStatusData(object obj)
    {
        Init(obj);

        PersonalStatusId = GetValue<uint>("mst_personal_status_id"); // ステータスのID
        PersonalStatusName = GetValue<string>("personal_status_name"); // 上がるステータス名
        PersonalStatusKind = GetValue<int>("personal_status_kind"); // 上がるステータスの種類
        PersonalStatusValue = GetValue<int>("personal_status_value"); // 上がるステータスの上昇量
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
            MasterPersonalStatusData m = new MasterPersonalStatusData(item);
            // Status ids must be unique, because a repeated key makes Dictionary.Add throw.
            m_Dic.Add(m.PersonalStatusId.ToString(), m);
        }
        return true;
    }

    /// <summary>
    /// ステータスのID
    /// </summary>
    public uint PersonalStatusId { get; private set; }

    /// <summary>
    /// 上がるステータス名
    /// </summary>
    public string PersonalStatusName { get; private set; }

    /// <summary>
    /// 上がるステータスの種類
    /// </summary>
    public int PersonalStatusKind { get; private set; }
    
    /// <summary>
    /// 上がるステータスの上昇量
    /// </summary>
    public int PersonalStatusValue { get; private set; }
}
