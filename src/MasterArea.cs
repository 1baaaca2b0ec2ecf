/*
 * Holds one row of the area master and, as that master's MasterBase singleton, parses the whole
 * JSON array into m_Dic keyed by area id. onParse builds each record through the dictionary
 * constructor, which calls Init before any GetValue because GetValue reads the row Init parked on
 * the shared singleton. GetAriaList then scans all loaded areas for those belonging to one quest.
 */
using System.Collections.Generic;

public class MasterArea : MasterBase< MasterArea>
{
    public MasterArea(){}

    public MasterArea(Dictionary<string, object> dic)
    {
        // Init stores dic on the singleton, not on this record, so it must come before the
        // GetValue calls below.
        Init(dic);

        mst_area_id = GetValue<uint>("mst_area_id");
        sort_no = GetValue<int>("sort_no");
        area_name = GetValue<string>("area_name");
        mst_quest_id = GetValue<uint>("mst_quest_id");
        area_no = GetValue<int>("area_no");
        use_ap = GetValue<int>("use_ap");
        wave_count = GetValue<int>("wave_count");
        appear_enemy_count = GetValue<int>("appear_enemy_count");
        enable_continue_flg = GetValue<int>("enable_continue_flg");
        no_helper_flg = GetValue<int>("no_helper_flg");
        card_limit_id = GetValue<uint>("card_limit_id");
        start_scenario_id = GetValue<uint>("start_scenario_id");
        end_scenario_id = GetValue<uint>("end_scenario_id");
        reward_pack_id = GetValue<uint>("reward_pack_id");
        first_reward_pack_id = GetValue<uint>("first_reward_pack_id");
        description = GetValue<string>("description");
    }

    public uint mst_area_id { get; private set; }
    public int sort_no { get; private set; }
    public string area_name { get; private set; }
    public uint mst_quest_id { get; private set; }
    public int area_no { get; private set; }
    public int use_ap { get; private set; }
    public int wave_count { get; private set; }
    public int appear_enemy_count { get; private set; }
    public int enable_continue_flg { get; private set; }
    public int no_helper_flg { get; private set; }
    public uint card_limit_id { get; private set; }
    public uint start_scenario_id { get; private set; }
    public uint end_scenario_id { get; private set; }
    public uint reward_pack_id { get; private set; }
    public uint first_reward_pack_id { get; private set; }
    public string description { get; private set; }

    protected override string makeFullPath(string fileName)
    {
        // Puts this master under quest/: for a fileName "x", Create checks for the download path +
        // "master/quest/x.json".
        return "quest/" + fileName;
    }

    // マスタのパース
    protected override bool onParse(string json)
    {
        List<object> loadedObj = MiniJSON.Json.Deserialize(json) as List<object>;

        for (int i = 0; i < loadedObj.Count; ++i)
        {
            Dictionary<string, object> dic = loadedObj[i] as Dictionary<string, object>;

            MasterArea area = new MasterArea(dic);

            // Keys are the id as decimal text, so area 1001 is fetched with Get("1001"); a
            // repeated id makes Dictionary.Add throw, which onRead and onReadResource catch, mark
            // as ERROR_INVALID_DATA and rethrow.
            m_Dic.Add(area.mst_area_id.ToString(), area);
        }

        return true;
    }

    public static List<MasterArea> GetAriaList(uint questID)
    {
        // null means the master is not loaded, which callers must tell apart from the empty list
        // returned when the quest has no areas.
        if (s_Instance.m_Dic == null || s_Instance.m_Dic.Count <= 0)
        {
            UnityEngine.Debug.LogError("エリアマスタは読み込まれていない");
            return null;
        }

        // Scans every loaded area; the result keeps the dictionary's enumeration order and is not
        // sorted by sort_no here.
        List<MasterArea> aria = new List<MasterArea>(s_Instance.m_Dic.Values);
        List<MasterArea> ret = new List<MasterArea>();
        for (int i = 0; i < aria.Count; ++i)
        {
            if (aria[i].mst_quest_id == questID)
            {
                ret.Add(aria[i]);
            }
        }

        return ret;
    }
}
