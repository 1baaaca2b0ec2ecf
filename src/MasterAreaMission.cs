/*
 * Loads the area mission master into the singleton's m_Dic keyed by mission id, building each
 * record from one JSON object, and GetMissionList collects the missions whose mst_area_id matches
 * a given area.
 */
using System.Collections.Generic;

public class MasterAreaMission : MasterBase<MasterAreaMission>
{
    public MasterAreaMission(){}

    // Jsonパース用 初期化に使用する
    public MasterAreaMission(object obj)
    {
        // Accepts any object; Init keeps it only as a Dictionary<string, object>, and the GetValue
        // calls that follow read that stored row, so Init has to come first.
        Init(obj);

        mst_area_mission_id = GetValue<uint>("mst_area_mission_id");
        mst_area_id = GetValue<uint>("mst_area_id");
        mission_no = GetValue<int>("mission_no");
        mission_requirement_id = GetValue<uint>("mission_requirement_id");
        param1 = GetValue<int>("param1");
        param1_name = GetValue<string>("param1_name");
        param2 = GetValue<int>("param2");
        param2_name = GetValue<string>("param2_name");
        mst_reward_pack_id = GetValue<uint>("mst_reward_pack_id");
    }

    public uint mst_area_mission_id { get; private set; }
    public uint mst_area_id { get; private set; }
    public int mission_no { get; private set; }
    public uint mission_requirement_id { get; private set; }
    public int param1 { get; private set; }
    public string param1_name { get; private set; }
    public int param2 { get; private set; }
    public string param2_name { get; private set; }
    public uint mst_reward_pack_id { get; private set; }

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
            MasterAreaMission mission = new MasterAreaMission(data);

            // Records are keyed by the id's decimal text, and a duplicate mst_area_mission_id
            // makes Add throw.
            m_Dic.Add(mission.mst_area_mission_id.ToString(), mission);
        }

        return true;
    }

    public static List<MasterAreaMission> GetMissionList(uint areaID)
    {
        // null means the mission master is not loaded; an area with no missions yields an empty
        // list instead.
        if (s_Instance.m_Dic == null || s_Instance.m_Dic.Count <= 0)
        {
            UnityEngine.Debug.LogError("エリアマスタは読み込まれていない");
            return null;
        }

        // The scan is linear over all missions, and ret is a new list on each call, so callers may
        // modify it without affecting m_Dic.
        List<MasterAreaMission> list = new List<MasterAreaMission>(s_Instance.m_Dic.Values);
        List<MasterAreaMission> ret = new List<MasterAreaMission>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].mst_area_id == areaID)
            {
                ret.Add(list[i]);
            }
        }

        return ret;
    }
}
