/*
 * Holds one login bonus campaign: its name, description, background and count, plus its list of
 * daily Data_LoginReward entries. TotalLoginBonusCount classifies the length of that list.
 */
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////
// ログインボーナス
//////////////////////////////////////////////////////////////////////////////////////

public class Data_LoginBonus : DataBase
{
    public Data_LoginBonus(object obj) : base(obj) { }
    public Data_LoginBonus() { }

    public string loginBonusName { get; set; }
    public string description { get; set; }
    public string backgroundImage { get; set; }
    public int loginBonusCount { get; set; }

    // ログイン報酬リスト
    public List<Data_LoginReward> bonusDataList { get; set; }

    /// <summary>
    /// Computed on each read. A null list logs a warning and returns None. Exactly 7 entries give
    /// Seven. Any other count, for example 0, 8 or 10, gives Ten.
    /// </summary>
    public eTotalLoginBonusCount TotalLoginBonusCount {
        get {
            if (bonusDataList == null) {
                Debug.LogWarning("ログインボーナスリストが null です");
                return eTotalLoginBonusCount.None;
            }

            if (bonusDataList.Count == 7) {
                return eTotalLoginBonusCount.Seven;
            } else {
                return eTotalLoginBonusCount.Ten;
            }
        }
    }

    public enum eTotalLoginBonusCount {
        None,
        Seven,
        Ten,
    }

    public override void Init(object obj)
    {
        base.Init(obj);

        loginBonusName = getValue<string>("loginBonusName");
        description = getValue<string>("description");
        backgroundImage = getValue<string>("backgroundImage");
        // loginBonusCount is read separately and is never compared with bonusDataList.Count.
        loginBonusCount = getValue<int>("loginBonusCount");

        bonusDataList = CreateList<Data_LoginReward>("bonusDataList");
    }
}
