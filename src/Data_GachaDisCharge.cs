/*
 * Top level of the drop-rate data. The emissions key gives the normal table and decisionEmissions
 * the guaranteed table. Each is a list of per-rarity Data_GachaDisChargeList groups, which in turn
 * hold individual Data_GachaDisChargeParam entries.
 */
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////
// ガチャ排出確率情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaDisCharge : DataBase
{
    public Data_GachaDisCharge(object obj) : base(obj) { }
    public Data_GachaDisCharge() { }

    public List<Data_GachaDisChargeList> DisChargeList						{ get; private set; }	// 排出テーブル	
    public List<Data_GachaDisChargeList> DecisionDisChargeList				{ get; private set; }	// 確定排出テーブル	

    public override void Init(object obj)
    {
        base.Init(obj);
        DisChargeList = CreateList<Data_GachaDisChargeList>("emissions");
        DecisionDisChargeList = CreateList<Data_GachaDisChargeList>("decisionEmissions");
    }
}
