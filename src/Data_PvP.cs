/*
 * Holds PvP match data. Data_PvP reads the player's own record, a list of opponent entries and a
 * PvP master ID. Each Init returns early when its marker key is absent, and the remaining fields
 * then keep their defaults. Opponent entries store their values in a plain PvP_UserData holder and
 * expose them through forwarding properties. Data_QuestEnemy is a flat enemy record read the same
 * way.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// PvP
/// 
/// Data_PvP.
/// 受け取ったデータをクラスに格納
/// </summary>
public class Data_PvP : DataBase
{
	public Data_PvP(object obj) : base(obj)
	{}

	public Data_PvP() 
	{}
	/// <summary>
	/// ユーザー情報
	/// </summary>
	public Data_PvP_UserData userData { get; private set; }
	/// <summary>
	/// ユーザー対戦リスト
	/// </summary>
	public List<Data_PvP_EnemyDataList> enemyDataList { get; private set; }
	/// <summary>
	/// PvPマスターID
	/// </summary>
	public uint mstPvpID { get; private set; }
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
    {
		base.Init (obj);
		//正常な値がない
		if(!Contains("battleUserData")) return;


		//プレイヤーのデータ
		userData = new Data_PvP_UserData(getValue<object>("battleUserData"));
		//相手の部隊リスト
		enemyDataList = this.CreateList<Data_PvP_EnemyDataList>("enemyUserDataList", null);
		// This line runs only after the "battleUserData" check passes. Without that key, mstPvpID
		// stays 0, and userData and enemyDataList stay null.
		mstPvpID = getValue<uint>("mstPvpID");
	}

}
/// <summary>
/// ユーザーのデータ
/// </summary>
public class Data_PvP_UserData : DataBase
{
    public Data_PvP_UserData(object obj) : base(obj)
    {}

    public Data_PvP_UserData() 
    {}
    /// <summary>
    /// 名前
    /// </summary>
    public string name { get; private set; }
	/// <summary>
	/// レベル
	/// </summary>
    public uint level { get; private set; }
	/// <summary>
	/// バトルユーザー
	/// </summary>
	public List<Data_CardDeck> deckDataList;
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		//プレイヤー
		if(!Contains("name"))
		{
			// Without "name", name, level and deckDataList keep their defaults. deckDataList is a
			// public field, not a property, so callers can also replace it.
			return;
		}
		name = getValue<string>("name");
		level = getValue<uint>("level");
		deckDataList = this.CreateList<Data_CardDeck>("deckDataList", null);
	}


}
/// <summary>
/// Plain value holder for one opponent. Data_PvP_EnemyDataList creates it in Init and routes its
/// enemy* and deckDataList properties through it.
/// </summary>
public class PvP_UserData{
	public uint UserID;
	public string UserName;
	public uint UserLevel;
	public Data_CardDeck deckDataList;
	public uint deckId;
}

/// <summary>
/// 対戦相手リストのデータ
/// </summary>
public class Data_PvP_EnemyDataList : DataBase
{
	public Data_PvP_EnemyDataList(object obj) : base(obj)
	{}

	public Data_PvP_EnemyDataList()
	{}
    /// <summary>
    /// ユーザー情報
    /// </summary>
    public PvP_UserData pvpUserData { get; private set; }
	/// <summary>
	/// バトルステート
	/// </summary>
    public uint battleState { get; private set; }

    /// <summary>
    /// These accessors dereference pvpUserData. It is created only in Init after the "enemyUserID"
    /// check, so on an entry without that key they find it null.
    /// </summary>
    public uint enemyUserID
    {
        get {return pvpUserData.UserID;}
        private set {pvpUserData.UserID = value;}
    }
    public string enemyUserName
    {
        get {return pvpUserData.UserName;}
        private set {pvpUserData.UserName = value;}
    }
    public uint enemyUserLevel
    {
        get {return pvpUserData.UserLevel;}
        private set {pvpUserData.UserLevel = value;}
    }
    public Data_CardDeck deckDataList
    { 
        get 
        {
            return pvpUserData.deckDataList;
        }
        private set 
        {
            pvpUserData.deckDataList = value;
        }
    }
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		if(!Contains("enemyUserID")) return;
        // The holder must exist before the enemy* setters below run, because each of them writes
        // into it.
        pvpUserData = new PvP_UserData();
        enemyUserID = getValue<uint>("enemyUserID");
        enemyUserName = getValue<string>("enemyUserName");
        enemyUserLevel = getValue<uint>("enemyUserLevel");
		// The deck is not read as a plain value. It is wrapped in a new Data_CardDeck built from
		// the raw "deckDataList" object.
		deckDataList = new Data_CardDeck(getValue<object>("deckDataList"));
		battleState = getValue<uint>("battleState");
	}
}
/// <summary>
/// Enemy record holding an ID, a name and an element ID, all read without presence checks.
/// </summary>
public class Data_QuestEnemy : DataBase
{
	public Data_QuestEnemy(object obj) : base(obj)
	{}

	public Data_QuestEnemy()
	{}

	/// <summary>
	/// 敵ID
	/// </summary>
	public  uint mst_enemy_id { get; private set; }

	/// <summary>
	/// 敵名
	/// </summary>
	public string enemy_name { get; private set; }

	/// <summary>
	/// 属性
	/// </summary>
	public uint element_id { get; private set; }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		mst_enemy_id = getValue<uint>("mst_enemy_id");
		enemy_name = getValue<string>("enemy_name");
		element_id = getValue<uint>("element_id");
	}
}
