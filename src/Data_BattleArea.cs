/*
 * Wraps one battle area record. Init reads the area ID, three mission completion flags, the AP
 * cost and a playability flag from the source data, then builds the enemy list and reward object
 * from nested entries. The three mission flags are also gathered into mission_complete_flg, so
 * callers can index missions 0 to 2 instead of naming each property.
 */
using System;
using System.Collections.Generic;

public class Data_BattleArea : DataBase
{
    public Data_BattleArea(object obj)
        : base(obj)
    {
    }

    public Data_BattleArea()
    {
    }

    public System.UInt32 areaID { get; private set; }

    public bool mission1_complete_flg { get; private set; }

    public bool mission2_complete_flg { get; private set; }

    public bool mission3_complete_flg { get; private set; }

    public List<Boolean> mission_complete_flg { get; private set; }

    public int use_ap { get; private set; }

    public bool possibleFlg { get; private set; }

    public List<Data_QuestEnemy> enemyDataList { get; private set; }

    public Data_RewardData rewardData { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        areaID = this.getValue<System.UInt32>("areaID");
        mission1_complete_flg = getBool("mission1_complete_flg");
        mission2_complete_flg = getBool("mission2_complete_flg");
        mission3_complete_flg = getBool("mission3_complete_flg");
        // The value comes from the "useBp" key even though the property is named use_ap.
        use_ap = this.getValue<System.Int32>("useBp");
        // Built only after the three flags are read, so index 0 holds mission 1, index 1 holds
        // mission 2 and index 2 holds mission 3. The bool values are copied in, so the list does
        // not follow any later change to the individual properties.
        mission_complete_flg = new List<bool>();
        mission_complete_flg.AddRange(new bool[] {
            mission1_complete_flg,
            mission2_complete_flg,
            mission3_complete_flg,
        });
        possibleFlg = getBool("possibleFlg");
        enemyDataList = CreateList<Data_QuestEnemy>("enemyDataList");
        rewardData = new Data_RewardData(this.getValue<object>("rewardDataList"));
    }
}
