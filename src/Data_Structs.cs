/*
 * Wraps keyed data objects in typed classes derived from DataBase. Each Init calls base.Init and
 * then copies values read through getValue into properties. Many reads are guarded by Contains, so
 * an absent key leaves that property unchanged. Nested objects are built by constructing a child
 * class from a sub-object, and arrays are built through CreateList. For example, Api_battle_Result
 * assembles user, mission, card, helper, reward, raid boss, event and union attack data from one
 * battle result. Data_Battle also sets the last-attack flag on its final wave and exposes the
 * first wave's card list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Receipt or settlement check result. responseType is always read. Stone count, settlement id,
/// status and process type are assigned only when their keys exist; otherwise they keep their
/// earlier values, which are defaults on a fresh object.
/// </summary>
public class API_McReceiptCheck : DataBase
{
    /// <summary>
    /// Values arrive as uint and are cast directly. A number outside 0–3 still casts without error;
    /// it just matches no named member.
    /// </summary>
    public enum eSettlementInfoType
    {
        Null = 0,
        None = 1,
        Error = 2,
        IsSettlement = 3,
    }

    public enum eSettlementStatusType
    {
        Start = 1, // 決済開始
        End = 2,   // 決済終了
    }

    public enum eProcessType
    {
        Buy = 1,
        Use = 2,
    }

    public eSettlementInfoType responseType { get; set; }
    public uint mst_item_id { get; set; }
    public uint item_count { get; set; }
    public uint receiptErrorCode { get; set; } // 決済失敗
    public ulong settlement_id { get; set; }

    public eSettlementStatusType settlementStatusType { get; set; }
    public eProcessType processType { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        // The raw number maps straight to a member, so 3 becomes IsSettlement and 0 becomes Null.
        responseType = (eSettlementInfoType)this.getValue<uint>("responseType");
        if (Contains("stoneCount"))
            item_count = this.getValue<uint>("stoneCount");
        if (Contains("settlementID"))
            settlement_id = this.getValue<ulong>("settlementID");

        if (Contains("status"))
            settlementStatusType = (eSettlementStatusType)this.getValue<uint>("status");
        if (Contains("processType"))
            processType = (eProcessType)this.getValue<uint>("processType");
    }

    public API_McReceiptCheck (object obj) : base (obj)
    {
    }

    public API_McReceiptCheck () : base ()
    {
    }
}
/// <summary>
/// バトル結果
/// </summary>
public class Api_battle_Result : DataBase
{
    public uint questID { get; set; }
    public uint areaID { get; set; }
    public Data_BTResult_UserInfo btr_userInfo { get; private set; }
    public List<Data_RewardData> btr_waveRewards { get; set; }
    public Data_BTResult_MissionInfo btr_missonInfo { get; private set; }
    public List<Data_BTResult_MilitaryInfo> btr_militaryInfo { get; set; }
    public Data_BTResult_Helper btr_helperInfo { get; set; }
    public Data_RaidBoss raidBossData { get; set; }
    public List<Data_RewardData> btr_areaRewards { get; set; }
    public Data_BattleEvent btr_event { get; private set; }
    public uint btr_event_id { get; private set; }
    /// <summary> シングル用討伐連戦ゲーム </summary>
    public Data_OtherUnionAttackData OtherUnionAttackData { get; private set; }
    /// <summary> true:協力　false:決闘 </summary>
    public bool coopFlag { get; set; }
	
    /// <summary>
    /// First clears every child object except raidBossData, which the raid boss step below always
    /// overwrites. This way a second Init cannot keep children from an earlier result. questID,
    /// areaID and btr_event_id are read without a Contains check.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);

        //バトル結果データの初期化
        btr_userInfo = null;
        btr_waveRewards = null;
        btr_missonInfo = null;
        btr_militaryInfo = null;
        btr_helperInfo = null;
        btr_areaRewards = null;
        btr_event = null;
        OtherUnionAttackData = null;

        questID = this.getValue<uint>("questID");
        areaID = this.getValue<uint>("areaID");

        // User, mission, card and helper data are built only when their key exists and its value
        // is non-null. Otherwise they stay at the null set above.
        if (Contains("userInfo"))
        {
            //利用者の変更情報
            object tmp = this.getValue<object>("userInfo");
            if (tmp != null)
            {
                this.btr_userInfo = new Data_BTResult_UserInfo(tmp);
            }
        }

       	if (Contains("missionInfo"))
        {
            //ミッションの変更情報
            object tmp = this.getValue<object>("missionInfo");
            if (tmp != null)
            {
                this.btr_missonInfo = new Data_BTResult_MissionInfo(tmp);
            }
        }

        if (Contains("cardDataList"))
        {
            //軍団カードの変更情報
            object tmp = this.getValue<object>("cardDataList");
            if (tmp != null)
            {
                // The non-null check is on the raw value, and the list itself is then rebuilt from
                // the same key through CreateList.
                this.btr_militaryInfo = this.CreateList<Data_BTResult_MilitaryInfo>("cardDataList");
            }
        }

        if (Contains("helpUserData"))
        {
            //助っ人の情報
            object tmp = this.getValue<object>("helpUserData");
            if (tmp != null)
            {
                this.btr_helperInfo = new Data_BTResult_Helper(tmp);
            }
        }

        //戦闘で報告した報酬
        if (Contains("waveReward"))
        {
            // Wave and area rewards need only the key to be present. The value is not null-checked
            // before CreateList.
            this.btr_waveRewards = this.CreateList<Data_RewardData>("waveReward");
        }

        //エリアクリア報酬
        if (Contains("areaReward"))
        {
            this.btr_areaRewards = this.CreateList<Data_RewardData>("areaReward");
        }

        //レイドボス情報
        object raidBossTmp = this.getValue<object>("raidBossData");
        // No Contains check is made here. A null or absent value sets raidBossData to null rather
        // than keeping an older value.
        if (raidBossTmp != null)
        {
            raidBossData = new Data_RaidBoss(raidBossTmp);
        }
        else
        {
            raidBossData = null;
        }

        //イベント情報
		if(Contains("eventData"))
		{
        	// Built whenever the key exists, even when its value is null, unlike the user and
        	// helper children above.
        	btr_event = new Data_BattleEvent(this.getValue<object>("eventData"));
		}

        btr_event_id = this.getValue<uint>("mstEventRaidID");
        // Needs both the key and a non-null value; otherwise OtherUnionAttackData stays null from
        // the reset.
        if (Contains("otherUnionAttackData") && this.getValue<object>("otherUnionAttackData") != null)
        {
            OtherUnionAttackData = new Data_OtherUnionAttackData(this.getValue<object>("otherUnionAttackData"));
        }
    }
    /// <summary>
    /// 敵ユニオン討伐連戦延長をするかどうか
    /// </summary>
    public bool IsPossibleOtherUnionAttackExtension()
    {
        // True only when union attack data exists and carries extension data. The appearance flag
        // is not considered.
        return OtherUnionAttackData != null && OtherUnionAttackData.ExtensionData != null;
    }

    public bool IsOtherUnionAttackAppeared()
    {
        return OtherUnionAttackData != null && OtherUnionAttackData.IsAppeared;
    }

    /// <summary>
    /// Returns null both when no union attack data exists and when it has no extension data.
    /// Callers cannot tell these two cases apart.
    /// </summary>
    public Data_ExtensionData GetOtherUnionAttackExtensionData()
    {
        if (!IsPossibleOtherUnionAttackExtension())
            return null;
        return OtherUnionAttackData.ExtensionData;
    }

    public Api_battle_Result (object obj) : base (obj)
    {
    }

    /// <summary>
    /// Starts with the same null children that Init clears, so an object built without data reports
    /// no user, mission, card, helper or event info.
    /// </summary>
    public Api_battle_Result () : base () 
    {
        btr_userInfo = null;
        btr_waveRewards = null;
        btr_missonInfo = null;
        btr_militaryInfo = null;
        btr_helperInfo = null;
        btr_event = null;
        OtherUnionAttackData = null;
    }
}
public class Data_BTResult_UserInfo : DataBase
{
    public uint exp { get; private set; }
    public uint beforeExp { get; private set; }
    public uint beforeLevel { get; private set; }
    public uint afterLevel { get; private set; }
    public uint beforeMaxAp { get; private set; }
    public uint afterMaxAp { get; private set; }
    public uint beforeMaxFollow { get; private set; }
    public uint afterMaxFollow { get; private set; }
    public uint maxLevel { get; private set; }
	public List<Data_RewardData> levelUpReward { get; private set; }
	public uint levelUpRewardCount { get; private set; }

    /// <summary>
    /// The server keys "beforeMaxBp" and "afterMaxBp" fill beforeMaxAp and afterMaxAp, and
    /// "userMaxLevel" fills maxLevel.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);
        this.exp = this.getValue<uint>("exp");
        this.beforeExp = this.getValue<uint>("beforeExp");
        this.beforeLevel = this.getValue<uint>("beforeLevel");
        this.afterLevel = this.getValue<uint>("afterLevel");
        this.beforeMaxAp = this.getValue<uint>("beforeMaxBp");
        this.afterMaxAp = this.getValue<uint>("afterMaxBp");
        this.beforeMaxFollow = this.getValue<uint>("beforeMaxFollow");
        this.afterMaxFollow = this.getValue<uint>("afterMaxFollow");
        this.maxLevel = this.getValue<uint>("userMaxLevel");
		// ユーザーレベルがアップした時
		if(beforeLevel < afterLevel)
		{
			// Logs one Firebase Analytics level-up event carrying the new level, not one event per
			// level gained. For example, going from level 9 to level 11 sends a single event with
			// level 11. Calling Init again on data with a level rise logs again.
			Firebase.Analytics.Parameter[] levelUpParameters = {
				new Firebase.Analytics.Parameter(
					Firebase.Analytics.FirebaseAnalytics.ParameterLevel, (long)afterLevel)
			};
			Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelUp, levelUpParameters);
		}
		// The reward list is read without a Contains check, while its count falls back to 0 when
		// the count key is missing.
		this.levelUpReward = this.CreateList<Data_RewardData>("levelUpReward");
        if (Contains("levelUpRewardCount"))
        {
            this.levelUpRewardCount = this.getValue<uint>("levelUpRewardCount");
        }
        else
        {
            this.levelUpRewardCount = 0;
        }
    }

    public Data_BTResult_UserInfo(object obj) : base (obj)
    {
    }

    public Data_BTResult_UserInfo() : base()
    {
    }
}
public class Data_BTResult_MissionInfo : DataBase
{
    public List<uint> achievements { get; set; }
    public List<Data_RewardData> rewardInfos { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        // Always holds exactly three entries in order, taken from keys "1", "2" and "3" of the
        // nested "achievement" object. Index 0 corresponds to key "1".
        this.achievements = new List<uint>();
        DataBase achievement = new DataBase(this.getValue<object>("achievement"));
        this.achievements.Add(achievement.getValue<uint>("1"));
        this.achievements.Add(achievement.getValue<uint>("2"));
        this.achievements.Add(achievement.getValue<uint>("3"));

        this.rewardInfos = this.CreateList<Data_RewardData>("rewardInfo");
    }

    public Data_BTResult_MissionInfo(object obj) : base(obj)
    {
    }

    public Data_BTResult_MissionInfo(): base()
    {
    }
}
public class Data_BTResult_MilitaryInfo : DataBase
{
    public uint exp { get; private set; }
    public uint beforeExp { get; private set; }
    public uint afterExp { get; private set; }
    public uint beforeLevel { get; private set; }
    public uint afterLevel { get; private set; }
    public uint masterCardID { get; private set; }
    public uint maxLevel { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        this.exp = getValue<uint>("exp");
        this.beforeExp = getValue<uint>("beforeExp");
        this.afterExp = getValue<uint>("afterExp");
        this.beforeLevel = getValue<uint>("beforeLevel");
        this.afterLevel = getValue<uint>("afterLevel");
        this.masterCardID = getValue<uint>("masterCardID");
        this.maxLevel = getValue<uint>("maxLevel");
    }

    public Data_BTResult_MilitaryInfo(object obj) : base (obj)
    {
    }

    public Data_BTResult_MilitaryInfo() : base ()
    {
    }
}

public class Data_BTResult_Helper : DataBase
{
	/// <summary>
	/// 助っ人ユーザーIDを取得します.
	/// </summary>
	/// <value>The helper user identifier.</value>
    public uint helpUserID { get; private set; }

	/// <summary>
	/// カードIDを取得します
	/// </summary>
	/// <value>The master card identifier.</value>
    public uint masterCardID { get; private set; }

	/// <summary>
	/// 助っ人ユーザーLVを取得します.
	/// </summary>
	/// <value>The helper user level.</value>
    public uint helpUserLevel { get; private set; }

	/// <summary>
	/// 助っ人ユーザー名を取得します.
	/// </summary>
	/// <value>The name of the help user.</value>
    public string helpUserName { get; private set; }

	/// <summary>
	/// カードLVを取得します.
	/// </summary>
	/// <value>The card level.</value>
    public int cardLevel { get; private set; }

	/// <summary>
	/// 軍団カードStLを取得します.
	/// </summary>
	/// <value>The total power.</value>
    public int totalPower { get; private set; }

	/// <summary>
	/// フレンド区分
	/// </summary>
    public uint friendType { get; private set; }

    /// <summary>
    /// アイコンタイプ
    /// </summary>
    public int iconType { get; private set; }

    /// <summary>
    /// Read as a signed int from the key of the same name.
    /// </summary>
    public int specialSkillDropMagnify { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        this.helpUserID = this.getValue<uint>("userID");
        this.masterCardID = this.getValue<uint>("mstCardID");
        this.helpUserLevel = this.getValue<uint>("userLevel");
        this.helpUserName = this.getValue<string>("userName");
        this.cardLevel = this.getValue<int>("cardLevel");
        this.totalPower = this.getValue<int>("totalPower");
        this.friendType = this.getValue<uint>("friendType");
        this.iconType = this.getValue<int>("iconType");
        this.specialSkillDropMagnify = this.getValue<int>("specialSkillDropMagnify");
    }
    public Data_BTResult_Helper(object obj) : base (obj)
    {
    }

    public Data_BTResult_Helper() : base ()
    {
    }
}
public class Data_RaidBoss : DataBase
{
    /// <summary> 進化前討伐ボス </summary>
    public uint mst_raid_boss_id { get; set; }

    /// <summary> 進化済み討伐ボス </summary>
    public uint evolution_raid_boss_image { get; set; }

    /// <summary> 進化経験なし討伐ボス </summary>
    public uint raid_boss_image { get; set; }

    /// <summary>
    /// 討伐ボスタイプ
    /// </summary>
    public enum eRaidType
    {
        Normal = 0,    // 通常ボス or 進化前ボス
        Evo    = 1,    // 進化後ボス
        /// <summary>
        /// Has no explicit value, so it follows Evo and equals 2.
        /// </summary>
        etc,        // 未定義
    }
    /// <summary> 討伐ボスタイプ </summary>
    public int raid_boss_type { get;set;}

    /// <summary>
    /// Each field is set only when its key is present, so a partial object keeps earlier or default
    /// values for the rest.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);
        if (Contains("mst_raid_boss_id"))         mst_raid_boss_id = this.getValue<uint>("mst_raid_boss_id");
        if (Contains("evolution_raid_boss_image"))evolution_raid_boss_image = this.getValue<uint>("evolution_raid_boss_image");
        if (Contains("raid_boss_image"))          raid_boss_image = this.getValue<uint>("raid_boss_image");
        // raid_boss_type is kept as an int, so comparing it with eRaidType needs a cast. A value
        // of 0 means Normal and 1 means Evo.
        if (Contains("raid_boss_type"))           raid_boss_type = this.getValue<int> ("raid_boss_type");
    }

    public Data_RaidBoss (object obj) : base (obj)
    {
    }

    public Data_RaidBoss() : base()
    {
    }
}
public class Data_BattleEvent : DataBase
{
    //報酬情報
    public Data_BattleEventPoint btr_eventPoint { get; set; }
    public List<Data_BattleEventReward> btr_eventReward { get; set; }

    /// <summary>
    /// Clears both parts before refilling, so a missing key leaves that part null instead of stale.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);

        //バトル結果データの初期化
        btr_eventReward = null;
        btr_eventPoint = null;

        if (Contains("eventPoint"))
        {
            btr_eventPoint = new Data_BattleEventPoint(this.getValue<object>("eventPoint"));
        }

        if (Contains("eventReward"))
        {
            btr_eventReward = this.CreateList<Data_BattleEventReward> ("eventReward");
        }
    }

    public Data_BattleEvent(object obj) : base (obj)
    {
    }

    public Data_BattleEvent() : base()
    {
        btr_eventReward = null;
        btr_eventPoint = null;
    }
}

public class Data_BattleEventPoint : DataBase
{
    /// <summary>
    /// All point values are kept as the strings read, with no numeric parsing.
    /// </summary>
    public string getPointText { get; private set; }
    public string getBefPointText { get; private set; }
    public string multipleText { get; private set; }
    public string befPoint { get; private set; }
    public string aftPoint { get; private set; }

    public override void Init(object obj)
	{
        base.Init(obj);
        this.getPointText = getValue<string>("getPointText");
        this.getBefPointText = getValue<string>("getBefPointText");
        this.multipleText = getValue<string>("multipleText");
        this.befPoint = getValue<string>("befPoint");
        this.aftPoint = getValue<string>("aftPoint");
    }

    public Data_BattleEventPoint(object obj) : base (obj)
    {
    }

    public Data_BattleEventPoint() : base()
    {
    }
}

public class Data_BattleEventReward : DataBase
{
    public Data_RewardData reward { get; private set; }
    public string point { get; private set; }

    public override void Init(object obj)
	{
        base.Init(obj);
        // The reward wrapper is created even when "reward" is absent, so reward is never null
        // after Init.
        this.reward = new Data_RewardData(this.getValue<object>("reward"));
        this.point = getValue<string>("point");
    }

    public Data_BattleEventReward(object obj) : base (obj)
    {
    }

    public Data_BattleEventReward() : base()
    {
    }
}
/// <summary>
/// 対戦相手の討伐情報
/// </summary>
public class Data_OtherUnionAttackData : DataBase
{
    public bool IsAppeared { get; private set; }

    public Data_ExtensionData ExtensionData { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        // Only a flag of exactly 1 counts as appeared; 0, 2 or any other value gives false.
        IsAppeared = this.getValue<int>("appearFlg") == 1;

        // ExtensionData is created only for a present, non-null value. Otherwise it keeps its
        // current value, which is null on a new object.
        if (Contains("extensionData") && this.getValue<object>("extensionData") != null)
        {
            ExtensionData = new Data_ExtensionData(this.getValue<object>("extensionData"));
        }
    }

    public Data_OtherUnionAttackData(object obj) : base(obj)
    {
    }

    public Data_OtherUnionAttackData() : base()
    { }
}

public class Data_ExtensionData : DataBase
{
    /// <summary>
    /// 残延長回数
    /// </summary>
    public int RemainingExtensionCount { get; private set; }

    /// <summary>
    /// 延長に必要なストーン
    /// </summary>
    public int UseStoneCount { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);

        this.RemainingExtensionCount = this.getValue<int>("remainingExtensionCount");
        this.UseStoneCount = this.getValue<int>("useStoneCount");
    }

    public Data_ExtensionData(object obj) : base(obj)
    { }

    public Data_ExtensionData() : base()
    { }
}
/// <summary>
/// アルバムカードパラメータ
/// </summary>
public class Data_AlbumCardParam : DataBase
{
    public uint mstCardID {get; private set;}
    public uint cardNo {get; private set;}
    public bool isAlbum {get; private set;}

    public override void Init(object obj)
    {
        base.Init(obj);

        this.mstCardID = this.getValue<uint>("mstCardID");
        this.cardNo = this.getValue<uint>("cardNo");
        // Only albumFlg 1 marks the card as in the album.
        this.isAlbum = this.getValue<int>("albumFlg") == 1;
    }

    public Data_AlbumCardParam(object obj) : base(obj){}
    public Data_AlbumCardParam() : base(){}
}

/// <summary>
/// アルバムキャラパラメータ
/// </summary>
public class Data_AlbumCharaParam : DataBase
{
    public uint mstCharaID {get; private set;}
    public string subheadName {get; private set;}
    public List<Data_AlbumCardParam> userCardList {get; private set;}
    public int index {get; private set;}

    /// <summary>
    /// This is a separate two-argument overload, not an override of Init(object). Data_AlbumList
    /// calls it to record each entry's position in the list.
    /// </summary>
    public void Init (object obj, int i)
    {
        base.Init(obj);

        this.index = i;
        this.mstCharaID = this.getValue<uint>("mstCharaID");
        this.subheadName = this.getValue<string>("subheadName");
        this.userCardList = this.CreateList<Data_AlbumCardParam>("userCardList");
    }
    public Data_AlbumCharaParam(object obj) : base(obj){}
    public Data_AlbumCharaParam() : base(){}
}
/// <summary>
/// アルバムリストパラメータ
/// </summary>
public class Data_AlbumList : DataBase
{
    public List<Data_AlbumCharaParam> albumList {get; private set;}

    public override void Init(object obj)
    {
        base.Init(obj);

        // A fresh list is created on every call, so a missing or null "albumList" yields an empty
        // list rather than null.
        albumList = new List<Data_AlbumCharaParam>();
        List<object> objList = this.getValue<List<object>>("albumList");
        if (objList == null) return;
        for (int i = 0; i < objList.Count; i++)
        {
            // Null source entries are kept as null so that list positions line up. For example,
            // [a, null, b] gives albumList[1] == null, and b keeps index 2.
            Data_AlbumCharaParam data = null;
            // リストの値が入っていなかったら空の値にしておく
            if (objList[i] != null)
            {
                data = new Data_AlbumCharaParam();
                data.Init(objList[i], i);
            }
            albumList.Add(data);
        }
    }
    public Data_AlbumList(object obj) : base(obj) {}
    public Data_AlbumList (): base() {}
}

public class Data_Banner : DataBase {
	/// <summary>
	/// BOTTOM is 1 and TOP is 2, but BannerType is stored as an int, so comparisons need a cast.
	/// </summary>
	public enum eBannerType
	{
		BOTTOM = 1,
		TOP = 2,
	}

	public uint BannerId{ get; private set; }
	public int BannerType{ get; private set; }
	public int SortNo{ get; private set; }
	public string ImagePath{ get; private set; }
	public string LinkUrl{ get; private set; }
	public System.DateTime StartTime{ get; private set; }
	public System.DateTime EndTime{ get; private set; }

	public override void Init(object obj)
	{
		base.Init(obj);

		this.BannerId = this.getValue<uint>("mst_banner_id");
		this.BannerType = this.getValue<int>("banner_type");
		this.SortNo = this.getValue<int>("sort_no");
		this.ImagePath = this.getValue<string>("image_path");
		this.LinkUrl = this.getValue<string>("link_url");

		// A missing start or end time becomes default DateTime, which is DateTime.MinValue.
		if (Contains("start_datetime")) {
			this.StartTime = this.getValue<System.DateTime> ("start_datetime");
		} else {
			this.StartTime = new System.DateTime ();
		}
		if (Contains("end_datetime")) {
			this.EndTime = this.getValue<System.DateTime> ("end_datetime");
		} else {
			this.EndTime = new System.DateTime ();
		}
	}


	public Data_Banner(object obj) : base(obj){}
	public Data_Banner () : base(){}
}
public class Data_Battle : DataBase
{
    /// <summary>
    /// 最大バトル数
    /// </summary>
    public int max_battle_num { get; protected set; }

    /// <summary>
    /// スタミナ(現在の値)
    /// </summary>
    public uint recoveryPoint { get; set; }
    /// <summary>
    /// スタミナ(最大値)
    /// </summary>
    public uint maxRecoveryPoint { get; set; }

    /// <summary>
    /// ミッションのタイプ.
    /// </summary>
    public int questListType { get; set; }
    public string enemyUserName { get; set; }

    // 所属エリアID
    public uint areaID { get; protected set; }
    /// <summary>
    /// The userCardList property below reads and writes battle_wave[0]'s list, so it needs at least
    /// one wave.
    /// </summary>
    public List<Data_Battle_Wave> battle_wave { get; protected set; }

    // 動いているUnit群はwaveの最初の1Unit目の情報をコピーする.
    public List<Data_BattleUserCardDataList> userCardList { get { return battle_wave[0].user_card_data_list; } set { battle_wave[0].user_card_data_list = value; } }

    public override void Init(object obj)
    {
        base.Init(obj);
        this.recoveryPoint = this.getValue<uint>("recoveryPoint");
        this.maxRecoveryPoint = this.getValue<uint>("maxRecoveryPoint");
        this.questListType = this.getValue<int>("questListType");
        if (Contains("areaID"))
        {
            areaID = this.getValue<uint>("areaID");
        }
        else
        {
            // areaID falls back to 0 when the key is absent.
            areaID = 0;
        }
        if (Contains("wave"))
        {
            this.battle_wave = this.CreateList<Data_Battle_Wave>("wave");
            // The battle count equals the wave count. For example, three waves give max_battle_num
            // 3, and the last wave has index 2.
            this.max_battle_num = battle_wave.Count;

            // Expects at least one wave. Only the last wave is flagged, and only when its battle
            // log has entries.
            if (battle_wave[max_battle_num - 1].battle_log_list.Count > 0)
            {
                battle_wave[max_battle_num - 1].SetLastAttackFlag(true);
            }
        } else {
            // Without "wave" the list is empty, and max_battle_num is left unchanged.
            battle_wave = new List<Data_Battle_Wave> ();
        }

        // 線上有對手的情況.

        enemyUserName = string.Empty;
        // enemyUserName stays empty unless the key is present.
        if (Contains("enemyUserName"))
        {
            enemyUserName = this.getValue<string>("enemyUserName");
        }
    }

    /// <summary>
    /// 最大バトル数を再取得します
    /// </summary>
    public void ReloadMaxBattleNum()
    {
        // Call this after battle_wave has been changed. It recounts the waves and sets the
        // last-attack flag on whichever wave is now last, if that wave has logs. It needs at least
        // one wave.
        max_battle_num = battle_wave.Count;
        if (battle_wave[max_battle_num - 1].battle_log_list.Count > 0 )
        {
            battle_wave[max_battle_num - 1].SetLastAttackFlag(true);
        }
    }

    public Data_Battle(object obj) : base (obj)
    {
    }

    public Data_Battle() :base ()
    {
    }
}
