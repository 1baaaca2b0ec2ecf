/*
 * Splits the login bonus payload into three lists: rookie, normal and event. Each is read from the
 * key named like its property and parsed as Data_LoginBonus. All three properties have public
 * setters.
 */
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////
// ログインボーナス情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_LoginBonusList : DataBase
{
    public Data_LoginBonusList(object obj) : base(obj) { }
    public Data_LoginBonusList() { }

    public List<Data_LoginBonus> rookieLoginBonusDataList { get; set; }
    public List<Data_LoginBonus> normalLoginBonusDataList { get; set; }
    public List<Data_LoginBonus> eventLoginBonusDataList { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        rookieLoginBonusDataList = CreateList<Data_LoginBonus>("rookieLoginBonusDataList");
        normalLoginBonusDataList = CreateList<Data_LoginBonus>("normalLoginBonusDataList");
        eventLoginBonusDataList = CreateList<Data_LoginBonus>("eventLoginBonusDataList");
    }
}
