/*
 * Master data for raid bosses, loaded from JSON under "enemy/" and keyed in m_Dic by
 * mst_raid_boss_id as a string. Each row holds a name and texts, a level range, a time limit, type
 * codes, base and max values for HP, SPD, ATK and DEF, an enemy skill id with a float position,
 * and an image name.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// レイドボスマスタ用データクラス.
/// </summary>
public class MasterRaidBoss : MasterBase<MasterRaidBoss>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MasterRaidBoss() { }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="dic">辞書型のデータ指定時定義</param>
    public MasterRaidBoss(object obj)
    {
        Init(obj);
        mst_raid_boss_id = GetValue<uint>("mst_raid_boss_id");
        raid_boss_name = GetValue<string>("raid_boss_name");
        description = GetValue<string>("description");
        guide = GetValue<string>("guide");
        // The level bounds and the base and max stats are stored as read; nothing in this class
        // scales stats between them.
        min_level = GetValue<int>("min_level");
        max_level = GetValue<int>("max_level");
        time_limit = GetValue<uint>("time_limit");
        growth_type = GetValue<int>("growth_type");
        atk_type = GetValue<int>("atk_type");
        hp = GetValue<int>("hp");
        spd = GetValue<int>("spd");
        atk = GetValue<int>("atk");
        def = GetValue<int>("def");
        hp_max = GetValue<int>("hp_max");
        spd_max = GetValue<int>("spd_max");
        atk_max = GetValue<int>("atk_max");
        def_max = GetValue<int>("def_max");
        mst_enemy_skill_id = GetValue<uint>("mst_enemy_skill_id");
        // The only float column; every other number is an int or uint.
        enemy_skill_position = GetValue<float>("enemy_skill_position");
        raid_boss_image = GetValue<string>("raid_boss_image");
    }

    /// <summary>
    /// FullPathへの起点を指定する.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("enemy/");
        sb.Append(fileName);
        return sb.ToString();
    }

    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            object item = list[i];
            MasterRaidBoss m = new MasterRaidBoss(item);
            // Boss ids must be unique, because a repeated key makes Dictionary.Add throw.
            m_Dic.Add(m.mst_raid_boss_id.ToString(), m);
        }
        return true;
    }

    public uint mst_raid_boss_id { get; private set; }      // レイドボスのID
    public string raid_boss_name { get; private set; }      // レイドボス名
    public string description { get; private set; }         // 説明文
    public string guide { get; private set; }               // ガイド文
    public int min_level { get; private set; }              // 最小レベル
    public int max_level { get; private set; }              // 最大レベル
    public uint time_limit { get; private set; }            // 制限時間
    public int growth_type { get; private set; }            // 成長度タイプ
    public int atk_type { get; private set; }               // 属性タイプ
    public int hp { get; private set; }                     // 初期HP
    public int spd { get; private set; }                    // 初期SPD
    public int atk { get; private set; }                    // 初期ATK
    public int def { get; private set; }                    // 初期DEF
    public int hp_max { get; private set; }                 // 最大HP
    public int spd_max { get; private set; }                // 最大SPD
    public int atk_max { get; private set; }                // 最大ATK
    public int def_max { get; private set; }                // 最大DEF
    public uint mst_enemy_skill_id { get; private set; }    // 特技ID
    public float enemy_skill_position { get; private set; } // 特技となる場所
    /// <summary>
    /// Image name string read from the raid_boss_image column.
    /// </summary>
    public string raid_boss_image { get; private set; }


}
