/*
 * Master data for unit skills, loaded from JSON under "card/" and keyed in m_Dic by UnitSkillID as
 * a string. Each row holds a name, info text and a voice type. The properties have public setters,
 * and the parameterless constructor sets them to zero or empty strings.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// ユニットスキルマスタ用データクラス.
/// </summary>
public class MasterUnitSkillData : MasterBase<MasterUnitSkillData>
{
    public uint UnitSkillID { set; get; }
    public string UnitSkillName { set; get; }
    public string UnitSkillInfo { set; get; }
    public uint UnitVoiceType { set; get; }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public MasterUnitSkillData()
    {
        UnitSkillID = 0;
        UnitSkillName = string.Empty;
        UnitSkillInfo = string.Empty;
        UnitVoiceType = 0;
    }
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterUnitSkillData(object obj)
    {
        Init(obj);
        UnitSkillID = GetValue<uint>("mst_unit_skill_id");
        UnitSkillName = GetValue<string>("unit_skill_name");
        UnitSkillInfo = GetValue<string>("unit_skill_info");
        UnitVoiceType = GetValue<uint>("unit_voice_type");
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

    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            object item = list[i];
            MasterUnitSkillData m = new MasterUnitSkillData(item);
            // Unit skill ids must be unique, because Dictionary.Add throws on a repeated key.
            m_Dic.Add(m.UnitSkillID.ToString(), m);
        }
        return true;
    }
}
