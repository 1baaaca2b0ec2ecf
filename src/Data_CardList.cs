/*
 * Holds a set of user cards read from "userCardList", an optional list of card IDs from
 * "breakawayCardIDs", and the card count. BreakAwayIdList stays null when its key is absent and
 * skips null elements when present, unlike Data_CardDeck, which keeps a 0 for them. GetCardParam
 * scans CardParamList linearly and returns the first card whose MstCardId matches, or null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// カードリスト情報保持クラス
/// </summary>
public class Data_CardList : DataBase
{
    public Data_CardList(object obj)
		: base( obj )
	{
	}

	public Data_CardList()
	{
	}

	/// <summary>
	/// 覚醒成功したカードIDのリスト
	/// </summary>
	public List<uint> BreakAwayIdList{ get ; private set ; }

	/// <summary>
	/// 撮ったカード
	/// </summary>
	public List<Data_CardParam> CardParamList { get; private set; }

    public int CardNum { get; private set; }

	public override void Init( object obj )
	{
		base.Init( obj );

		CardParamList = CreateList<Data_CardParam>("userCardList");
		if(Contains("breakawayCardIDs"))
		{
			BreakAwayIdList = new List<uint> ();
			List<System.Object> dataList = getValue<System.Collections.Generic.List<System.Object>>("breakawayCardIDs");
			if (dataList != null)
			{
				for (int i = 0; i < dataList.Count; i++)
				{
					if (dataList[i] != null)
					{
						BreakAwayIdList.Add(System.UInt32.Parse(dataList[i].ToString()));
					}
				}
			}
		}
		// If CreateList yields null, CardNum keeps its default of 0.
		if (CardParamList != null)
		{
			CardNum = CardParamList.Count;
		}
	}


	/// <summary>
	/// mstCardIDがcardParamListに含まれていたらそのcardParamを返す。
	/// </summary>
	public Data_CardParam GetCardParam(uint mstCardID)
	{
		// The first match wins when the same master card appears more than once. CardParamList
		// must be non-null, so Init needs to have run.
		for (var i = 0; i < CardParamList.Count; i ++)
		{
			if (CardParamList[i].MstCardId == mstCardID)
			{
				return CardParamList[i];
			}
		}
		return null;
	}
}
