// Stand-in for the game server (not the real server): story/* — the main story list with its lock and read
// marks, unlocking a main story with keys or stones, and the start of a main, card or event story (script
// name, first-read rewards, voice files); the card and event story lists and the still gallery. The stories
// the masters lack (card and event stories, stills, correlations, first-read rewards) are in
// data/server/stories.json. A story counts as read when the player starts it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	internal static class StoryEndpoints
	{
		/// <summary>Data_MainStory.eLockType.</summary>
		private const int LOCK_OPEN = (int)Data_MainStory.eLockType.Open;
		internal const int LOCK_NEXT_OPEN = (int)Data_MainStory.eLockType.NextOpen;
		private const int LOCK_NOT_OPEN = (int)Data_MainStory.eLockType.NotOpen;

		/// <summary>story/openMain openType (UnlockPopup.eUnlockType).</summary>
		private const int OPEN_BY_KEY = 1;
		private const int OPEN_BY_STONE = 2;

		/// <summary>Data_StillStory.eStoryType.</summary>
		private const int STILL_STORY = (int)Data_StillStory.eStoryType.Story;
		private const int STILL_AWAKENING = (int)Data_StillStory.eStoryType.Awakeing;

		private const string MAIN_MASTER = "story/mst_main_story";

		public static void Register(EndpointTable table)
		{
			table.Add("story/storyList", StoryList);
			table.Add("story/openMain", OpenMain);
			table.Add("story/selectMain", SelectMain);
			table.Add("story/cardStoryList", CardStoryList);
			table.Add("story/selectCard", SelectCard);
			table.Add("story/eventList", EventList);
			table.Add("story/eventStoryList", EventStoryList);
			table.Add("story/selectEvent", SelectEvent);
			table.Add("story/stillList", StillList);
		}

		//=====================================================================
		// Main story
		//=====================================================================

		/// <summary>
		/// P storyType (0 main). R mainStory [{mstUnionID, chapter [{chapterID, story [{mstMainStoryID,
		/// storyID, lockType, readFlg}]}]}], one entry per union in union order.
		/// </summary>
		private static object StoryList(ApiContext ctx)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["mainStory"] = MainStoryList(ctx.Data, ctx.User);
			return result;
		}

		/// <summary>
		/// P mstUnionID, mstMainStoryID, openType (1 keys, 2 stones). The story must be the next one to
		/// open; its keys or stones (mst_main_story open_key_count / open_stone_count) are used up.
		/// R mainStory (the whole list again), the player's items and stones.
		/// </summary>
		private static object OpenMain(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> story = FindMainStory(ctx);
			uint storyId = Json.GetUInt(story, "mst_main_story_id");
			int lockType = LockType(ctx.Data, user, story);
			if (lockType == LOCK_OPEN)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This story is open already.");
			}
			if (lockType != LOCK_NEXT_OPEN)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Read the story before this one first.");
			}
			int openType = ctx.Params.GetInt("openType");
			if (openType == OPEN_BY_KEY)
			{
				int keys = Json.GetInt(story, "open_key_count");
				if (Rules.ItemCount(user, (uint)Data_UserItem.eItemType.Key) < keys)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "You do not have enough keys.");
				}
				Rules.AddItem(user, (uint)Data_UserItem.eItemType.Key, -keys);
			}
			else if (openType == OPEN_BY_STONE)
			{
				if (!Rules.SpendStones(user, Json.GetInt(story, "open_stone_count")))
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "You do not have enough stones.");
				}
			}
			else
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown way to open a story.");
			}
			user.OpenedStories.Add(storyId);

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["mainStory"] = MainStoryList(ctx.Data, user);
			AddItemsAndStones(result, user);
			return result;
		}

		/// <summary>
		/// P mstUnionID, mstMainStoryID, masterVersion. The story must be open. R scriptName,
		/// rewardDataList (first read only), voiceDownloadData (voice/main/union/chapter/script).
		/// </summary>
		private static object SelectMain(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> story = FindMainStory(ctx);
			if (LockType(ctx.Data, user, story) != LOCK_OPEN)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This story is not open yet.");
			}
			uint storyId = Json.GetUInt(story, "mst_main_story_id");
			string script = Json.GetString(story, "story_script_name");
			List<object> rewards = new List<object>();
			if (!user.ReadStories.Contains(storyId))
			{
				user.ReadStories.Add(storyId);
				Dictionary<string, object> byStory = Json.GetObject(StoryData(ctx.Data), "mainStoryRewards");
				string key = storyId.ToString(CultureInfo.InvariantCulture);
				rewards = GrantRewards(ctx, user, Json.GetList(byStory, byStory.ContainsKey(key) ? key : "default"));
			}
			string voiceDir = "voice/main/" + Json.GetUInt(story, "mst_union_id").ToString(CultureInfo.InvariantCulture)
				+ "/" + Json.GetUInt(story, "chapter_id").ToString(CultureInfo.InvariantCulture);
			return StoryStart(ctx, user, script, rewards, voiceDir);
		}

		/// <summary>The mst_main_story row named by mstMainStoryID (and of mstUnionID), else a refusal.</summary>
		private static Dictionary<string, object> FindMainStory(ApiContext ctx)
		{
			Dictionary<string, object> story = ctx.Data.Row(MAIN_MASTER, ctx.Params.GetUInt("mstMainStoryID"));
			if (story == null || Json.GetUInt(story, "mst_union_id") != ctx.Params.GetUInt("mstUnionID"))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This story does not exist.");
			}
			return story;
		}

		/// <summary>
		/// The main stories of a union in reading order (chapter, then story number).
		/// </summary>
		internal static List<Dictionary<string, object>> UnionStories(GameData data, uint unionId)
		{
			List<Dictionary<string, object>> list = data.Rows(MAIN_MASTER).FindAll(r => Json.GetUInt(r, "mst_union_id") == unionId);
			list.Sort((a, b) =>
			{
				int c = Json.GetUInt(a, "chapter_id").CompareTo(Json.GetUInt(b, "chapter_id"));
				return c != 0 ? c : Json.GetUInt(a, "story_id").CompareTo(Json.GetUInt(b, "story_id"));
			});
			return list;
		}

		/// <summary>
		/// Open: free (no key and no stone price) or opened by the player. Next open: the story before it
		/// in its union has been read, so it may be opened now. Not open: anything further on.
		/// </summary>
		internal static int LockType(GameData data, UserState user, Dictionary<string, object> story)
		{
			uint storyId = Json.GetUInt(story, "mst_main_story_id");
			if (user.OpenedStories.Contains(storyId)
				|| (Json.GetInt(story, "open_key_count") <= 0 && Json.GetInt(story, "open_stone_count") <= 0))
			{
				return LOCK_OPEN;
			}
			List<Dictionary<string, object>> stories = UnionStories(data, Json.GetUInt(story, "mst_union_id"));
			int index = stories.FindIndex(r => Json.GetUInt(r, "mst_main_story_id") == storyId);
			if (index <= 0 || user.ReadStories.Contains(Json.GetUInt(stories[index - 1], "mst_main_story_id")))
			{
				return LOCK_NEXT_OPEN;
			}
			return LOCK_NOT_OPEN;
		}

		/// <summary>Data_StoryList.mainStory for the player.</summary>
		internal static List<object> MainStoryList(GameData data, UserState user)
		{
			List<uint> unionIds = new List<uint>();
			foreach (Dictionary<string, object> union in data.Rows("card/mst_union"))
			{
				unionIds.Add(Json.GetUInt(union, "mst_union_id"));
			}
			unionIds.Sort();

			List<object> list = new List<object>();
			foreach (uint unionId in unionIds)
			{
				List<object> chapters = new List<object>();
				Dictionary<string, object> chapter = null;
				uint chapterId = uint.MaxValue;
				foreach (Dictionary<string, object> story in UnionStories(data, unionId))
				{
					if (chapter == null || Json.GetUInt(story, "chapter_id") != chapterId)
					{
						chapterId = Json.GetUInt(story, "chapter_id");
						chapter = new Dictionary<string, object>();
						chapter["chapterID"] = chapterId;
						chapter["story"] = new List<object>();
						chapters.Add(chapter);
					}
					uint storyId = Json.GetUInt(story, "mst_main_story_id");
					Dictionary<string, object> item = new Dictionary<string, object>();
					item["mstMainStoryID"] = storyId;
					item["storyID"] = Json.GetUInt(story, "story_id");
					item["lockType"] = LockType(data, user, story);
					// Data_Story.readFlg: 1 read, 2 not read.
					item["readFlg"] = user.ReadStories.Contains(storyId) ? 1 : 2;
					((List<object>)chapter["story"]).Add(item);
				}
				if (chapters.Count == 0)
				{
					continue;
				}
				Dictionary<string, object> main = new Dictionary<string, object>();
				main["mstUnionID"] = unionId;
				main["chapter"] = chapters;
				list.Add(main);
			}
			return list;
		}

		//=====================================================================
		// Card stories
		//=====================================================================

		/// <summary>
		/// P mstCardID, cardNo. R cardData {mst_card_id, card_no, card_rare, card_nickname, card_name,
		/// mst_chara_id}, personal (the player's intimacy with the card in percent), subCharaList (the
		/// union's other characters), cardStoryList [{mst_card_story_id, card_story_name, open_flg,
		/// necessary_personal, card_story_number, list_image, new_flg}].
		/// </summary>
		private static object CardStoryList(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint mstCardId = ctx.Params.GetUInt("mstCardID");
			Dictionary<string, object> master = ctx.Data.Card(mstCardId);
			if (master == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member does not exist.");
			}
			double personal = Personal(ctx.Data, user.Cards.Find(c => c.MstCardId == mstCardId));

			Dictionary<string, object> card = new Dictionary<string, object>();
			card["mst_card_id"] = mstCardId;
			card["card_no"] = Json.GetUInt(master, "card_no");
			card["card_rare"] = Json.GetInt(master, "card_rare");
			card["card_nickname"] = Json.GetString(master, "card_nickname");
			card["card_name"] = Json.GetString(master, "card_name");
			card["mst_chara_id"] = Json.GetUInt(master, "mst_chara_id");

			uint charaId = Json.GetUInt(master, "mst_chara_id");
			uint unionId = Json.GetUInt(ctx.Data.Chara(charaId), "mst_union_id");
			List<string> subCharas = new List<string>();
			foreach (Dictionary<string, object> chara in ctx.Data.Rows("card/mst_chara"))
			{
				if (Json.GetUInt(chara, "mst_union_id") == unionId && Json.GetUInt(chara, "mst_chara_id") != charaId)
				{
					subCharas.Add(Json.GetUInt(chara, "mst_chara_id").ToString(CultureInfo.InvariantCulture));
				}
			}

			List<object> stories = new List<object>();
			foreach (Dictionary<string, object> row in CardStories(ctx.Data, mstCardId))
			{
				uint id = Json.GetUInt(row, "mst_card_story_id");
				bool open = IsCardStoryOpen(ctx.Data, user, row);
				Dictionary<string, object> item = new Dictionary<string, object>();
				item["mst_card_story_id"] = id;
				item["card_story_name"] = Json.GetString(row, "card_story_name");
				item["open_flg"] = open;
				item["necessary_personal"] = Json.GetInt(row, "necessary_personal").ToString(CultureInfo.InvariantCulture);
				item["card_story_number"] = Json.GetInt(row, "card_story_number");
				item["list_image"] = Json.GetString(row, "list_image");
				item["new_flg"] = open && !user.ReadCardStories.Contains(id);
				stories.Add(item);
			}

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["cardData"] = card;
			result["personal"] = personal;
			result["subCharaList"] = string.Join(",", subCharas);
			result["cardStoryList"] = stories;
			return result;
		}

		/// <summary>
		/// P cardNo, mstCardStoryID, masterVersion. The card must be the player's and the story open.
		/// R scriptName, rewardDataList (first read only), voiceDownloadData (voice/card/cardNo/script).
		/// </summary>
		private static object SelectCard(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint cardNo = ctx.Params.GetUInt("cardNo");
			uint id = ctx.Params.GetUInt("mstCardStoryID");
			Dictionary<string, object> row = FindRow(Table(ctx.Data, "cardStories"), "mst_card_story_id", id);
			Dictionary<string, object> master = row == null ? null : ctx.Data.Card(Json.GetUInt(row, "mst_card_id"));
			if (master == null || Json.GetUInt(master, "card_no") != cardNo)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This story does not exist.");
			}
			if (!IsCardStoryOpen(ctx.Data, user, row))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This story is not open yet.");
			}
			List<object> rewards = new List<object>();
			if (!user.ReadCardStories.Contains(id))
			{
				user.ReadCardStories.Add(id);
				rewards = GrantRewards(ctx, user, Json.GetList(row, "rewards"));
			}
			string voiceDir = "voice/card/" + cardNo.ToString(CultureInfo.InvariantCulture);
			return StoryStart(ctx, user, Json.GetString(row, "script_name"), rewards, voiceDir);
		}

		private static List<Dictionary<string, object>> CardStories(GameData data, uint mstCardId)
		{
			List<Dictionary<string, object>> list = Table(data, "cardStories").FindAll(r => Json.GetUInt(r, "mst_card_id") == mstCardId);
			list.Sort((a, b) => Json.GetInt(a, "card_story_number").CompareTo(Json.GetInt(b, "card_story_number")));
			return list;
		}

		/// <summary>Open when the player has the card and its intimacy reached the story's necessary_personal.</summary>
		private static bool IsCardStoryOpen(GameData data, UserState user, Dictionary<string, object> row)
		{
			CardState card = user.Cards.Find(c => c.MstCardId == Json.GetUInt(row, "mst_card_id"));
			return card != null && Personal(data, card) >= Json.GetDouble(row, "necessary_personal");
		}

		/// <summary>Intimacy in percent: the card's personal values against the maxima of its mst_personal rows.</summary>
		private static double Personal(GameData data, CardState card)
		{
			if (card == null)
			{
				return 0;
			}
			double max = 0;
			foreach (Dictionary<string, object> row in data.CardPersonals(card.MstCardId))
			{
				max += Json.GetDouble(row, "personal_max_value");
			}
			double total = 0;
			foreach (int value in card.PersonalValues)
			{
				total += value;
			}
			return max <= 0 ? 0 : Math.Round(Math.Min(100.0, total * 100.0 / max), 2);
		}

		//=====================================================================
		// Event stories
		//=====================================================================

		/// <summary>
		/// R eventList [{mstEventID, eventType, bannerImage, newflag, startTime, sort, eventName}] of the
		/// events begun by now, filterList [{title, start_time, end_time}] (the periods of the filter).
		/// </summary>
		private static object EventList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<object> events = new List<object>();
			foreach (Dictionary<string, object> row in Table(ctx.Data, "events"))
			{
				if (Json.ParseTime(Json.GetString(row, "start_time"), DateTime.MaxValue) > ctx.Now)
				{
					continue;
				}
				bool unread = AvailableEventStories(ctx, row).Exists(s => !user.ReadEventStories.Contains(Json.GetUInt(s, "mst_event_story_id")));
				Dictionary<string, object> item = new Dictionary<string, object>();
				item["mstEventID"] = Json.GetUInt(row, "mst_event_id");
				item["eventType"] = Json.GetInt(row, "event_type");
				item["bannerImage"] = Json.GetString(row, "banner_image");
				item["newflag"] = unread;
				item["startTime"] = Json.GetString(row, "start_time");
				item["sort"] = Json.GetLong(row, "sort");
				item["eventName"] = Json.GetString(row, "event_name");
				events.Add(item);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["eventList"] = events;
			result["filterList"] = Table(ctx.Data, "eventFilters");
			return result;
		}

		/// <summary>
		/// P mstEventID, eventType. R eventList [Data_EventStory] of the event's stories open by now (empty
		/// when none is: the client says the event is outside its period).
		/// </summary>
		private static object EventStoryList(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> ev = FindRow(Table(ctx.Data, "events"), "mst_event_id", ctx.Params.GetUInt("mstEventID"));
			List<object> stories = new List<object>();
			if (ev != null)
			{
				string period = FormatPeriod(Json.GetString(ev, "start_time"), Json.GetString(ev, "end_time"));
				foreach (Dictionary<string, object> row in AvailableEventStories(ctx, ev))
				{
					uint id = Json.GetUInt(row, "mst_event_story_id");
					Dictionary<string, object> item = new Dictionary<string, object>();
					item["mst_event_story_id"] = id;
					item["event_desc"] = Json.GetString(ev, "event_desc");
					item["story_id"] = Json.GetUInt(row, "story_id");
					item["background_image"] = Json.GetString(ev, "background_image");
					item["list_image"] = Json.GetString(row, "list_image");
					item["story_title"] = Json.GetString(row, "story_title");
					item["story_sub_title"] = Json.GetString(row, "story_sub_title");
					item["start_time"] = Json.GetString(row, "start_time");
					item["end_time"] = Json.GetString(ev, "end_time");
					item["new_flg"] = !user.ReadEventStories.Contains(id);
					item["event_time"] = period;
					stories.Add(item);
				}
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["eventList"] = stories;
			return result;
		}

		/// <summary>
		/// P mstEventStoryID, masterVersion. The story must be open by now. R scriptName, rewardDataList
		/// (first read only), voiceDownloadData (voice/event/event/story/script).
		/// </summary>
		private static object SelectEvent(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint id = ctx.Params.GetUInt("mstEventStoryID");
			foreach (Dictionary<string, object> ev in Table(ctx.Data, "events"))
			{
				Dictionary<string, object> row = FindRow(Json.GetList(ev, "stories"), "mst_event_story_id", id);
				if (row == null)
				{
					continue;
				}
				if (!AvailableEventStories(ctx, ev).Contains(row))
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This story is outside its period.");
				}
				List<object> rewards = new List<object>();
				if (!user.ReadEventStories.Contains(id))
				{
					user.ReadEventStories.Add(id);
					rewards = GrantRewards(ctx, user, Json.GetList(row, "rewards"));
				}
				string voiceDir = "voice/event/" + Json.GetUInt(ev, "mst_event_id").ToString(CultureInfo.InvariantCulture)
					+ "/" + id.ToString(CultureInfo.InvariantCulture);
				return StoryStart(ctx, user, Json.GetString(row, "script_name"), rewards, voiceDir);
			}
			throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This story does not exist.");
		}

		/// <summary>The stories of an event whose start_time has come, by story_id.</summary>
		private static List<Dictionary<string, object>> AvailableEventStories(ApiContext ctx, Dictionary<string, object> ev)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (object item in Json.GetList(ev, "stories"))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row != null && Json.ParseTime(Json.GetString(row, "start_time"), DateTime.MaxValue) <= ctx.Now)
				{
					list.Add(row);
				}
			}
			list.Sort((a, b) => Json.GetUInt(a, "story_id").CompareTo(Json.GetUInt(b, "story_id")));
			return list;
		}

		private static string FormatPeriod(string start, string end)
		{
			string format = "yyyy/MM/dd HH:mm";
			DateTime from = Json.ParseTime(start, DateTime.MinValue);
			DateTime to = Json.ParseTime(end, DateTime.MinValue);
			return from.ToString(format, CultureInfo.InvariantCulture) + " - " + to.ToString(format, CultureInfo.InvariantCulture);
		}

		//=====================================================================
		// Stills
		//=====================================================================

		/// <summary>
		/// R (a JSON array) the stills the player has: a main-story still once its story is read, an
		/// awakening still once the card has awakened. [{mst_still_id, still_type, still_title,
		/// still_file_name, script_name, mst_union_id, story_voice_id, mst_main_story_id}].
		/// </summary>
		private static object StillList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> row in Table(ctx.Data, "stills"))
			{
				int type = Json.GetInt(row, "still_type");
				bool have = false;
				if (type == STILL_STORY)
				{
					have = user.ReadStories.Contains(Json.GetUInt(row, "mst_main_story_id"));
				}
				else if (type == STILL_AWAKENING)
				{
					CardState card = user.Cards.Find(c => c.MstCardId == Json.GetUInt(row, "mst_card_id"));
					have = card != null && card.EvolutionState > 0;
				}
				if (!have)
				{
					continue;
				}
				Dictionary<string, object> item = new Dictionary<string, object>();
				item["mst_still_id"] = Json.GetUInt(row, "mst_still_id");
				item["still_type"] = type;
				item["still_title"] = Json.GetString(row, "still_title");
				item["still_file_name"] = Json.GetString(row, "still_file_name");
				item["script_name"] = Json.GetString(row, "script_name");
				item["mst_union_id"] = Json.GetUInt(row, "mst_union_id");
				item["story_voice_id"] = Json.GetString(row, "story_voice_id");
				item["mst_main_story_id"] = Json.GetUInt(row, "mst_main_story_id");
				list.Add(item);
			}
			return list;
		}

		//=====================================================================
		// Shared
		//=====================================================================

		/// <summary>
		/// The start of a story: scriptName (scenario/&lt;scriptName&gt;.txt), rewardDataList,
		/// voiceDownloadData (the story's voice files, sound/&lt;voiceDir&gt;/&lt;script&gt;.acb/.awb, if there are
		/// any), and the player's items and stones after the rewards.
		/// </summary>
		private static Dictionary<string, object> StoryStart(ApiContext ctx, UserState user, string script, List<object> rewards, string voiceDir)
		{
			string voice = "sound/" + voiceDir + "/" + script;
			Dictionary<string, object> voiceData = new Dictionary<string, object>();
			voiceData["url"] = ctx.BaseUrl + "/" + DownloadCatalog.URL_PATH + "/";
			voiceData["downloadVersion"] = ctx.Files.DownloadVersion;
			voiceData["downloadList"] = ctx.Files.ListOf(new string[] { voice + ".acb", voice + ".awb" });

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["scriptName"] = script;
			result["rewardDataList"] = rewards;
			result["voiceDownloadData"] = voiceData;
			AddItemsAndStones(result, user);
			return result;
		}

		private static void AddItemsAndStones(Dictionary<string, object> result, UserState user)
		{
			result["userItemDataList"] = Views.ItemList(user);
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
		}

		/// <summary>
		/// Gives the rewards (stones, items, cards, player exp) and returns them as Data_RewardData rows.
		/// </summary>
		internal static List<object> GrantRewards(ApiContext ctx, UserState user, List<object> rows)
		{
			List<object> list = new List<object>();
			foreach (object item in rows)
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row == null)
				{
					continue;
				}
				int type = Json.GetInt(row, "reward_type");
				uint value = Json.GetUInt(row, "reward_type_value");
				int count = Json.GetInt(row, "reward_count");
				BattleEndpoints.GiveReward(ctx, user, type, value, count);
				list.Add(BattleLog.RewardView(type, value, count));
			}
			return list;
		}

		//=====================================================================
		// data/server/stories.json
		//=====================================================================

		private static readonly object s_Lock = new object();
		private static readonly Dictionary<string, Dictionary<string, object>> s_Files = new Dictionary<string, Dictionary<string, object>>(StringComparer.Ordinal);

		/// <summary>data/server/stories.json, read once per data folder.</summary>
		internal static Dictionary<string, object> StoryData(GameData data)
		{
			string path = Path.Combine(data.ServerDir, "stories.json");
			lock (s_Lock)
			{
				Dictionary<string, object> file;
				if (!s_Files.TryGetValue(path, out file))
				{
					file = (File.Exists(path) ? Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object> : null)
						?? new Dictionary<string, object>();
					s_Files[path] = file;
				}
				return file;
			}
		}

		/// <summary>The rows (objects) of a table of stories.json.</summary>
		internal static List<Dictionary<string, object>> Table(GameData data, string table)
		{
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			foreach (object item in Json.GetList(StoryData(data), table))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row != null)
				{
					rows.Add(row);
				}
			}
			return rows;
		}

		internal static Dictionary<string, object> FindRow(IEnumerable<Dictionary<string, object>> rows, string idKey, uint id)
		{
			foreach (Dictionary<string, object> row in rows)
			{
				if (Json.GetUInt(row, idKey) == id)
				{
					return row;
				}
			}
			return null;
		}

		private static Dictionary<string, object> FindRow(List<object> rows, string idKey, uint id)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (object item in rows)
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row != null)
				{
					list.Add(row);
				}
			}
			return FindRow(list, idKey, id);
		}

		/// <summary>Whether the player has read the main story (correlations open with it).</summary>
		internal static bool IsMainStoryRead(UserState user, uint mstMainStoryId)
		{
			return user.ReadStories.Contains(mstMainStoryId);
		}
	}
}
