/*
 * Master data for skills, loaded from JSON under "card/" and keyed in m_Dic by SkillId as a
 * string. Each row holds info text, a condition type and an effect type, a rate, two condition
 * values, two effect values and an icon id.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// スキルマスタ用データクラス.
/// </summary>
public class MasterSkillData : MasterBase<MasterSkillData>
{
    /// <summary>
    /// Unlike most masters here, these properties have public setters, so any caller can change a
    /// cached row.
    /// </summary>
    public uint SkillId { set; get; }
    public string SkillInfo { set; get; }
    public int SkillConditionType { set; get; }
    public int SkillEffectType { set; get; }
    public int SkillRate { set; get; }
    public int SkillCondition1 { set; get; }
    public int SkillCondition2 { set; get; }
    public int SkillEffect1 { set; get; }
    public int SkillEffect2 { set; get; }
    public uint SkillIconId { set; get; }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public MasterSkillData()
    {
        // The parameterless constructor sets every number to 0 and the text to an empty string.
        SkillId = 0;
        SkillInfo = string.Empty;
        SkillConditionType = 0;
        SkillEffectType = 0;
        SkillRate = 0;
        SkillCondition1 = 0;
        SkillCondition2 = 0;
        SkillEffect1 = 0;
        SkillEffect2 = 0;
        SkillIconId = 0;
    }
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterSkillData(object obj)
    {
        Init(obj);
        SkillId = GetValue<uint>("mst_skill_id");
        SkillInfo = GetValue<string>("skill_info");
        SkillConditionType = GetValue<int>("skill_condition_type");
        SkillEffectType = GetValue<int>("skill_effect_type");
        SkillRate = GetValue<int>("skill_rate");
        SkillCondition1 = GetValue<int>("skill_condition1");
        SkillCondition2 = GetValue<int>("skill_condition2");
        SkillEffect1 = GetValue<int>("skill_effect1");
        SkillEffect2 = GetValue<int>("skill_effect2");
        SkillIconId = GetValue<uint>("skill_icon_id");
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
            MasterSkillData m = new MasterSkillData(item);
            // Skill ids must be unique, because Dictionary.Add throws when a key repeats.
            m_Dic.Add(m.SkillId.ToString(), m);
        }
        return true;
    }
}
