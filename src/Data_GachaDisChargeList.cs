/*
 * One rarity group of a drop table. It holds the rarity number from rare, its rate from rare_rate
 * kept as an unparsed string, and the group's entries from emissions_list, each a
 * Data_GachaDisChargeParam.
 */
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////
// ガチャ排出確率情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaDisChargeList : DataBase
{
    public Data_GachaDisChargeList(object obj) : base(obj) { }
    public Data_GachaDisChargeList() { }

    public int RareType								{ get; private set; }	// レア度		
    public string RareRate							{ get; private set; }	// 排出率	
    public List<Data_GachaDisChargeParam> DisChargeListParam	{ get; private set; }	// 排出リスト

    public override void Init(object obj)
    {
        base.Init(obj);
        RareType = getValue<int>("rare");
        RareRate = getValue<string>("rare_rate");
        DisChargeListParam = CreateList<Data_GachaDisChargeParam>("emissions_list");
    }
}
