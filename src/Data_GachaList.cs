using System;
using System.Collections.Generic;


//////////////////////////////////////////////////////////////////////////////////////
// ガチャリスト情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaList : DataBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="obj">object</param>
    public Data_GachaList(object obj) : base(obj) { }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public Data_GachaList() { }

    /// <summary>
    /// ガチャリスト
    /// </summary>
    /// <value>ガチャリスト リスト</value>
    public List<Data_GachaListParam> GachaListParam { get; private set; }

    /// <summary>
    /// 所持アイテムリスト
    /// </summary>
    /// <value>所持アイテム リスト</value>
    public List<Data_UserItem> UserItemList { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		// Parses the gacha list and the player's held items; items are probably used for
		// item-priced gachas.
		base.Init(obj);
        GachaListParam = CreateList<Data_GachaListParam>("gachaList");
        UserItemList = CreateList<Data_UserItem>("itemList");
	}


	// ガチャ挙動チェック条件
	public enum eGachaType {
		/// <summary>
		/// These numbers must match the gachaType ints sent by the server.
		/// </summary>
		UNKNOWN	 =0,
		NORMAL   =1 , //	通常ガチャ
		POINT    =2,  //	ポイントガチャ
		UNION	 =3,  //	ユニオンガチャ
		EVENT	 =4,  //	イベントガチャ
		PAY		 =5,	//	有料ガチャ
		SCOUT	  = 6,	//	確定ガチャ
	}

	// ガチャ表示条件
	public enum eGachaResultType
	{
		None = 0,
		New = 1,			// NEW
		LimitBreak = 2,		// 限界突破
		MaxLimitBreak = 3,	// 最大限界突破
	}
}
