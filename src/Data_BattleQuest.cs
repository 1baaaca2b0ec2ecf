/*
 * Describes a quest: its ID, its battle areas, a list image, and optional remaining-time data.
 * Init builds LastTimeData only when "otherUnionAttackData" exists and holds a non-null value.
 * HasRemainingSeconds reports whether that object was built. GetRemainingMinutes returns -1 when
 * it was not, and otherwise passes the seconds to UtilBattle.ConvertToMinutesForUnionBattle.
 */
using System;
using System.Collections.Generic;

public class Data_BattleQuest : DataBase
{
    public Data_BattleQuest(object obj)
        : base(obj)
    {
    }

    public Data_BattleQuest()
    {
    }

    /// <summary>
    /// クエストID
    /// </summary>
    public System.UInt32 questID { get; private set; }

    public List<Data_BattleArea> areaList { get; private set; }

    public string listImage { get; private set; }

    public Data_LastTimeData LastTimeData { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        questID = this.getValue<System.UInt32>("questID");
        // Each area is parsed as a Data_BattleArea, which brings its own missions, enemies and
        // reward.
        areaList = CreateList<Data_BattleArea>("areaList");
        listImage = this.getValue<string>("listImage");

        // Both checks are needed because the key can be present while holding null. In that case
        // LastTimeData stays null and the quest reports no remaining time.
        if (Contains("otherUnionAttackData") && getValue<object>("otherUnionAttackData") != null)
        {
            LastTimeData = new Data_LastTimeData(getValue<object>("otherUnionAttackData"));
        }
    }

    public bool HasRemainingSeconds()
    {
        return LastTimeData != null;
    }

    public int GetRemainingMinutes()
    {
        // -1 marks that no remaining-time data was received; callers should check
        // HasRemainingSeconds or test for -1 before using the result.
        if (!HasRemainingSeconds())return -1;
        
        return UtilBattle.ConvertToMinutesForUnionBattle(LastTimeData.RemainingSeconds);
    }
}

public class Data_LastTimeData : DataBase
{
    public Data_LastTimeData(object obj)
        : base(obj)
    {
    }

    public Data_LastTimeData()
    {
    }

    /// <summary>
    /// Read from "remainingSeconds" and used only as the input that Data_BattleQuest converts to
    /// minutes.
    /// </summary>
    public int RemainingSeconds { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        RemainingSeconds = this.getValue<System.Int32>("remainingSeconds");
    }
}
