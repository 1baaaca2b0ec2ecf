/*
 * Parses a draw result: the cards obtained, the reward entries, a present text and some flags. It
 * also derives ResultType from how many cards came back.
 */
using System.Collections.Generic;
using System;

//////////////////////////////////////////////////////////////////////////////////////
// ガチャ結果リスト情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaResultList : DataBase
{
    public Data_GachaResultList(object obj) : base(obj) { }
    public Data_GachaResultList() { }

	public enum eGachaResultType
	{
        Single = 1,     // 1枚
		Multi = 2,      // 複数枚
	}

	public List<Data_CardParam> GachaResultParam						{ get; private set; }	// ガチャカードパラメータ
	public List<Data_RewardData> GachaResultRewardList					{ get; private set; }	// ガチャカード報酬リスト
	public string PresentText										    { get; private set; }	// プレゼントテキスト
	public int ResultType											    { get; private set; }	// リザルトタイプ
	public int LimitAddMaxLevel										    { get; private set; }	// 限界突破により最大レベルが増加する値
	public bool OnceLimitFlg										    { get; private set; }	// ガチャ初回消費無料枠フラグ

    public override void Init(object obj)
    {
        base.Init(obj);
        GachaResultParam = CreateList<Data_CardParam>("getCard");
		// ResultType is derived, not read. Two or more cards give Multi (2), and fewer give Single
		// (1). For example, 10 cards give 2, while 1 card or an empty list give 1. If the list is
		// null, ResultType stays 0, which matches neither member.
		if ( GachaResultParam != null )
		{
			if ( GachaResultParam.Count >= 2 )
			{
				ResultType = (int)eGachaResultType.Multi;
			}
			else
			{
				ResultType = (int)eGachaResultType.Single;
			}
		}
        if (Contains("limit_add_max_level"))
        {
            LimitAddMaxLevel = getValue<int>("limit_add_max_level");
        }
        GachaResultRewardList = CreateList<Data_RewardData>("rewardList");
		PresentText = getValue<string>("present_text");
        // Any nonzero limitFlg sets OnceLimitFlg to true. If the key is absent or the value is 0,
        // it stays false.
        if (Contains("limitFlg"))           OnceLimitFlg = (getValue<int>("limitFlg") == 0 ? false : true);
    }
}
