/*
 * Declares the reward fields point, name, type and reward with private setters. Init only runs the
 * base initialization, so in the code here these properties keep their defaults: 0 for the numbers
 * and null for the references.
 */
using UnityEngine;

/// <summary>
///   報酬情報を扱うデータクラス
///   このクラスはデータなのでロジックを内包しない
/// </summary>
public class Data_CoopReward : DataBase
{
    public Data_CoopReward(object obj) : base(obj) { }
    public Data_CoopReward() { }

    //============================================================
    // 各報酬に固有の情報
    //============================================================

    // 報酬ID or ポイント
    public uint point       { get; private set; }

    //============================================================
    // 報酬共通の情報
    //============================================================

    public string name        { get; private set; }
    public int    type        { get; private set; }
    public Data_RewardData reward { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);
    }
}
