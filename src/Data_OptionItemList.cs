using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 保有アイテムリスト
/// 
/// Data_OptionItemList.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_OptionItemList : DataBase
{
	public Data_OptionItemList(object obj) : base(obj)
	{}

	public Data_OptionItemList()
	{}

	/// <summary>
	/// 保有アイテムリスト
	/// </summary>
	public List<Data_OptionItemListItem> OptionItemListItem
	{
		get;
		private set;
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		// When "userItemList" is missing, OptionItemListItem stays null rather than empty, so
		// callers must handle null.
		if(!Contains("userItemList")) return;

		OptionItemListItem =  this.CreateList<Data_OptionItemListItem>("userItemList", null);
	}

}
/// <summary>
/// 保有アイテムリスト
/// 
/// Data_OptionItemListItem.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_OptionItemListItem : DataBase
{
	// 制限時間テキストカラー
	private const string TEXT_DATE_COLOR = "AA630A";


	public Data_OptionItemListItem(object obj) : base(obj)
	{}

	public Data_OptionItemListItem()
	{}
	/// <summary>
	/// アイテムID
	/// </summary>
	public uint mst_item_id
	{
		get;
		private set;
	}
	/// <summary>
	/// 所有数
	/// </summary>
	public string count
	{
		get;
		private set;
	}
	/// <summary>
	/// 制限時間
	/// </summary>
	public string limit_time
	{
		get;
		private set;
	}
	/// <summary>
	/// 制限の色
	/// </summary>
	public string limit_time_color
	{
		get;
		private set;
	}
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		// The item ID arrives as a string and uint.Parse throws on null, empty, negative or
		// non-numeric text, which aborts the rest of Init.
		mst_item_id = uint.Parse (getValue<string>("mst_item_id"));
		count = getValue<string>("count");
		limit_time = getValue<string>("limit_time");
		limit_time_color = getValue<string>("limit_time_color");
		// The server color wins; the fixed hex color is used only when none is sent.
		if(string.IsNullOrEmpty(limit_time_color)) limit_time_color = TEXT_DATE_COLOR;
	}

}
