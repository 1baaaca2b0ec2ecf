/*
 * Loads the mission requirement master, which pairs a requirement id with a title and detail text,
 * into the singleton's m_Dic keyed by that id.
 */
using System.Collections.Generic;

public class MasterAreaMissionRequirement : MasterBase<MasterAreaMissionRequirement>
{
    public MasterAreaMissionRequirement(){}

    // Jsonパース用 初期化に使用する
    public MasterAreaMissionRequirement(Dictionary<string, object> dic)
    {
        // Init must run first because the GetValue calls read the row it stores on the singleton.
        Init(dic);

        mission_requirement_id = GetValue<uint>("mission_requirement_id");
        quest_mission_title = GetValue<string>("quest_mission_title");
        quest_mission_detail = GetValue<string>("quest_mission_detail");
    }

    public uint mission_requirement_id { get; private set; }
    public string quest_mission_title { get; private set; }
    public string quest_mission_detail { get; private set; }

    protected override string makeFullPath(string fileName)
    {
        return "quest/" + fileName;
    }

    // マスタのパース
    protected override bool onParse(string json)
    {
        List<object> loadedObj = MiniJSON.Json.Deserialize(json) as List<object>;

        for (int i = 0; i < loadedObj.Count; ++i)
        {
            Dictionary<string, object> data = loadedObj[i] as Dictionary<string, object>;
            MasterAreaMissionRequirement requirement = new MasterAreaMissionRequirement(data);

            // Keyed by the id's decimal text, so Get("5") returns the record whose
            // mission_requirement_id is 5; a duplicate id makes Add throw.
            m_Dic.Add(requirement.mission_requirement_id.ToString(), requirement);
        }

        return true;
    }
}
