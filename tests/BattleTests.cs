// Stage battles of normal, special and event quests, and resuming an unfinished battle: one test a job
// through the start, then the rules the battle rests on: the replay of the server's log (turns, damage, wave end,
// win and loss), the heal and the continue that change the log, the retreat, and the result's level-up and rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class BattleTests
	{
		// The main menu's Battle button.
		private const string ToBattleSelect = GameProcess.Home + "tap m_MainMenuGroup3\nwait 3\n";

		// The battle select's buttons: 0 normal, 1 special, 2 PvP, 3 event quests.
		private static string ToQuests(int button) => ToBattleSelect + "tap MenuBattleSelect.OnTouchMainBattle " + button + "\nwait 5\n";

		// An area's button of the quest open on the list (at first the list's last), then the first helper: the troop select.
		private static string ToTroops(int area) => "tap m_QuestGroup/m_Button" + area + "\nwait 3\ntap m_HelperPref(Clone)[0]\nwait 3\n";

		// The same with the first unit: the battle starts.
		internal static string StartArea(int area) => ToTroops(area) + "tap PopupTroopSelect.OnGoBattle\n";

		// A finished player who has seen the later hint dialogs (they would stand in front of the battle's popups).
		private static GameProcess NewPlayer(Action<JsonObject> edit = null)
		{
			GameProcess game = GameProcess.WithFinishedPlayer();
			PlayerState.Edit(game, u =>
			{
				PlayerState.SeeAllHints(u);
				edit?.Invoke(u);
			});
			return game;
		}

		private static JsonArray Cleared(uint areaId) =>
			new JsonArray(new JsonObject { ["areaId"] = areaId, ["clearCount"] = 1, ["missions"] = new JsonArray(true, true, true) });

		private static int ItemCount(JsonObject player, uint itemId) =>
			player["items"].AsArray().Where(i => i["mstItemId"].GetValue<uint>() == itemId).Select(i => i["count"].GetValue<int>()).FirstOrDefault();

		// The numbers the damage popups show, in order, a number once for each hit (a critical hit shows as two halves).
		private static List<string> Damages(IEnumerable<string> screens)
		{
			var damages = new List<string>();
			string[] last = new string[0];
			foreach (string screen in screens)
			{
				string[] shown = screen.Split('\n').Where(l => l.Contains("/damageText: ")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();
				// A hit's popup shows for a while; only what was not on the screen before is new.
				var fresh = new List<string>(shown);
				foreach (string old in last)
				{
					fresh.Remove(old);
				}
				damages.AddRange(fresh);
				last = shown;
			}
			return damages;
		}

		// ---- jobs ----

		[Fact]
		public void BattleSelectOpensTheQuestListOfEachType()
		{
			using (GameProcess game = NewPlayer())
			{
				string output = game.Run(ToBattleSelect + "screen\ntap MenuBattleSelect.OnTouchMainBattle 3\nwait 5\nscreen\nback\nwait 3\n" +
					"tap MenuBattleSelect.OnTouchMainBattle 1\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: MenuBattleSelect", screens[0]);
				Assert.Contains("/m_MainText: Main Quests", screens[0]);
				Assert.Contains("/m_SpecialText: Special Quests", screens[0]);
				Assert.Contains("/m_PvPText: PvP", screens[0]);
				Assert.Contains("/m_EventText: Event Quests", screens[0]);
				// Event quests: the festival's area, its BP.
				Assert.Contains("menu: MenuStageBattleSelect", screens[1]);
				Assert.Contains("m_StageSelectPref(Clone)/m_TitleNum: Harvest Festival", screens[1]);
				Assert.Contains("m_QuestGroup/m_Button0/m_ButtonBPText: BP 3", screens[1]);
				// Back, then special quests.
				Assert.Contains("m_StageSelectPref(Clone)/m_TitleNum: Training Grounds", screens[2]);
				Assert.DoesNotContain("Harvest Festival", screens[2]);
			}
		}

		[Fact]
		public void EventBattleSelectOpensFromItsHomeBannerAndItsQuestStartsABattle()
		{
			// A player who has read the raid's opening story.
			using (GameProcess game = NewPlayer(u => u["readEventStories"] = new JsonArray(201)))
			{
				// The home screen's sixth banner links to the event battle select, which opens the raid's page (its rules
				// show on the first visit); the page's quest button, then the raid quest (after the festival).
				string output = game.Run(GameProcess.Home + "tap Banner_5\nwait 6\n" +
					"tap PopupEventRule.Close\nwait 1\nscreen\ntap MenuCoopMain.OnTouchButton 2\nwait 5\nscreen\n" + StartArea(0) +
					"wait 8\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: MenuCoopMain", screens[0]);
				Assert.Contains("m_StageSelectPref(Clone)/m_TitleNum: Road to the Old Fort", screens[1]);
				Assert.Contains("m_BattleUIMgr/m_EnemyInfoText: Fort Road", screens[2]);
			}
		}

		[Fact]
		public void NormalQuestIsWonAndItsResultShown()
		{
			using (GameProcess game = NewPlayer())
			{
				string output = game.Run(ToQuests(0) + "screen\ntap m_QuestGroup/m_Button0/QuestSelectButton.OnClickDetail\nwait 2\nscreen\n" +
					"tap PopupAreaDetail.OnEnter\nwait 1\ntap m_QuestGroup/m_Button1\ntap m_QuestGroup/m_Button0\nwait 3\nscreen\n" +
					"tap m_HelperPref(Clone)[0]\nwait 3\nscreen\ntap PopupTroopSelect.OnGoBattle\nwait 30\nscreen\n" +
					"tap BattleResultWaveEnd.OnOK\nwait 50\nscreen\n" +
					"tap BattleResultManager.OnTap\nwait 1\ntap BattleResultManager.OnTap\nwait 1\nscreen\ntap BattleResultManager.OnTap\nwait 1\nscreen\n" +
					"tap BattleResultManager.OnTap\nwait 1\nscreen\ntap BattleResultManager.OnTap\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The quest list: the chapter's three areas with their BP.
				Assert.Contains("m_StageSelectPref(Clone)/m_TitleNum: Border Patrol", screens[0]);
				Assert.Contains("m_Button0/m_ButtonBPText: BP 2", screens[0]);
				Assert.Contains("m_Button2/m_ButtonBPText: BP 4", screens[0]);
				// The area's detail: its missions and enemies.
				Assert.Contains("PopupAreaDetail(Clone)/m_MissionText1: Clear the area with no member fallen.", screens[1]);
				Assert.Contains("m_AppearEnemyItemPref(Clone)/m_EnemyNameTxt: Raider Chief", screens[1]);
				// The second area is not open yet; the first: the helpers, then the troop select with the area's BP.
				Assert.Contains("! m_QuestGroup/m_Button1 is not interactable", output);
				Assert.Contains("m_HelperPref(Clone)/m_UserName: Rowan", screens[2]);
				Assert.Contains("m_PopupTroopSelect/m_BPText: BP cost: 2", screens[3]);
				// The first wave won: its reward, then the second wave.
				Assert.Matches(@"m_WaveEndObj/m_ItemParent/m_Item\(Clone\)/NumFrame/m_Num: \D*1\n", screens[4]);
				Assert.Contains("m_WaveNoText: 2/2", screens[5]);
				// The result: experience, the missions reached, the members' experience, the helper to follow.
				Assert.Contains("m_RewardPref(Clone)/m_GetExpText: +30", screens[5]);
				Assert.Matches(@"m_MissonPref\(Clone\)/m_RewardListParent/m_RewardItemPref\(Clone\)/NumFrame/m_Num: \D*5\n", screens[6]);
				Assert.Contains("m_ResultBushoItemPref(Clone)/m_GetExpText: +20", screens[7]);
				Assert.Contains("m_FriendPref(Clone)/m_FriendNameText: Rowan", screens[8]);
				// Back to the quest list.
				Assert.Contains("menu: MenuStageBattleSelect", screens[9]);

				JsonObject player = PlayerState.Read(game);
				Assert.Null(player["battle"]);
				Assert.Equal(0, player["battleComeBackId"].GetValue<int>());
				JsonObject area = player["areas"].AsArray().Single().AsObject();
				Assert.Equal(101, area["areaId"].GetValue<int>());
				Assert.Equal(new[] { true, true, true }, area["missions"].AsArray().Select(m => m.GetValue<bool>()).ToArray());
				Assert.Equal(30, player["exp"].GetValue<int>());
			}
		}

		[Fact]
		public void UnitShownInTheTroopSelectIsTheUnitThatFights()
		{
			// Unit 2 holds one member, unit 3 none.
			using (GameProcess game = NewPlayer(u => u["decks"][1]["mstCardIds"] = new JsonArray(102001, 0, 0, 0, 0)))
			{
				string output = game.Run(ToQuests(0) + ToTroops(0) + "tap BattleDeck.OnClickRight\nwait 1\ntap BattleDeck.OnClickRight\nwait 1\n" +
					"tap PopupTroopSelect.OnGoBattle\nwait 1\nscreen\ntap m_BaseButtonContent\nwait 1\n" +
					"tap BattleDeck.OnClickLeft\nwait 1\ntap PopupTroopSelect.OnGoBattle\nwait 5\nquit\n");

				// The player's three units are the pages; unit 3 is refused; unit 2 fights, its member beside the helper.
				Assert.Equal(3, PlayerState.Screens(output)[0].Split('\n').Count(l => l.Contains("TroopItem(Clone)/m_Total: ")));
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: This unit has no members.", PlayerState.Screens(output)[0]);
				JsonObject battle = PlayerState.Read(game)["battle"].AsObject();
				Assert.Equal(2, battle["deckId"].GetValue<int>());
				uint[] fighters = battle["setup"]["players"].AsArray().Where(p => p != null).Select(p => p["mstCardId"].GetValue<uint>()).ToArray();
				Assert.Contains(102001u, fighters);
				Assert.DoesNotContain(101001u, fighters);
			}
		}

		[Fact]
		public void BattleLeftUnfinishedIsResumedAtTheNextLogin()
		{
			using (GameProcess game = NewPlayer())
			{
				game.Run(ToQuests(0) + StartArea(0) + "wait 8\nquit\n");
				Assert.Equal(1, PlayerState.Read(game)["battleComeBackId"].GetValue<int>());

				string output = game.Run(GameProcess.LoginCommands + "screen\ntap m_BaseButtonContent\nwait 15\nscreen\n" +
					"tap BattleManager.Skip\nwait 10\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupMultiSelect(Clone)/m_Title: Resume battle", screens[0]);
				Assert.Contains("m_BattleUIMgr/m_EnemyInfoText: Old Bridge", screens[1]);
				Assert.Contains("m_BattleUIMgr/m_WaveNoText: 1/2", screens[1]);
				// The resumed battle plays to its result.
				Assert.Contains("m_RewardPref(Clone)/m_GetExpText: +30", screens[2]);
				Assert.Null(PlayerState.Read(game)["battle"]);
			}
		}

		// ---- rules ----

		[Fact]
		public void ReplayShowsTheLogsDamageTurnByTurnAndEndsTheWave()
		{
			using (GameProcess game = NewPlayer())
			{
				string sampling = string.Concat(Enumerable.Repeat("wait 0.25\nscreen\n", 100));
				string output = game.Run(ToQuests(0) + StartArea(0) + sampling + "tap BattleResultWaveEnd.OnOK\nwait 8\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// Turn 1 of Old Bridge, fastest first: the helper (atk 206) hits a raider (def 30): 191; the archer's
				// critical hit on the leader: 70; the leader's critical hit (172) shows as two halves; the other two
				// members: 99 and 104. Turn 2: the helper's critical hit (294) ends the wave.
				Assert.Equal(new[] { "191", "70", "86", "86", "99", "104", "147", "147" }, Damages(screens.Take(100)));
				Assert.Matches(@"m_WaveEndObj/m_ItemParent/m_Item\(Clone\)/NumFrame/m_Num: \D*1\n", screens[99]);
				Assert.Contains("m_WaveNoText: 2/2", screens[100]);
			}
		}

		[Fact]
		public void LossOffersAContinueForAStoneAndGivingUpEndsTheBattle()
		{
			// The special quest's second area (its first one cleared): three veterans the unit can't beat.
			using (GameProcess game = NewPlayer(u => u["areas"] = Cleared(201)))
			{
				string output = game.Run(ToQuests(1) + StartArea(1) + "wait 40\nscreen\ntap PopupBattleContinue.OnYes\nwait 40\nscreen\n" +
					"tap PopupBattleContinue.OnNo\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("popups: PopupBattleContinue", screens[0]);
				Assert.Contains("PopupBattleContinue(Clone)/m_Message2: Use a stone to continue?\\nStones: 50 → <color=#ff3c3c>49</color>", screens[0]);
				// The unit stood up again and fell once more.
				Assert.Contains("Stones: 49 → <color=#ff3c3c>48</color>", screens[1]);
				Assert.Contains("menu: MenuStageBattleSelect", screens[2]);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(49, player["freeStone"].GetValue<int>());
				Assert.Null(player["battle"]);
				Assert.DoesNotContain(player["areas"].AsArray(), a => a["areaId"].GetValue<int>() == 202);
				Assert.Equal(0, player["exp"].GetValue<int>());
			}
		}

		[Fact]
		public void AcceptedHealTakesAPointOfTheGaugeAndTheBattleGoesOn()
		{
			// The watchtower (the old bridge cleared): in the second wave the leader falls to 51 HP and asks for a heal.
			using (GameProcess game = NewPlayer(u => u["areas"] = Cleared(101)))
			{
				string output = game.Run(ToQuests(0) + StartArea(1) + "wait 30\ntap BattleResultWaveEnd.OnOK\nwait 30\nscreen\n" +
					"tap BattleCutInHeal.OnTap\nwait 2\ntap BattleCutInHeal.LongPress\nwait 3\nscreen\ntap BattleCutInHeal.OnTap\nwait 30\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("m_CutInHeal/m_TextName: Aria", screens[0]);
				Assert.Contains("m_HealGauge/m_HealPointText: 3/3", screens[0]);
				Assert.Contains("m_HealGauge/m_HealPointText: 2/3", screens[1]);
				// The healed leader's wave is won: the result.
				Assert.Contains("m_RewardPref(Clone)/m_GetExpText: +40", screens[2]);
				Assert.Contains(PlayerState.Read(game)["areas"].AsArray(), a => a["areaId"].GetValue<int>() == 102);
			}
		}

		[Fact]
		public void RetreatEndsTheBattleWithoutItsRewards()
		{
			using (GameProcess game = NewPlayer())
			{
				string output = game.Run(ToQuests(0) + StartArea(0) + "wait 8\ntap BattleMenu.OnMenu\nwait 1\ntap PopupBattleMenu.OnRetire\nwait 1\n" +
					"screen\ntap PopupBattleRetireConf.OnYes\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupBattleRetireConf(Clone)/m_Message: Retreat from this battle?", screens[0]);
				Assert.Contains("menu: MenuStageBattleSelect", screens[1]);
				JsonObject player = PlayerState.Read(game);
				Assert.Null(player["battle"]);
				Assert.Empty(player["areas"].AsArray());
				// The BP stays spent.
				Assert.NotEqual("", player["bpFullTime"].GetValue<string>());
			}
		}

		[Fact]
		public void WinGivesExperienceWithLevelUpAndTheRewards()
		{
			// 10 exp short of level 2; the battle is left to auto-play.
			using (GameProcess game = NewPlayer(u => u["exp"] = 40))
			{
				string output = game.Run(ToQuests(0) + StartArea(0) + "wait 8\ntap BattleManager.Skip\nwait 10\nscreen\nquit\n");
				string result = PlayerState.Screens(output)[0];

				Assert.Contains("m_ResultLvUp/m_Title: Level up!", result);
				Assert.Contains("m_ResultLvUp/m_UserLvText: 2", result);
				Assert.Contains("m_ResultLvUp/m_BeforeBPText: 10", result);
				Assert.Contains("m_ResultLvUp/m_AfterBPText: 11", result);
				Assert.Contains("m_ResultLvUp/m_RewardMsgText: × 5", result);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(2, player["level"].GetValue<int>());
				Assert.Equal(70, player["exp"].GetValue<int>());
				// 50 stones + 5 for the level + 10 for the first clear + 5 for each of the three area missions.
				Assert.Equal(80, player["freeStone"].GetValue<int>());
				// The waves' crystals, and the helper's points.
				Assert.Equal(1, ItemCount(player, 10));
				Assert.Equal(1, ItemCount(player, 11));
				Assert.Equal(105, ItemCount(player, 4));
				// The members' experience: level 2 at 20.
				Assert.All(player["cards"].AsArray(), c => Assert.Equal(2, c["level"].GetValue<int>()));
			}
		}
	}
}
