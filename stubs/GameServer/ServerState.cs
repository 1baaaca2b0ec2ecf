// Stand-in for the game server (not the real server): the state it keeps (users with their cards, decks,
// items, stones, presents, story, mission and tutorial flags, and a few other players), held in memory and
// saved as JSON to <stateDir>/server_state.json. A test may write that file before the start; missing
// fields take the defaults below and are filled in by Normalize.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// The whole saved state. Field names are written in camelCase ("nextUserId", "users"...).
	/// </summary>
	internal sealed class StateFile
	{
		public int FormatVersion = 1;
		public uint NextUserId = 1001;
		public uint NextUserCardId = 1;
		public uint NextPresentId = 1;
		/// <summary>common/checkInReview answers "in review" (1) to this app version, "release" (2) to others.</summary>
		public string ReviewAppVersion = "";
		/// <summary>While On, every request is answered with maintenance=1 and this title/message.</summary>
		public MaintenanceState Maintenance = new MaintenanceState();
		/// <summary>
		/// When true, a new registration is recorded as having finished the first tutorial (with the starter
		/// cards, and the beginner missions explained), so its next login goes to the main menu.
		/// </summary>
		public bool NewUsersFinishTutorial = false;
		public List<UserState> Users = new List<UserState>();
	}

	internal sealed class MaintenanceState
	{
		public bool On = false;
		public string Title = "Maintenance";
		public string Message = "The server is under maintenance.\nPlease try again later.";
	}

	internal sealed class UserState
	{
		public uint UserId;
		/// <summary>Numeric text, shown on the title screen and used to find friends.</summary>
		public string PlayerId = "";
		public string LoginHash = "";
		public string Password = "";
		/// <summary>Another player made by the server (friends, helpers, PvP); never logs in.</summary>
		public bool Npc = false;

		public string UserName = "";
		public string NickName = "";
		/// <summary>"MMDD" as the registration popup sends it.</summary>
		public string Birthday = "";
		public uint UnionId = 0;
		public uint FavoriteCharaId = 0;
		public uint MainCardId = 0;

		public int Level = 1;
		public int Exp = 0;
		/// <summary>Time at which BP is full again ("" = full). Spending n BP moves it n recover periods on.</summary>
		public string BpFullTime = "";
		public string SpFullTime = "";
		public int AdditionalBp = 0;

		public int FreeStone = 0;
		public int PayStone = 0;
		/// <summary>Draws of each gacha, for its limits (Endpoints/GachaEndpoints.cs).</summary>
		public List<GachaDrawState> GachaDraws = new List<GachaDrawState>();
		/// <summary>Shop (Endpoints/ShopEndpoints.cs): the age group last chosen (1 under 16, 2 16-19, 3 20 or
		/// older; 0 none), the open settlements and the next settlement number, the finished purchases (the
		/// month's spending), and the item packs bought.</summary>
		public int ShopAgeType = 0;
		public List<SettlementState> Settlements = new List<SettlementState>();
		public uint NextSettlementNo = 1;
		public List<PurchaseState> Purchases = new List<PurchaseState>();
		public List<ItemPackBuyState> ItemPackBuys = new List<ItemPackBuyState>();

		/// <summary>First tutorial step (TutorialManager.eFirstProgress); 999999 = finished.</summary>
		public int TutorialProgress = 102001;
		/// <summary>The 12 later hint dialogs (TutorialManager.eSecondProgress), true = seen.</summary>
		public List<bool> DialogProgress = new List<bool>();
		/// <summary>Set by tutorial/dialogProgress 99 (the beginner-mission explanation).</summary>
		public bool BeginnerMissionExplained = false;
		/// <summary>The tutorial battle's experience and rewards were given (tutorial/battleResult gives them once).</summary>
		public bool TutorialBattleWon = false;
		/// <summary>0 none, 1 normal battle, 2 PvP, 3 coop: a battle left unfinished.</summary>
		public uint BattleComeBackId = 0;
		/// <summary>That unfinished battle (BattleLog.cs), kept until its result or retreat; null when none.</summary>
		public BattleRecord Battle = null;
		/// <summary>Stage areas cleared, with their three area missions (Endpoints/BattleEndpoints.cs).</summary>
		public List<AreaRecord> Areas = new List<AreaRecord>();
		/// <summary>PvP round and the opponents fought in it (Endpoints/PvpEndpoints.cs).</summary>
		public PvpRecord Pvp = new PvpRecord();
		/// <summary>The raid and union battle events: the event page last opened, points, bosses, rewards (Endpoints/EventEndpoints.cs).</summary>
		public EventRecord Events = new EventRecord();

		/// <summary>Download version last reported by download/userUpdate (0 = never downloaded).</summary>
		public int DownloadVersion = 0;

		public string AppVersion = "";
		public int DeviceCode = 0;
		public string DeviceName = "";
		public string DeviceVersion = "";
		public string DevicePushToken = "";

		public string RegistTime = "";
		public string LastLoginTime = "";
		public string InfoTime = "";
		public int LoginCount = 0;

		public string BiteMarkScript = "";
		public uint LastEvolutionCardId = 0;

		public List<CardState> Cards = new List<CardState>();
		public List<DeckState> Decks = new List<DeckState>();
		public List<ItemState> Items = new List<ItemState>();
		public List<PresentState> Presents = new List<PresentState>();
		public List<MissionState> Missions = new List<MissionState>();
		/// <summary>mst_main_story_id of the main stories opened and read.</summary>
		public List<uint> OpenedStories = new List<uint>();
		public List<uint> ReadStories = new List<uint>();
		/// <summary>mst_card_story_id and mst_event_story_id of the card and event stories read.</summary>
		public List<uint> ReadCardStories = new List<uint>();
		public List<uint> ReadEventStories = new List<uint>();
		/// <summary>mst_correlation_id of the correlation entries read (correlation/readCorrelation).</summary>
		public List<uint> ReadCorrelations = new List<uint>();
		/// <summary>mst_info_id of the news read.</summary>
		public List<uint> ReadInfos = new List<uint>();
		public List<uint> Honors = new List<uint>();
		/// <summary>user ids this player follows.</summary>
		public List<uint> Follows = new List<uint>();
		/// <summary>Day ("yyyy-MM-dd") the login bonus was last counted ("" = not yet; Endpoints/HomeEndpoints.cs).</summary>
		public string LoginBonusDay = "";
		/// <summary>Day reached in each login bonus, and the bonuses counted today and not shown yet.</summary>
		public List<LoginBonusState> LoginBonuses = new List<LoginBonusState>();
		public List<uint> LoginBonusPending = new List<uint>();
		/// <summary>mstEventNoticeID of the event announcements seen (event/viewedMovie).</summary>
		public List<uint> ViewedEventNotices = new List<uint>();
		/// <summary>Bite-mark scenarios played (bitemark/userUpdate).</summary>
		public List<string> ReadBiteMarks = new List<string>();
		/// <summary>What the player did, by counter name, for the missions (Endpoints/MissionEndpoints.cs): lifetime
		/// totals, and the totals of the day DailyCounterDay.</summary>
		public Dictionary<string, int> Counters = new Dictionary<string, int>();
		public Dictionary<string, int> DailyCounters = new Dictionary<string, int>();
		public string DailyCounterDay = "";
		/// <summary>Option setting: 1 = the operator's notices are wanted (option/updateOptionSetting).</summary>
		public uint ReceiveFlg = 1;
		/// <summary>The SNS share reward has been received (sns/receiveReward).</summary>
		public bool SnsRewardReceived = false;
		/// <summary>Take-over code given by migration/userLink ("" = none); used up by migration/dataLink.</summary>
		public string TakeOverCode = "";
		/// <summary>Cards registered to the album (album/addAlbum): out of the card list until album/releaseAlbum.</summary>
		public List<CardState> AlbumCards = new List<CardState>();
	}

	internal sealed class CardState
	{
		public uint UserCardId;
		public uint MstCardId;
		public int Level = 1;
		public int Exp = 0;
		public int EvolutionState = 0;
		public int LimitBreakNum = 0;
		public int BreakawayState = 0;
		public bool LockFlg = false;
		public int OpenStoryCount = 0;
		public string GetTime = "";
		/// <summary>Intimacy on the card's four personal axes (mst_personal rows of the card).</summary>
		public List<int> PersonalValues = new List<int>();
		/// <summary>mst_personal_bonus_id of the bonuses the personal values reached (skinship/process).</summary>
		public List<uint> PersonalBonusIds = new List<uint>();
		/// <summary>When the card was severed (BreakawayState 1); it may be released some hours later.</summary>
		public string BreakawayTime = "";
	}

	internal sealed class DeckState
	{
		/// <summary>1-based, as the client sends it.</summary>
		public int DeckId;
		public string DeckName = "";
		/// <summary>One slot per position; 0 = empty.</summary>
		public List<uint> MstCardIds = new List<uint>();
	}

	internal sealed class ItemState
	{
		public uint MstItemId;
		public int Count;
	}

	internal sealed class PresentState
	{
		public uint Id;
		/// <summary>Configuration.eRewardType: 1 stone, 2 item, 3 card, 4 user exp...</summary>
		public int RewardType;
		public uint RewardTypeValue;
		public int RewardCount;
		public string Message = "";
		public string Date = "";
		public bool Received = false;
		public string ReceivedDate = "";
	}

	internal sealed class LoginBonusState
	{
		/// <summary>id in data/server/login_bonus.json.</summary>
		public uint Id;
		/// <summary>Day reached (1 = the first day stamped).</summary>
		public int Count;
	}

	internal sealed class MissionState
	{
		public uint Id;
		/// <summary>1 beginner, 2 daily.</summary>
		public int Type;
		public int Count = 0;
		/// <summary>eMissionState: 1 in progress, 2 cleared (reward waiting), 3 reward received.</summary>
		public int State = 1;
	}

	/// <summary>
	/// Loads and saves the state file. All access goes through Lock.
	/// </summary>
	internal sealed class StateStore
	{
		public const string FILE_NAME = "server_state.json";

		public readonly object Lock = new object();
		public StateFile State { get; private set; }
		public string FilePath { get; private set; }

		private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			WriteIndented = true,
			PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
			PropertyNameCaseInsensitive = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		public StateStore(string stateDir)
		{
			FilePath = Path.Combine(stateDir, FILE_NAME);
		}

		/// <summary>
		/// Reads the file if there is one; a missing file starts an empty state.
		/// </summary>
		public void Load()
		{
			StateFile state = null;
			if (File.Exists(FilePath))
			{
				string text = File.ReadAllText(FilePath);
				if (!string.IsNullOrWhiteSpace(text))
				{
					state = JsonSerializer.Deserialize<StateFile>(text, s_Options);
				}
			}
			State = state ?? new StateFile();
		}

		/// <summary>
		/// Writes the state (to a temporary file first, so a crash never leaves half a file).
		/// </summary>
		public void Save()
		{
			string dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			string text = JsonSerializer.Serialize(State, s_Options);
			string temp = FilePath + ".tmp";
			File.WriteAllText(temp, text);
			File.Move(temp, FilePath, true);
		}

		public UserState FindUser(uint userId)
		{
			if (userId == 0)
			{
				return null;
			}
			foreach (UserState user in State.Users)
			{
				if (user.UserId == userId)
				{
					return user;
				}
			}
			return null;
		}

		public UserState FindUserByPlayerId(string playerId)
		{
			foreach (UserState user in State.Users)
			{
				if (user.PlayerId == playerId)
				{
					return user;
				}
			}
			return null;
		}
	}
}
