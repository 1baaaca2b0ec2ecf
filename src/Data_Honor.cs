// Unlock条件
// Mission Data_MstHonor.conditionMstMissionId
// Battle Data_MstHonor.conditionMstQuestId
// Union Data_MstHonor.conditionMasterUnionID and Data_MstHonor.order
public class Data_Honor : DataBase
{
    /// <summary>
    /// This constructor calls Init(obj) itself after base(obj), so a Data_Honor built from an
    /// object has its fields set on return.
    /// </summary>
    public Data_Honor(object obj) : base(obj) { Init(obj); }
    public Data_Honor() { }

    // マスターデータと紐づけるID
    public uint masterHonorId { get; private set; }

    // 装備状態かどうか
    public bool honorEquippedFlag { get; private set; }

    // 装備時の表示順
    public uint honorEquippedOrder { get; private set; }

    public override void Init(object obj) {
        base.Init(obj);

        masterHonorId = getValue<uint>("mst_honor_id");
        // The equip flag comes through getBool. The display order is a uint from
        // honor_equip_order.
        honorEquippedFlag = getBool("honor_equip_flg");
        honorEquippedOrder = getValue<uint>("honor_equip_order");
    }
}
