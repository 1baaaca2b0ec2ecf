// The main menu's surroundings: login bonus, event announcement, news, bite-mark scenario, serial code page:
// one test a job through the start, then the rule the login bonus rests on (one day counted a login day).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class HomeTests
	{
		private const string Login = "wait 5\ntap TitleMenu.OnClickGameStart\nwait 8\n";

		// ---- jobs ----

		[Fact]
		public void LoginBonusStampsTheDayOfEachBonusThenOpensTheMainMenu()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The login bonus was last counted on another day.
				PlayerState.Edit(game, u => u["loginBonusDay"] = "2000-01-01");
				// Each bonus: its days and today's reward popup; the back key closes the popup, a tap on the screen goes on.
				string output = game.Run(Login + "screen\nback\nwait 2\ntap LoginBonus(Clone)\nwait 6\nscreen\nback\nwait 2\ntap LoginBonus(Clone)\nwait 8\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The rookie bonus (seven days, the last one apart), day 1 received.
				Assert.Contains("menu: LoginBonusMenu", screens[0]);
				Assert.Contains("m_BeginnerGroupPrefab(Clone)/m_Grid/m_ItemPrefabM(Clone)/m_IDText: 1", screens[0]);
				Assert.Contains("m_BeginnerGroupPrefab(Clone)/m_LastItem/m_IDText: 7", screens[0]);
				Assert.Contains("PopupRewardItem(Clone)/m_Title: Recruit Login Bonus", screens[0]);
				Assert.Contains("PopupRewardItem(Clone)/m_Text: Stones ×10 received.", screens[0]);
				// Then the event's bonus (five days), in the special group.
				Assert.Contains("m_SpecialGroupPrefab(Clone)/m_LastItem/m_IDText: 5", screens[1]);
				Assert.Contains("PopupRewardItem(Clone)/m_Text: BP Potion ×1 received.", screens[1]);
				// Then the main menu.
				Assert.Contains("menu: MainMenu", screens[2]);

				// Day 1 of both is counted and its reward is in the present box.
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(new[] { "1:1", "3:1" }, player["loginBonuses"].AsArray().Select(b => b["id"] + ":" + b["count"]).ToArray());
				Assert.Contains(player["presents"].AsArray(), p => p["message"].GetValue<string>() == "Recruit Login Bonus: day 1");
			}
		}

		[Fact]
		public void EventAnnouncementPlaysOnceAndIsReportedSeen()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// A player who was there before the event's announcement started (and has read the bite-mark scenario).
				PlayerState.Edit(game, u =>
				{
					u["registTime"] = "2000-01-01 00:00:00";
					u["readBiteMarks"] = new JsonArray("bitemark_0001");
				});
				string output = game.Run(Login + "screen\nwait 15\ntap EventAnnounce.OnClickEnd\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: EventAnnounce", screens[0]);
				Assert.Contains("menu: MainMenu", screens[1]);
				// Its two members were shown, one after the other, without a fault.
				Assert.DoesNotContain("at EventAnnounce.", game.ErrorOutput);
				Assert.Equal(1, PlayerState.Read(game)["viewedEventNotices"].AsArray().Single().GetValue<int>());

				// Seen: the next login goes to the home screen.
				Assert.Contains("menu: MainMenu", PlayerState.Screens(game.Run(Login + "screen\nquit\n"))[0]);
			}
		}

		[Fact]
		public void BiteMarkScenarioPlaysInTheStorySceneAndIsReportedRead()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u =>
				{
					u["registTime"] = "2000-01-01 00:00:00";
					u["viewedEventNotices"] = new JsonArray(1);
				});
				string output = game.Run(Login + "wait 2\nscreen\ntap StoryScenario.OnTouchTextEria\nwait 2\ntap StoryScenario.OnTouchTextEria\nwait 2\ntap StoryScenario.OnTouchTextEria\nwait 8\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("StoryScene/m_Scenario/m_ComText/m_Label: A knock at the door of the command tent.", screens[0]);
				Assert.Contains("menu: MainMenu", screens[1]);
				JsonObject player = PlayerState.Read(game);
				Assert.Equal("", player["biteMarkScript"].GetValue<string>());
				Assert.Equal("bitemark_0001", player["readBiteMarks"].AsArray().Single().GetValue<string>());
			}
		}

		[Fact]
		public void NewsOpenAtTheMainMenuAndAnOpenedItemIsRead()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The list is newest first; the third item is the oldest, the first news.
				string output = game.Run(Login + "screen\ntap m_NewsItem(Clone)[2]/m_ButtonContent\nwait 1\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("popups: PopupNews", screens[0]);
				Assert.Contains("m_NewsItem(Clone)/m_TitleTxt: Welcome to the campaign", screens[0]);
				Assert.Contains("m_NewsItem(Clone)/m_StartTimeTxt: 2020/01/01 (Wed)", screens[0]);
				Assert.Contains("webview: /webview/info/1", screens[1]);
				Assert.Equal(1, PlayerState.Read(game)["readInfos"].AsArray().Single().GetValue<int>());
			}
		}

		[Fact]
		public void SerialButtonOpensTheSerialCodePageOfThePlayer()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string output = game.Run(Login + "tap PopupNews.OnClose\nwait 1\ntap m_InfoButtonGroup6\nwait 1\nscreen\nquit\n");
				string screen = PlayerState.Screens(output)[0];

				Assert.Contains("popups: FTWebview", screen);
				Assert.Contains("FTWebview(Clone)/m_Title: 序號系統", screen);
				Assert.Contains("webview: https://api.game-server.example:5004/app/serial_code.php?account_id=" + PlayerState.Read(game)["userId"], screen);
			}
		}

		// ---- rules ----

		[Fact]
		public void LoginBonusCountsOneDayALoginDayAndTheNormalOneFollowsTheRookieOne()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The rookie bonus and the event's are done; the last count was on another day.
				PlayerState.Edit(game, u =>
				{
					u["loginBonusDay"] = "2000-01-01";
					u["loginBonuses"] = JsonNode.Parse("[{\"id\": 1, \"count\": 7}, {\"id\": 3, \"count\": 5}]");
				});
				string first = game.Run(Login + "screen\nback\nwait 2\ntap LoginBonus(Clone)\nwait 8\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(first);
				Assert.Contains("PopupRewardItem(Clone)/m_Title: Daily Login Bonus", screens[0]);
				Assert.Contains("m_NormalGroupPrefab(Clone)/m_LastItem/m_IDText: 10", screens[0]);
				Assert.Contains("menu: MainMenu", screens[1]);

				// A second login the same day counts nothing more.
				string second = game.Run(Login + "screen\nquit\n");
				Assert.Contains("menu: MainMenu", PlayerState.Screens(second)[0]);
				Assert.Equal(new[] { "1:7", "3:5", "2:1" },
					PlayerState.Read(game)["loginBonuses"].AsArray().Select(b => b["id"] + ":" + b["count"]).ToArray());
			}
		}
	}
}
