// The coop raid event: one test of the job through the start, then the rules it rests on: the boss's HP
// and the points (a boss that falls gives the fall's points, and a raid quest won brings the next boss), the SP a fight
// costs, and the point rewards received once each.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class RaidTests
	{
		// Login to the main menu (closing the news), then the battle select's event quests: a player who has opened the
		// raid's page before is sent to it; its rules show on the first visit.
		private const string ToRaidPage = GameProcess.Home + "tap m_MainMenuGroup3\nwait 3\n" +
			"tap MenuBattleSelect.OnTouchMainBattle 3\nwait 6\ntap PopupEventRule.Close\nwait 1\n";

		// The raid page's boss button, then a fight with the first unit, left to auto-play until the raid screen is back.
		private const string ToBoss = "tap MenuCoopMain.OnTouchButton 3\nwait 5\n";
		private const string Fight = "tap MenuCoopRaid.OnClickGoBattle\nwait 8\ntap BattleManager.Skip\nwait 15\n";

		// A finished player who has seen the hint dialogs, opened the raid's page (id 2) and read its opening story.
		private static GameProcess RaidPlayer(Action<JsonObject> edit = null)
		{
			GameProcess game = GameProcess.WithFinishedPlayer();
			PlayerState.Edit(game, u =>
			{
				PlayerState.SeeAllHints(u);
				u["readEventStories"] = new JsonArray(201);
				u["events"] = new JsonObject { ["pageKind"] = "raid", ["pageId"] = 2 };
				edit?.Invoke(u);
			});
			return game;
		}

		private static JsonObject Raid(GameProcess game) => PlayerState.Read(game)["events"]["raid"].AsObject();

		// The boss's HP as the raid screen's gauge shows it ("4,698/6,000" gives 4698).
		private static int BossHp(string screen) =>
			int.Parse(Regex.Match(screen, @"m_BossHPGauge/m_SliderValuelbl: ([\d,]+)/").Groups[1].Value.Replace(",", ""));

		private static int SpPotions(JsonObject player) =>
			player["items"].AsArray().Where(i => i["mstItemId"].GetValue<int>() == 8).Sum(i => i["count"].GetValue<int>());

		// ---- job ----

		[Fact]
		public void RaidBossLosesHpWithEachFightAndItsRewardAndRankingFollow()
		{
			using (GameProcess game = RaidPlayer())
			{
				string output = game.Run(ToRaidPage + "screen\n" + ToBoss + "screen\n" + Fight + "screen\n" + Fight + "screen\n" +
					GameProcess.BackButton + "wait 4\nscreen\ntap MenuCoopMain.OnTouchButton 5\nwait 4\n" +
					"tap MenuCoopReward.OnAllReceiveButtonClicked\nwait 2\nscreen\ntap m_BaseButtonContent\nwait 1\n" +
					GameProcess.BackButton + "wait 4\ntap MenuCoopMain.OnTouchButton 6\nwait 4\nscreen\n" +
					"tap MenuRanking.OnClickSort\nwait 1\ntap PopupRankingSort(Clone)/m_ButtonGroup/m_ItemObj(Clone)[2]/m_Button\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The event quests led to the raid's page: no points yet, the first point reward next.
				Assert.Contains("menu: MenuCoopMain", screens[0]);
				Assert.Contains("MenuCoopMain(Clone)/m_PersonPointText: 0<size=36>pt</size>", screens[0]);
				Assert.Contains("MenuCoopMain(Clone)/m_PersonNextPointText: Next reward in 500 pt", screens[0]);
				// The boss, then its HP after each fight: each fight takes some, and it stays taken.
				Assert.Contains("MenuCoopRaid(Clone)/m_BossName: Stone Giant", screens[1]);
				Assert.Equal(6000, BossHp(screens[1]));
				int afterFirst = BossHp(screens[2]);
				int afterSecond = BossHp(screens[3]);
				Assert.InRange(afterFirst, 1, 5999);
				Assert.InRange(afterSecond, 1, afterFirst - 1);
				// The damage done is the points: the page shows them, and a rank among the raid's players.
				string points = (6000 - afterSecond).ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
				Assert.Contains("m_PersonPointText: " + points + "<size=36>pt</size>", screens[4]);
				Assert.Contains("MenuCoopMain(Clone)/m_RankingText: Rank ", screens[4]);
				// The point rewards reached (500 and 1,500) are received together.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: SP Potion ×1 received.\\nStone ×10 received.", screens[5]);
				// The ranking: the player among the others by points.
				Assert.Contains("menu: MenuRanking", screens[6]);
				Assert.Contains("MenuRanking(Clone)/m_List/m_ContentRect/0/m_NameText: Rowan", screens[6]);
				Assert.Contains("m_NameText: Ann", screens[6]);
				Assert.Contains("m_PointText: " + points + " pt", screens[6]);
				// The sort's third row (my rank, then the bands), ranks 101 to 1,000: nobody there.
				Assert.Contains("MenuRanking(Clone)/m_TitleRankStart: Rank 101", screens[7]);
				Assert.DoesNotContain("m_NameText: ", screens[7]);

				JsonObject raid = Raid(game);
				Assert.Equal(afterSecond, raid["bossHp"].GetValue<int>());
				Assert.Equal(6000 - afterSecond, raid["point"].GetValue<int>());
				Assert.Equal(new[] { 1, 2 }, raid["received"].AsArray().Select(r => r.GetValue<int>()).ToArray());
			}
		}

		// The all-player rewards: each row shows its reward's name and count.
		[Fact]
		public void AllPlayerRewardsShowEachRowsRewardAndCount()
		{
			using (GameProcess game = RaidPlayer())
			{
				string output = game.Run(ToRaidPage + "tap MenuCoopMain.OnTouchButton 9\nwait 4\nscreen\nquit\n");
				string screen = PlayerState.Screens(output)[0];

				Assert.Contains("menu: MenuCoopOverallReward", screen);
				Assert.Matches("m_PtText: 10,000 pt\\n.*m_NameText: Gacha Point  ×50\\n", screen);
				Assert.Matches("m_PtText: 30,000 pt\\n.*m_NameText: Stones  ×20\\n", screen);
			}
		}

		// ---- rules ----

		[Fact]
		public void BossThatFallsGivesItsPointsAndTheNextComesWithARaidQuestWon()
		{
			// The first boss has 300 HP left.
			using (GameProcess game = RaidPlayer(u => u["events"]["raid"] = new JsonObject
			{
				["eventId"] = 2, ["point"] = 100, ["bossIndex"] = 0, ["bossActive"] = true, ["bossHp"] = 300,
				["bossLimit"] = DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"),
			}))
			{
				string results = "tap BattleResultManager.OnTap\nwait 1\n";
				string output = game.Run(ToRaidPage + ToBoss + Fight + "tap BattleResultManager.OnTap\nwait 1\nscreen\n" +
					"tap BattleResultManager.OnTap\nwait 1\ntap BattleResultManager.OnTap\nwait 5\nscreen\n" +
					// The raid quest (after the festival in the page's quest list, open at first), with the first helper and unit.
					"tap MenuCoopMain.OnTouchButton 2\nwait 5\n" + BattleTests.StartArea(0) + "wait 8\ntap BattleManager.Skip\nwait 12\n" +
					// The follow request (after six taps) left with No, then the back key.
					string.Concat(Enumerable.Repeat(results, 6)) + "tap BattleResultFriend.OnNo\nwait 0.5\nback\nwait 10\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The fall: the 300 HP left and 1,000 for the fall.
				Assert.Contains("m_EventPref(Clone)/m_PointText: Event points +1,300", screens[0]);
				Assert.Contains("m_EventPref(Clone)/m_AftPointText: 1,400 pt", screens[0]);
				// Back on the page: no boss to fight until a raid quest is won.
				Assert.Contains("menu: MenuCoopMain", screens[1]);
				Assert.DoesNotContain("menu: MenuCoopRaid", screens[1]);
				// The raid quest won brings the next boss, with full HP: the raid screen opens on it.
				Assert.Contains("menu: MenuCoopRaid", screens[2]);
				Assert.Contains("MenuCoopRaid(Clone)/m_BossName: Awakened Giant", screens[2]);
				Assert.Equal(9000, BossHp(screens[2]));

				JsonObject raid = Raid(game);
				Assert.Equal(1, raid["defeated"].GetValue<int>());
				Assert.Equal(1400 + 100, raid["point"].GetValue<int>());
			}
		}

		[Fact]
		public void FightWithoutSpOpensTheStaminaPopupAndCostsNothing()
		{
			// SP is full again only in five recover periods: none left now.
			using (GameProcess game = RaidPlayer(u => u["spFullTime"] = DateTime.Now.AddMinutes(15).ToString("yyyy-MM-dd HH:mm:ss")))
			{
				string output = game.Run(ToRaidPage + ToBoss + "tap MenuCoopRaid.OnClickGoBattle\nwait 2\nscreen\nquit\n");
				string screen = PlayerState.Screens(output)[0];

				Assert.Contains("popups: PopupRecovery", screen);
				Assert.Contains("menu: MenuCoopRaid", screen);
				JsonObject player = PlayerState.Read(game);
				Assert.Null(player["battle"]);
				Assert.Equal(6000, player["events"]["raid"]["bossHp"].GetValue<int>());
			}
		}

		[Fact]
		public void PointRewardsAreReceivedOnceEachAndOnlyWhenReached()
		{
			using (GameProcess game = RaidPlayer(u => u["events"]["raid"] = new JsonObject
			{
				["eventId"] = 2, ["point"] = 600, ["bossActive"] = true, ["bossHp"] = 6000,
				["bossLimit"] = DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"),
			}))
			{
				int potions = SpPotions(PlayerState.Read(game));
				// Receive-all twice: the second time nothing reached is left.
				string output = game.Run(ToRaidPage + "tap MenuCoopMain.OnTouchButton 5\nwait 4\nscreen\n" +
					"tap MenuCoopReward.OnAllReceiveButtonClicked\nwait 2\nscreen\ntap m_BaseButtonContent\nwait 1\n" +
					"tap MenuCoopReward.OnAllReceiveButtonClicked\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// 500 pt reached, 1,500 not.
				Assert.Matches("m_PtText: 500 pt\\n.*m_NameText: SP Potion  ×1\\n.*m_ButtonText: Receive\\n", screens[0]);
				Assert.Matches("m_PtText: 1,500 pt\\n.*\\n.*m_ButtonText: Not reached\\n", screens[0]);
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: SP Potion ×1 received.\n", screens[1]);
				Assert.Matches("m_PtText: 500 pt\\n.*\\n.*m_ButtonText: Received\\n", screens[1]);
				// Nothing more to receive: the client says so without asking the server.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: There is no reward to receive.", screens[2]);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(new[] { 1 }, player["events"]["raid"]["received"].AsArray().Select(r => r.GetValue<int>()).ToArray());
				Assert.Equal(potions + 1, SpPotions(player));
			}
		}
	}
}
