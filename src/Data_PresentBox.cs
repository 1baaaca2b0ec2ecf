using System;
using System.Collections.Generic;

/// <summary>
/// プレゼントボックス
/// 
/// Data_PresentBox.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_PresentBox : DataBase
{

	public Data_PresentBox(object obj) : base(obj)
	{}

	public Data_PresentBox()
	{}

	/// <summary>
	/// プレゼントリスト
	/// </summary>
	public List<Data_PresentList> presentList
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
		// When "presentList" is absent, presentList stays null instead of an empty list.
		if(!Contains("presentList")) return;
		presentList =  this.CreateList<Data_PresentList>("presentList", null);
	}

}
/// <summary>
/// プレゼントリスト
/// 
/// Data_PresentList.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_PresentList : DataBase
{
	// 受け取り日テキストカラー
	private const string TEXT_DATE_COLOR = "AA630A";


	public Data_PresentList(object obj) : base(obj)
	{}

	public Data_PresentList()
	{}
	/// <summary>
	/// プレゼントID
	/// </summary>
	public uint ID
	{
		get;
		private set;
	}
	/// <summary>
	/// 報酬タイプ
	/// </summary>
	public uint rewardType
	{
		get;
		private set;
	}
	/// <summary>
	/// 報酬ID	
	/// </summary>
	public uint rewardTypeValue
	{
		get;
		private set;
	}
	/// <summary>
	/// 報酬数
	/// </summary>
	public uint rewardCount
	{
		get;
		private set;
	}
	/// <summary>
	/// メッセージ
	/// </summary>
	public string message
	{
		get;
		private set;
	}
	/// <summary>
	/// 受け取り日
	/// </summary>
	public string date
	{
		get;
		private set;
	}
	/// <summary>
	/// 受け取り日の色
	/// </summary>
	public string color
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

		// All four numeric fields arrive as strings; uint.Parse throws on a missing or malformed
		// value, and fields after the failing one are left unset.
		ID = uint.Parse (getValue<string>("ID"));
		rewardType = uint.Parse(getValue<string>("rewardType"));
		rewardTypeValue = uint.Parse(getValue<string>("rewardTypeValue"));
		rewardCount = uint.Parse(getValue<string>("rewardCount"));
		message = getValue<string>("message");
		date = getValue<string>("date");
		color = getValue<string>("date_color");
		// An empty or missing "date_color" falls back to the fixed hex color.
		if(string.IsNullOrEmpty(color)) color = TEXT_DATE_COLOR;
	}

}

/// <summary>
/// プレゼントボックス受け取り
/// 
/// Data_PresentBoxReceive.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_PresentBoxReceive : DataBase
{

	public Data_PresentBoxReceive(object obj) : base(obj)
	{}

	public Data_PresentBoxReceive()
	{}

	/// <summary>
	/// プレゼントメッセージ
	/// </summary>
	public string presentMsg{ get; private set; }
	/// <summary>
	/// アイテムリスト
	/// </summary>
	public List<Data_PresentItemList> itemList{ get; private set; }
	/// <summary>
	/// プレゼントリスト
	/// </summary>
	public List<Data_PresentList> presentList{ get; private set; }
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		presentMsg = getValue<string>("presentMsg");
		// itemList is never filled here, so it stays null after Init.
		presentList =  this.CreateList<Data_PresentList>("presentList", null);
	}

}
/// <summary>
/// アイテムリスト
/// 
/// Data_PresentItemList.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_PresentItemList : DataBase
{

	public Data_PresentItemList(object obj) : base(obj)
	{}

	public Data_PresentItemList()
	{}

	/// <summary>
	/// ID
	/// </summary>
	public uint id{ get; private set; }
	/// <summary>
	/// ユーザーID
	/// </summary>
	public uint user_id{ get; private set; }
	/// <summary>
	/// アイテムID
	/// </summary>
	public uint mst_item_id{ get; private set; }
	/// <summary>
	/// 所有アイテム数
	/// </summary>
	public uint count{ get; private set; }
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		id = getValue<uint>("id");
		user_id = getValue<uint>("user_id");
		mst_item_id = getValue<uint>("mst_item_id");
		count = getValue<uint>("count");
	}

}
