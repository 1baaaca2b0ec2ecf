using System.Collections.Generic;

/// <summary>
/// メインメニュー
/// 
/// Data_MainMenu.
/// 受け取ったデータをクラスに格納
/// </summary>
public class Data_MainMenu : DataBase{

	public Data_MainMenu(object obj) : base(obj)
	{}

	public Data_MainMenu()
	{}

	/// <summary>
	/// キャラクターメッセージリスト
	/// </summary>
	public List<Data_CharaMessage> CharaMessages { get; private set;}
	/// <summary>
	/// バナーリスト
	/// </summary>
	public List<Data_Banner> BannerList { get; private set;}
	/// <summary>
	/// ミッションリスト
	/// </summary>
	public Data_MissionDataList MissionDataList { get; private set;}
	/// <summary>
	/// ログインボーナス
	/// </summary>
	public bool IsLoginBonusFlg { get; private set;}
	/// <summary>
	/// お知らせ
	/// </summary>
	public bool IsInfoIconFlg { get; private set;}
	/// <summary>
	/// お気に入りキャラID
	/// </summary>
	public uint FavoriteCharaId { get; private set;}
	/// <summary>
	/// プレゼントボックス
	/// </summary>
	public bool IsPresentIconFlg { get; private set;}
	/// <summary>
	/// お風呂
	/// </summary>
	public bool IsBathingFlg { get; private set;}
	/// <summary>
	/// イベント
	/// </summary>
	public List<Data_EventData> EventData { get; private set;}
	/// <summary>
	/// 背景画像
	/// </summary>
	public string BackGroundImgName { get; private set;}
	/// <summary>
	/// 噛みスクリプト
	/// </summary>
	public string BiteMarkScript { get; private set;}
	/// <summary>
	/// イベント告知
	/// </summary>
	public Data_EventAnnounce EventMovieData{ get; private set;}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		// base.Init stores the raw reply, so it must run before any Contains or getValue call
		// below reads from it.
		base.Init(obj);

		//イベント告知
		if(Contains("eventMovieData"))
		{
			EventMovieData= new Data_EventAnnounce(getValue<object>("eventMovieData"));
		}

		//キャラメッセージ
		CharaMessages = this.CreateList<Data_CharaMessage>("charaMessageList", null);
		//バナーリスト
		BannerList = this.CreateList<Data_Banner>("bannerDataList", null);
		//ミッションリスト
		MissionDataList = new Data_MissionDataList(getValue<object>("missionDataList"));
		//ログインボーナス
		IsLoginBonusFlg = getValue<bool>("isLoginBonusFlg");
		//お知らせ
		IsInfoIconFlg = getValue<bool>("isInfoFlg");
		//お気に入りキャラID
		FavoriteCharaId = getValue<uint>("favorite_chara_id");
		//プレゼントボックス
		IsPresentIconFlg = getValue<bool>("isPresentFlg");
		//お風呂
		IsBathingFlg = getValue<bool>("isBathTime");

		// BackGroundImgName keeps its previous value (null on a fresh instance) when "bgName" is
		// missing, unlike the other fields, which are always overwritten.
		if(Contains("bgName"))
			BackGroundImgName = getValue<string>("bgName");

		//噛みスクリプト
		BiteMarkScript = getValue<string>("biteMarkScript");
	}
}

/// <summary>
/// キャラクターメッセージ
/// 
/// Data_CharaMessage.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_CharaMessage : DataBase
{
	public Data_CharaMessage(object obj) : base(obj)
	{}

	public Data_CharaMessage()
	{}

	/// <summary>
	/// メッセージ
	/// </summary>
	public string charaMessage { get; private set;}
	/// <summary>
	/// ボイスファイル
	/// </summary>
	public string charaVoiceFileName { get; private set;}
	/// <summary>
	/// 表情番号
	/// </summary>
	public int face { get; private set;}
	/// <summary>
	/// 表示フォーム番号
	/// </summary>
	public int form { get; private set;}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);
		
		charaMessage = getValue<string>("charaMessage");
		charaVoiceFileName = getValue<string>("charaVoiceFileName");
		face = getValue<int>("face");
		form = getValue<int>("form");
	}

}

/// <summary>
/// ビギナーミッションリスト
/// 
/// Data_BeginnerMissionList.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_BeginnerMissionList : DataBase
{
	public Data_BeginnerMissionList(object obj) : base(obj)
	{}

	public Data_BeginnerMissionList()
	{}

	/// <summary>
	/// ビギナーミッション報酬
	/// </summary>
	public class Data_CompleteReward : DataBase
	{
		public Data_CompleteReward(object obj) : base(obj)
		{}

		public Data_CompleteReward()
		{
			// The parameterless constructor starts the indicator ID at 1 instead of 0; the object
			// constructor goes through Init, which overwrites it from the reply.
			mst_beginner_mission_id = 1;
		}

		/// <summary>
		/// インディケーター用ID
		/// </summary>
		public uint mst_beginner_mission_id { get; private set;}
		/// <summary>
		/// ミッションの状態
		/// </summary>
		public eMissionState beginner_mission_receive_type { get; private set;}
		/// <summary>
		/// 画像(クリア前)
		/// </summary>
		public string background_image { get; private set;}
		/// <summary>
		/// 画像(クリア後)
		/// </summary>
		public string complete_image { get; private set;}

		/// <summary>
		/// 初期化処理.
		/// </summary>
		/// <param name="obj">Object.</param>
		public override void Init(object obj)
		{
			base.Init(obj);
			
			mst_beginner_mission_id = getValue<uint>("mst_beginner_mission_id");
			// The server sends the state as an int; it is cast straight to eMissionState with no
			// range check, so an unknown number becomes an unnamed enum value.
			beginner_mission_receive_type = (eMissionState)getValue<int>("beginner_mission_receive_type");
			background_image = getValue<string>("background_image");
			complete_image = getValue<string>("complete_image");
		}
	}


	/// <summary>
	/// 初心者ミッションのメッセージ
	/// </summary>
	public string message { get; private set; }
	/// <summary>
	/// 報酬
	/// </summary>
	public Data_CompleteReward beginnerMission {get; private set;}
	/// <summary>
	/// 初心者ミッションのリスト
	/// </summary>
	public List<Data_BeginnerMissionData> beginnerMissionDetailList { get; private set; }
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);
		
		message = getValue<string>("message");
		//報酬
		beginnerMission = new Data_CompleteReward(getValue<object>("beginnerMission"));
		//ミッションリスト
		beginnerMissionDetailList = this.CreateList<Data_BeginnerMissionData>("beginnerMissionDetailList", null);
	}
}

/// <summary>
/// デイリーミッションリスト
/// 
/// Data_DailyMissionList.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_DailyMissionList : DataBase
{
	public Data_DailyMissionList(object obj) : base(obj)
	{}

	public Data_DailyMissionList()
	{}

	/// <summary>
	/// メッセージ
	/// </summary>
	public string message { get; private set;}
	/// <summary>
	/// ミッション
	/// </summary>
	public uint mst_daily_mission_id { get; private set; }
	/// <summary>
	/// デイリーミッションリスト
	/// </summary>
	public List<Data_DailyMissionData> dailyMissionDetailList { get; private set; }
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		message = getValue<string>("message");
		// The daily mission object is wrapped in a throwaway DataBase only to read its ID; none of
		// its other fields are kept.
		mst_daily_mission_id = new DataBase(getValue<object>("dailyMission")).getValue<uint>("mst_daily_mission_id");
		dailyMissionDetailList = this.CreateList<Data_DailyMissionData>("dailyMissionDetailList", null);
	}
}

/// <summary>
/// ミッションデータ
/// 
/// Data_MissionData.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_MissionDataList : DataBase
{
	public Data_MissionDataList(object obj) : base(obj)
	{}

	public Data_MissionDataList()
	{}

	/// <summary>
	/// 現在のミッション
	/// 1:ビギナー
	/// 2:デイリー
	/// </summary>
	public int missionType { get; private set; }
	/// <summary>
	/// 受け取り可能数
	/// </summary>
	public int receivableCount { get; private set; }
	
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);
		
		// Per the summary above, 1 means beginner and 2 means daily; other values are stored
		// unchanged.
		missionType = getValue<int>("missionType");
		receivableCount = getValue<int>("receivableCount");
	}
}


/// <summary>
/// ミッションデータ
/// 
/// Data_MissionData.
/// Data_BeginnerMissionData と
/// Data_DailyMissionData の親クラス
/// </summary>
public class Data_MissionData : DataBase
{
	public Data_MissionData(object obj) : base(obj)
	{}

	public Data_MissionData()
	{}

	/// <summary>
	/// 報酬
	/// </summary>
	public Data_RewardData rewardData { get; private set; }
	/// <summary>
	/// ミッションレシーブ種別
	/// </summary>
	public eMissionState receive_type { get; private set; }
	/// <summary>
	/// ミッション内容
	/// </summary>
	public string mission_name { get; private set; }
	
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		// Derived mission classes call this first and then add their own fields, so the shared
		// fields are set before the subclass-specific ones.
		base.Init(obj);
		
		//報酬
		rewardData = new Data_RewardData(getValue<object>("rewardData"));
		// Cast without a range check, as with the beginner reward state.
		receive_type = (eMissionState)getValue<int>("receive_type");
		mission_name = getValue<string>("mission_name");
	}
}

/// <summary>
/// ビギナーミッションデータ
/// 
/// Data_BeginnerMissionData.
/// 受け取ったデータをクラスに格納.
/// 
/// Data_MissionData を継承.
/// </summary>
public class Data_BeginnerMissionData : Data_MissionData
{
	public Data_BeginnerMissionData(object obj) : base(obj)
	{}

	public Data_BeginnerMissionData()
	{}
	
	/// <summary>
	/// ミッションID
	/// </summary>
	public uint mst_beginner_mission_detail_id { get; private set; }
	

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		mst_beginner_mission_detail_id = getValue<uint>("mst_beginner_mission_detail_id");
	}

}

/// <summary>
/// デイリーミッションデータ
/// 
/// Data_DailyMissionData.
/// 受け取ったデータをクラスに格納.
/// 
/// Data_MissionData を継承.
/// </summary>
public class Data_DailyMissionData : Data_MissionData
{
	public Data_DailyMissionData(object obj) : base(obj)
	{}

	public Data_DailyMissionData()
	{}
	
	/// <summary>
	/// ミッションID
	/// </summary>
	public uint mst_daily_mission_detail_id { get; private set; }
	/// <summary>
	/// 進捗値
	/// </summary>
	public int count { get; private set; }
	/// <summary>
	/// 目標値
	/// </summary>
	public int maxCount { get; private set; }


	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		// count and maxCount are stored as sent; nothing here keeps count within 0..maxCount.
		base.Init(obj);

		mst_daily_mission_detail_id = getValue<uint>("mst_daily_mission_detail_id");
		count = getValue<int>("count");
		maxCount = getValue<int>("maxCount");
	}
}
