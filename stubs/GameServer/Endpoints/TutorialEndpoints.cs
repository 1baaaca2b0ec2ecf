// Stand-in for the game server (not the real server): tutorial/* — the first tutorial (progress, the union
// gacha, story 0-1, the first interview, the tutorial battle, the story list, the header values) and the
// later hint dialogs seen. The tutorial's fixed choices (quest, area, story reward, interview script, battle
// exp) are in data/server/tutorial.json; everything else comes from the player's state and the masters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	internal static class TutorialEndpoints
	{
		/// <summary>Configuration.eRewardType of a card.</summary>
		private const int REWARD_CARD = (int)Configuration.eRewardType.Card;

		/// <summary>A stage battle (eBattleReturnType), of a normal quest (eBattleType), and its win (eWinCd).</summary>
		private const int STAGE = (int)Configuration.eBattleReturnType.Normal;
		private const int NORMAL_QUEST = (int)Configuration.eBattleType.Normal;
		private const int WIN = (int)BattleConfig.eWinCd.Win;

		/// <summary>Data_UserItem.eItemType: the story key and the first of the four magic crystals.</summary>
		private const uint ITEM_KEY = (uint)Data_UserItem.eItemType.Key;
		private const uint ITEM_CRYSTAL_FIRST = (uint)Data_UserItem.eItemType.MagicQuarts1;

		public static void Register(EndpointTable table)
		{
			table.Add("tutorial/progress", Progress);
			table.Add("tutorial/dialogProgress", DialogProgress);
			table.Add("tutorial/userHeader", UserHeader);
			table.Add("tutorial/gachaExec", GachaExec);
			table.Add("tutorial/selectMainStory", SelectMainStory);
			table.Add("tutorial/skinshipProcess", SkinshipProcess);
			table.Add("tutorial/cardList", CardList);
			table.Add("tutorial/helpList", HelpList);
			table.Add("tutorial/questList", QuestList);
			table.Add("tutorial/battleGenerator", BattleGenerator);
			table.Add("tutorial/battleRecovery", BattleRecovery);
			table.Add("tutorial/battleResult", BattleResult);
			table.Add("tutorial/mainStoryList", MainStoryList);
		}

		/// <summary>data/server/tutorial.json.</summary>
		private static Dictionary<string, object> Settings(ApiContext ctx)
		{
			string path = Path.Combine(ctx.Data.ServerDir, "tutorial.json");
			return File.Exists(path) ? (Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object>) ?? new Dictionary<string, object>() : new Dictionary<string, object>();
		}

		//=====================================================================
		// Progress and dialogs
		//=====================================================================

		/// <summary>
		/// P progress (TutorialManager.eFirstProgress; End = 999999). Progress only moves forward. On reaching
		/// End the story the tutorial opened with a key (the union's story that may be opened now) is opened
		/// for good, a tutorial battle left without its result is dropped, and a player without cards
		/// gets the cards of the tutorial's union.
		/// </summary>
		private static object Progress(ApiContext ctx)
		{
			UserState user = ctx.User;
			int progress = ctx.Params.GetInt("progress");
			if (progress > user.TutorialProgress)
			{
				if (progress == Rules.TUTORIAL_END)
				{
					OpenTutorialStory(ctx, user);
					if (user.Battle != null && user.BattleComeBackId == 0)
					{
						BattleEndpoints.EndBattle(user);
					}
				}
				user.TutorialProgress = progress;
			}
			if (user.TutorialProgress == Rules.TUTORIAL_END && user.Cards.Count == 0)
			{
				Rules.GrantUnionCards(ctx.State, ctx.Data, user, user.UnionId, ctx.Now);
				Rules.Normalize(ctx.State, ctx.Data, user, ctx.Now);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["tutorialProgress"] = user.TutorialProgress;
			return result;
		}

		/// <summary>
		/// The story select step opens the next story of the union with a key on the client only
		/// (UnlockPopup sends no request in the first tutorial); here it (the first story of the union that
		/// may be opened now) is opened and its keys taken.
		/// </summary>
		private static void OpenTutorialStory(ApiContext ctx, UserState user)
		{
			foreach (Dictionary<string, object> row in StoryEndpoints.UnionStories(ctx.Data, user.UnionId))
			{
				uint id = Json.GetUInt(row, "mst_main_story_id");
				if (StoryEndpoints.LockType(ctx.Data, user, row) == StoryEndpoints.LOCK_NEXT_OPEN)
				{
					user.OpenedStories.Add(id);
					Rules.AddItem(user, ITEM_KEY, -Math.Min(Rules.ItemCount(user, ITEM_KEY), Json.GetInt(row, "open_key_count")));
					return;
				}
			}
		}

		/// <summary>
		/// P tutorialNo: 1..12 = that later hint dialog seen (eSecondProgress + 1); 99 = the beginner
		/// missions explained (common/userLogin's beginnerMissionFlg).
		/// </summary>
		private static object DialogProgress(ApiContext ctx)
		{
			UserState user = ctx.User;
			int no = ctx.Params.GetInt("tutorialNo");
			if (no == Rules.DIALOG_BEGINNER_MISSION)
			{
				user.BeginnerMissionExplained = true;
			}
			else if (no >= 1 && no <= user.DialogProgress.Count)
			{
				user.DialogProgress[no - 1] = true;
			}
			else
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown tutorial number.");
			}
			return new Dictionary<string, object>();
		}

		/// <summary>R userItemDataList, stone (free + paid), user_max_bp, user_bp.</summary>
		private static object UserHeader(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userItemDataList"] = Views.ItemList(user);
			result["stone"] = user.FreeStone + user.PayStone;
			result["user_max_bp"] = ctx.Data.MaxBp(user.Level);
			result["user_bp"] = Rules.CurrentBp(ctx.Data, user, ctx.Now);
			return result;
		}

		//=====================================================================
		// Union gacha
		//=====================================================================

		/// <summary>
		/// P mstUnionID: the union chosen. The tutorial gacha draws that union's cards (starter.json
		/// unionCards) and makes it the player's union. Drawn again (the client only records the step
		/// before the gacha, so a restart chooses anew), it replaces the cards of the earlier draw.
		/// R Data_GachaResultList: getCard, rewardList, present_text; and the new card and deck lists.
		/// </summary>
		private static object GachaExec(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint unionId = ctx.Params.GetUInt("mstUnionID");
			if (ctx.Data.Union(unionId) == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown union.");
			}
			if (user.TutorialProgress == Rules.TUTORIAL_END)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "The first tutorial is over.");
			}

			user.Cards.Clear();
			foreach (DeckState deck in user.Decks)
			{
				deck.MstCardIds.Clear();
			}
			user.MainCardId = 0;
			user.FavoriteCharaId = 0;
			Rules.GrantUnionCards(ctx.State, ctx.Data, user, unionId, ctx.Now);
			Rules.Normalize(ctx.State, ctx.Data, user, ctx.Now);

			List<object> rewards = new List<object>();
			foreach (CardState card in user.Cards)
			{
				rewards.Add(BattleLog.RewardView(REWARD_CARD, card.MstCardId, 1));
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["getCard"] = Views.CardList(ctx, user);
			result["rewardList"] = rewards;
			result["present_text"] = Json.GetString(Settings(ctx), "presentText");
			result["userCardDataList"] = Views.CardList(ctx, user);
			result["userDeckDataList"] = Views.DeckList(ctx, user);
			return result;
		}

		//=====================================================================
		// Story 0-1
		//=====================================================================

		/// <summary>
		/// P masterVersion. Story 0-1 is the first story of the player's union (mst_main_story, lowest
		/// chapter and story). Read the first time, it gives tutorial.json storyRewards. R scriptName,
		/// rewardDataList, voiceDownloadData (no voice here), chapter_id, mst_union_id, userItemDataList.
		/// </summary>
		private static object SelectMainStory(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<Dictionary<string, object>> stories = StoryEndpoints.UnionStories(ctx.Data, user.UnionId);
			if (stories.Count == 0)
			{
				stories = StoryEndpoints.UnionStories(ctx.Data, Rules.DefaultUnionId(ctx.Data));
			}
			if (stories.Count == 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "There is no story to read.");
			}
			Dictionary<string, object> story = stories[0];
			uint storyId = Json.GetUInt(story, "mst_main_story_id");

			List<object> rewards = new List<object>();
			if (!user.ReadStories.Contains(storyId))
			{
				user.ReadStories.Add(storyId);
				foreach (object item in Json.GetList(Settings(ctx), "storyRewards"))
				{
					BattleReward reward = BattleEndpoints.Reward(item as Dictionary<string, object>);
					BattleEndpoints.GiveReward(ctx, user, reward);
					rewards.Add(BattleLog.RewardView(reward.Type, reward.Value, reward.Count));
				}
			}
			if (!user.OpenedStories.Contains(storyId))
			{
				user.OpenedStories.Add(storyId);
			}

			Dictionary<string, object> voice = new Dictionary<string, object>();
			voice["url"] = ctx.BaseUrl + "/" + DownloadCatalog.URL_PATH + "/";
			voice["downloadVersion"] = ctx.Files.DownloadVersion;
			voice["downloadList"] = new List<object>();

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["scriptName"] = Json.GetString(story, "story_script_name");
			result["rewardDataList"] = rewards;
			result["voiceDownloadData"] = voice;
			result["chapter_id"] = Json.GetUInt(story, "chapter_id");
			result["mst_union_id"] = Json.GetUInt(story, "mst_union_id");
			result["userItemDataList"] = Views.ItemList(user);
			return result;
		}

		//=====================================================================
		// The first interview
		//=====================================================================

		/// <summary>skinship/process, whose rule the tutorial's interview follows.</summary>
		private static readonly Endpoint s_SkinshipProcess = SkinshipProcessEndpoint();

		private static Endpoint SkinshipProcessEndpoint()
		{
			EndpointTable table = new EndpointTable();
			SkinshipEndpoints.Register(table);
			return table.Find("skinship/process");
		}

		/// <summary>
		/// P userCardID, mstCardID, skinshipPoint1..4 (crystals of each colour put in). The interview is
		/// skinship/process's (crystals spent, personal values, bonuses and card stories reached), with the
		/// tutorial's script (tutorial.json skinshipScript). When TutorialManager resumes this step after a
		/// restart it sends 0s: then it is the card already met (else the player's first card) with every red
		/// crystal, as the tutorial's transfer step has them (none left: the interview was made already, and it
		/// is only shown again with the bonuses it gave, so the tutorial goes on from the bonus popup).
		/// R skinshipResult {evolutionFlg, getPersonalBonusIDs, newStoryNames, script, userCardData,
		/// bottleType}, userCardDataList, userItemDataList.
		/// </summary>
		private static object SkinshipProcess(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> result;
			if (ctx.Params.GetUInt("userCardID") != 0 || ctx.Params.GetUInt("mstCardID") != 0)
			{
				result = (Dictionary<string, object>)s_SkinshipProcess.Handler(ctx);
			}
			else
			{
				CardState card = user.Cards.Find(c => c.PersonalValues.Exists(v => v > 0)) ?? user.Cards.Find(c => c.MstCardId == user.MainCardId) ?? (user.Cards.Count > 0 ? user.Cards[0] : null);
				if (card == null)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "You have no member to meet.");
				}
				int crystals = Rules.ItemCount(user, ITEM_CRYSTAL_FIRST);
				if (crystals > 0)
				{
					RequestParams request = new RequestParams();
					request.Add("userCardID", card.UserCardId.ToString(CultureInfo.InvariantCulture));
					request.Add("mstCardID", card.MstCardId.ToString(CultureInfo.InvariantCulture));
					request.Add("skinshipPoint1", crystals.ToString(CultureInfo.InvariantCulture));
					request.Add("skinshipPoint2", "0");
					request.Add("skinshipPoint3", "0");
					request.Add("skinshipPoint4", "0");
					ApiContext inner = new ApiContext(ctx.Api, request, ctx.Store, ctx.Data, ctx.Files, ctx.Now, ctx.BaseUrl);
					inner.User = user;
					result = (Dictionary<string, object>)s_SkinshipProcess.Handler(inner);
				}
				else
				{
					Dictionary<string, object> shown = new Dictionary<string, object>();
					shown["evolutionFlg"] = 0;
					shown["getPersonalBonusIDs"] = card.PersonalBonusIds.ConvertAll(id => (object)id);
					shown["newStoryNames"] = new List<object>();
					shown["userCardData"] = Views.Card(ctx.Data, user, card);
					shown["bottleType"] = 0;
					result = new Dictionary<string, object>();
					result["skinshipResult"] = shown;
					result["userCardDataList"] = Views.CardList(ctx, user);
					result["userItemDataList"] = Views.ItemList(user);
				}
			}
			((Dictionary<string, object>)result["skinshipResult"])["script"] = Json.GetString(Settings(ctx), "skinshipScript");
			return result;
		}

		/// <summary>R userDeckDataList, userCardDataList, userItemDataList (the crystals for the interview).</summary>
		private static object CardList(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userDeckDataList"] = Views.DeckList(ctx, user);
			result["userCardDataList"] = Views.CardList(ctx, user);
			result["userItemDataList"] = Views.ItemList(user);
			return result;
		}

		//=====================================================================
		// Helpers for the tutorial battle
		//=====================================================================

		/// <summary>
		/// P deckFlg, questListType. R helpUserDataList: the other players (tutorial.json helperCount of
		/// them), each offering its first card.
		/// </summary>
		private static object HelpList(ApiContext ctx)
		{
			int count = Json.GetInt(Settings(ctx), "helperCount", 3);
			List<object> list = new List<object>();
			foreach (UserState npc in ctx.State.Users)
			{
				if (!npc.Npc || npc.Cards.Count == 0 || list.Count >= count)
				{
					continue;
				}
				list.Add(BattleEndpoints.HelperView(ctx, ctx.User, npc));
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["helpUserDataList"] = list;
			return result;
		}

		//=====================================================================
		// The tutorial battle
		//=====================================================================

		/// <summary>tutorial.json "battle": the quest and area it is listed as, its waves, exp and rewards.</summary>
		private static Dictionary<string, object> BattleSettings(ApiContext ctx)
		{
			return Json.GetObject(Settings(ctx), "battle");
		}

		/// <summary>The tutorial's waves; the enemies are battle.json's, by id.</summary>
		private static List<BattleWave> Waves(ApiContext ctx)
		{
			Dictionary<string, object> battle = BattleSettings(ctx);
			List<object> enemies = Json.GetList(BattleEndpoints.BattleData(ctx.Data), "enemies");
			List<BattleWave> waves = new List<BattleWave>();
			foreach (object item in Json.GetList(battle, "waves"))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				BattleWave wave = new BattleWave();
				wave.Bgm = Json.GetUInt(battle, "bgm", (uint)BattleConfig.eBGMNo.Battle);
				wave.Background = Json.GetUInt(battle, "background", 1);
				wave.LotsId = Json.GetInt(row, "lotsID", (int)BattleConfig.eDirectingType.Zako);
				foreach (object id in Json.GetList(row, "enemies"))
				{
					uint enemyId = Convert.ToUInt32(id, CultureInfo.InvariantCulture);
					Dictionary<string, object> enemy = enemies.Find(e => Json.GetUInt(e as Dictionary<string, object>, "id") == enemyId) as Dictionary<string, object>;
					if (enemy != null && wave.Enemies.Count < BattleLog.SLOTS)
					{
						wave.Enemies.Add(BattleLog.EnemyUnit(enemy));
					}
				}
				foreach (object reward in Json.GetList(row, "rewards"))
				{
					wave.Rewards.Add(BattleEndpoints.Reward(reward as Dictionary<string, object>));
				}
				waves.Add(wave);
			}
			return waves;
		}

		/// <summary>
		/// R questList: the tutorial's quest with its one area (no BP: the tutorial battle is free), the
		/// enemies met and the clear reward; appearBossFlg, questType.
		/// </summary>
		private static object QuestList(ApiContext ctx)
		{
			Dictionary<string, object> battle = BattleSettings(ctx);
			BattleReward reward = BattleEndpoints.Reward(Json.GetObject(battle, "clearReward"));
			Dictionary<string, object> area = new Dictionary<string, object>();
			area["areaID"] = Json.GetUInt(battle, "areaId");
			area["mission1_complete_flg"] = false;
			area["mission2_complete_flg"] = false;
			area["mission3_complete_flg"] = false;
			area["useBp"] = 0;
			area["possibleFlg"] = true;
			area["enemyDataList"] = BattleEndpoints.EnemiesMet(Waves(ctx));
			area["rewardDataList"] = BattleLog.RewardView(reward.Type, reward.Value, reward.Count);

			uint questId = Json.GetUInt(battle, "questId");
			Dictionary<string, object> quest = new Dictionary<string, object>();
			quest["questID"] = questId;
			quest["listImage"] = Json.GetString(ctx.Data.Row("quest/mst_quest", questId), "list_image", Json.GetString(battle, "listImage"));
			quest["areaList"] = new List<object> { area };

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["questList"] = new List<object> { quest };
			result["appearBossFlg"] = false;
			result["questType"] = NORMAL_QUEST;
			return result;
		}

		/// <summary>
		/// P areaID, deckID, helpUserID, helpCardID, mstCardID1..5 (all 0 when TutorialManager restarts the
		/// battle: then the first deck and no helper). Makes the tutorial battle (BattleLog) from the deck and
		/// the tutorial's waves, replacing one made before. It is no battle to come back to after a restart
		/// (the tutorial starts it again), so battleComeBackID stays 0. R Data_Battle.
		/// </summary>
		private static object BattleGenerator(ApiContext ctx)
		{
			UserState user = ctx.User;
			DeckState deck = user.Decks.Count > 0 ? user.Decks[0] : new DeckState();
			for (int i = 1; i <= Configuration.DECK_CARD_MAX; i++)
			{
				if (ctx.Params.GetUInt("mstCardID" + i.ToString(CultureInfo.InvariantCulture)) != 0)
				{
					deck = BattleEndpoints.RequestDeck(ctx);
					break;
				}
			}
			CardState helperCard = null;
			uint helpUserId = ctx.Params.GetUInt("helpUserID");
			if (helpUserId != 0)
			{
				UserState helper = ctx.Store.FindUser(helpUserId);
				uint helpCardId = ctx.Params.GetUInt("helpCardID");
				helperCard = helper == null || helper.UserId == user.UserId ? null : helper.Cards.Find(c => c.MstCardId == helpCardId);
				if (helperCard == null)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This helper is not available.");
				}
			}

			BattleRecord record = new BattleRecord();
			record.Kind = STAGE;
			record.AreaId = Json.GetUInt(BattleSettings(ctx), "areaId");
			record.QuestListType = NORMAL_QUEST;
			record.DeckId = deck.DeckId;
			record.HelpUserId = helperCard == null ? 0 : helpUserId;
			record.HelpCardId = helperCard == null ? 0 : helperCard.MstCardId;
			record.StartTime = Json.FormatTime(ctx.Now);
			record.Setup.Players = BattleLog.DeckUnits(ctx.Data, user, deck, helperCard);
			record.Setup.Waves = Waves(ctx);
			record.Setup.MaxRecoveryPoint = Json.GetInt(BattleEndpoints.BattleData(ctx.Data), "recoveryPoint", 3);
			user.Battle = record;
			return BattleLog.StageBattle(BattleLog.Run(record.Setup), record.AreaId, record.QuestListType, 1, 1);
		}

		/// <summary>P turnID, areaID, waveID: the heal asked for at that turn is accepted. R Data_Battle from there on.</summary>
		private static object BattleRecovery(ApiContext ctx)
		{
			BattleRecord record = ctx.User.Battle;
			if (record == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "There is no battle going on.");
			}
			int wave = ctx.Params.GetInt("waveID", 1);
			int turn = ctx.Params.GetInt("turnID");
			BattleEndpoints.AcceptHeal(record.Setup, wave, turn);
			return BattleLog.StageBattle(BattleLog.Run(record.Setup), record.AreaId, record.QuestListType, wave, turn);
		}

		/// <summary>
		/// P isWin (0 win, 1 loss; absent when TutorialManager resumes at the result), refuseCounts. The
		/// tutorial battle as made (or, when none is left, as it would be made with the first deck) decides
		/// the outcome. The first win gives tutorial.json's exp to the player and the deck's cards, the wave
		/// rewards and the clear reward; later answers show the same battle with nothing more given. The
		/// area's missions are shown as reached or not, but not recorded (the tutorial area stays unplayed).
		/// R Api_battle_Result {questID, areaID, userInfo, cardDataList, missionInfo, waveReward, areaReward}
		/// and the player's game data.
		/// </summary>
		private static object BattleResult(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> battle = BattleSettings(ctx);
			BattleSetup setup;
			if (user.Battle != null)
			{
				setup = user.Battle.Setup;
				BattleEndpoints.EndBattle(user);
			}
			else
			{
				setup = new BattleSetup();
				setup.Players = BattleLog.DeckUnits(ctx.Data, user, user.Decks.Count > 0 ? user.Decks[0] : null, null);
				setup.Waves = Waves(ctx);
				setup.MaxRecoveryPoint = Json.GetInt(BattleEndpoints.BattleData(ctx.Data), "recoveryPoint", 3);
			}
			BattleRun run = BattleLog.Run(setup);
			bool win = run.Won && ctx.Params.GetInt("isWin", WIN) == WIN;
			bool give = win && !user.TutorialBattleWon;
			if (give)
			{
				user.TutorialBattleWon = true;
			}

			uint areaId = Json.GetUInt(battle, "areaId");
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["questID"] = Json.GetUInt(battle, "questId");
			result["areaID"] = areaId;
			if (win)
			{
				result["userInfo"] = BattleEndpoints.GiveUserExp(ctx, user, give ? Json.GetInt(battle, "exp") : 0);
				result["cardDataList"] = BattleEndpoints.GiveCardExp(ctx, user, setup, give ? Json.GetInt(battle, "cardExp") : 0);
				result["missionInfo"] = Missions(ctx, areaId, run);
				List<object> waveRewards = new List<object>();
				foreach (BattleWave wave in setup.Waves)
				{
					foreach (BattleReward reward in wave.Rewards)
					{
						if (give)
						{
							BattleEndpoints.GiveReward(ctx, user, reward);
						}
						waveRewards.Add(BattleLog.RewardView(reward.Type, reward.Value, reward.Count));
					}
				}
				result["waveReward"] = waveRewards;
				BattleReward clear = BattleEndpoints.Reward(Json.GetObject(battle, "clearReward"));
				if (give)
				{
					BattleEndpoints.GiveReward(ctx, user, clear);
				}
				result["areaReward"] = new List<object> { BattleLog.RewardView(clear.Type, clear.Value, clear.Count) };
			}
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		/// <summary>The area's three missions (mst_area_mission): 1 reached in this battle, 0 not. R Data_BTResult_MissionInfo.</summary>
		private static Dictionary<string, object> Missions(ApiContext ctx, uint areaId, BattleRun run)
		{
			Dictionary<string, object> achievement = new Dictionary<string, object>();
			foreach (Dictionary<string, object> mission in ctx.Data.Rows("quest/mst_area_mission"))
			{
				int no = Json.GetInt(mission, "mission_no");
				if (Json.GetUInt(mission, "mst_area_id") != areaId || no < 1 || no > 3)
				{
					continue;
				}
				bool reached = BattleEndpoints.MissionReached(mission, run);
				achievement[no.ToString(CultureInfo.InvariantCulture)] = reached ? (int)BattleConfig.eMissionClearType.Clear : (int)BattleConfig.eMissionClearType.NotClear;
			}
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["achievement"] = achievement;
			d["rewardInfo"] = new List<object>();
			return d;
		}

		//=====================================================================
		// Story select
		//=====================================================================

		/// <summary>
		/// R mainStory (every union: chapters and stories with lockType and readFlg, as story/storyList
		/// gives them), mstUnionID (the player's union, which the story select opens on), userItemDataList,
		/// stone.
		/// </summary>
		private static object MainStoryList(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["mainStory"] = StoryEndpoints.MainStoryList(ctx.Data, user);
			result["mstUnionID"] = user.UnionId;
			result["userItemDataList"] = Views.ItemList(user);
			result["stone"] = user.FreeStone + user.PayStone;
			return result;
		}
	}
}
