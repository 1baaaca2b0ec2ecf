/*
 * Holds a ranking response. Data_Ranking reads the ranked rows, the last update time, and the
 * viewer's own record ID and rank, then builds a list of sort ranges. Each Data_Ranking_User
 * carries one row's score, rank, name, level, card, icon type and equipped honors.
 * Data_RankingSort is a start/end pair that either comes from the response or is built directly.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ランキング
/// </summary>
public class Data_Ranking : DataBase
{
	public Data_Ranking(object obj) : base(obj){}

	public Data_Ranking() : base(){}

	public List<Data_Ranking_User> rankingList { get; private set;}
	public List<Data_RankingSort> sortList { get; private set;}
	public string lastUpdateTime { get; private set; }
	public uint userRecordID { get; private set;}
	public uint userRank { get; private set; }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj"></param>
	public override void Init(object obj)
	{
		base.Init(obj);
		rankingList = this.CreateList<Data_Ranking_User>("rankingList", null);
		lastUpdateTime = getValue<string>("lastUpdateTime");
		userRecordID = getValue<uint>("userRecordID");
		userRank = getValue<uint>("userRank");

		// ソート項目作成
		sortList = new List<Data_RankingSort> ();
		// The sort list always begins with a fixed 0–0 entry built through the two-argument
		// constructor. The "sortList" entries follow it, so two ranges in the response give three
		// items with 0–0 first.
		Data_RankingSort rankingSort = new Data_RankingSort (0, 0);
		sortList.Add (rankingSort);
		sortList.AddRange (this.CreateList<Data_RankingSort>("sortList", null).ToArray());
	}
}
/// <summary>
/// ランキング情報
/// </summary>
public class Data_Ranking_User : DataBase 
{
	public Data_Ranking_User(object obj) : base(obj){}
	
	public Data_Ranking_User() : base(){}

	#region パラメータ
	// トレジャーイベント・バトルランキングデータ
	public uint trn_event_raid_ranking_id { get; private set; }

	//　トレジャーイベント・バトルマザーid
	public uint mst_event_raid_id { get; private set; }

	//　ユーザーid
	public uint user_id { get; private set; }

	//　成績（ポイント
	public string point { get; private set; }

	//　順位
	public uint rank { get; private set; }

	//　ユーザー名
	public string user_name { get; private set; }

	//　ユーザーレベル
	public int user_level { get; private set; }

	//　マスターカード（アイコン
	public uint mst_card_id { get; private set; }

	//　上限フラグ
	public bool up_limit { get; private set; }
    
    //　recordid
    public uint recordID { get; private set; }
    #endregion //パラメータ

    // 装備中の称号リスト
    public List<Data_Honor> equippedHonorList { get; private set; }

	#region お気に入り変更対応
	
	/// <summary>
	/// アイコンタイプ
	/// 0の場合はカードを使用。1の場合は艦船を使用。
	/// </summary>
	public int iconType { get; private set; }
	
	/// <summary>
	/// 特別扱いドロップ倍率
	/// </summary>
	public int specialSkillDropMagnify { get; private set; }
	
	/// <summary>
	/// 艦船のアイコン
	/// </summary>
	public Sprite icon { get; set; }
	
	#endregion // お気に入り変更対応

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj"></param>
	public override void Init(object obj)
	{
		base.Init(obj);
		trn_event_raid_ranking_id = getValue<uint>("trn_event_raid_ranking_id");
		mst_event_raid_id = getValue<uint>("mst_event_raid_id");
		user_id = getValue<uint>("user_id");
		// The score is kept as a string, unlike the numeric fields around it.
		point = getValue<string>("point");
		rank = getValue<uint>("rank");
		user_name = getValue<string>("user_name");
		user_level = getValue<int>("user_level");
		mst_card_id = getValue<uint>("mst_card_id");
		// up_limit is read through getBool, unlike the other fields, which all use getValue.
		up_limit = getBool ("up_limit");
		recordID = getValue<uint> ("recordID");
        equippedHonorList = this.CreateList<Data_Honor>("userEquippedHonorList", null);

		#region お気に入り変更対応
		
		// Per the property's doc, iconType 0 means a card icon and 1 a ship icon. The icon sprite
		// itself is not read here; it has a public setter instead.
		iconType = getValue<int>("iconType");
		
		specialSkillDropMagnify = getValue<int>("specialSkillDropMagnify");
		
		#endregion // お気に入り変更対応
	}
}
public class Data_RankingSort : DataBase 
{
	public Data_RankingSort(object obj) : base(obj){}
	
	/// <summary>
	/// Builds a range from two numbers with no source object, setting start and end directly.
	/// Data_Ranking uses it for the leading 0–0 entry.
	/// </summary>
	public Data_RankingSort(uint st , uint en) 
	{
		start = st;
		end = en;
	}
	
	public Data_RankingSort() : base(){}

	public uint start { get; private set;}
	public uint end { get; private set; }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj"></param>
	public override void Init (object obj)  
	{  
		base.Init (obj);
		start	= getValue<uint>("start");   	
		end		= getValue<uint>("end");   	
	}  
}
