// Present box and missions: one test a job through the start, then the rules they rest on: the present
// list's sort and filter, receiving all with an item at its limit, and mission progress counted from what the player
// did.
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class PresentMissionTests
	{
		private const string OpenPresentBox = "tap m_InfoButtonGroup2\nwait 5\n";
		private const string OpenMissions = "tap m_InfoButtonGroup3\nwait 5\n";

		// ---- jobs ----

		[Fact]
		public void PresentBoxReceivesOneThenAllAndKeepsTheHistory()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The starter presents: 30 stones and 2 BP potions. The last row is the stones; the back key closes the
				// receive popup; the history tab shows what was received.
				string output = game.Run(GameProcess.Home + OpenPresentBox + "screen\ntap m_ButtonRecieve\nwait 3\nscreen\nback\nwait 2\n" +
					"tap m_BtnAllRecieve\nwait 3\nscreen\nback\nwait 2\ntap m_TgglHistoryReceive\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: PresentBoxMenu", screens[0]);
				Assert.Contains("m_TxtName: Stones ×30", screens[0]);
				Assert.Contains("m_TxtName: BP Potion ×2", screens[0]);
				Assert.Contains("CommonUI/m_StoneNumText: 50", screens[0]);

				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Received:\\nStone ×30", screens[1]);
				Assert.Contains("CommonUI/m_StoneNumText: 80", screens[1]);
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Received:\\nBP Potion ×2", screens[2]);

				Assert.Contains("m_TxtTitle: History", screens[3]);
				Assert.Equal(2, screens[3].Split('\n').Count(l => l.Contains("m_TxtDate: <color=#AA630A>Received ")));

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(80, player["freeStone"].GetValue<int>());
				Assert.Equal(3, player["items"].AsArray().Single(i => i["mstItemId"].GetValue<int>() == 5)["count"].GetValue<int>());
			}
		}

		[Fact]
		public void BeginnerMissionsOpenAfterLoginUntilExplainedAndTheirRewardGoesToThePresentBox()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Not yet explained; a battle won before.
				PlayerState.Edit(game, u =>
				{
					u["beginnerMissionExplained"] = false;
					u["counters"] = JsonNode.Parse("{\"battleWin\": 1}");
				});
				string output = game.Run("wait 5\ntap TitleMenu.OnClickGameStart\nwait 8\nscreen\ntap m_OKButton\nwait 2\n" +
					"tap m_GetButton\nwait 2\nscreen\nback\nwait 2\nback\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The beginner missions with the explanation over them.
				Assert.Contains("menu: MissionMenuBeginner", screens[0]);
				Assert.Contains("popups: PopupDescription", screens[0]);
				Assert.Contains("m_ItemRoot0/m_MissionDescription: Win a battle", screens[0]);
				Assert.Contains("m_ItemRoot4/m_MissionDescription: Reach player level 3", screens[0]);
				// The cleared one claimed.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Sent to your present box:\\nStone ×10", screens[1]);
				// Leaving the missions the first time starts the short download of that step.
				Assert.Contains("DownloadScene/", screens[2]);

				JsonObject player = PlayerState.Read(game);
				Assert.True(player["beginnerMissionExplained"].GetValue<bool>());
				Assert.Equal(3, player["missions"].AsArray().Single(m => m["id"].GetValue<int>() == 1)["state"].GetValue<int>());
				Assert.Contains(player["presents"].AsArray(), p => p["message"].GetValue<string>() == "Mission reward: Win a battle");
			}
		}

		[Fact]
		public void DailyMissionsFollowTheBeginnerOnesAndTheLoginClearsOne()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Every beginner mission and the set's reward received: the Mission button opens the daily missions.
				PlayerState.Edit(game, u =>
				{
					foreach (JsonNode mission in u["missions"].AsArray().Where(m => m["type"].GetValue<int>() == 1))
					{
						mission["state"] = 3;
					}
				});
				// The claim buttons of the first row (not cleared) and of the last (the login).
				string output = game.Run(GameProcess.Home + "screen\n" + OpenMissions + "screen\ntap m_ItemPrefab(Clone)[0]/m_GetButtonSwitch/m_GetButton\n" +
					"tap m_ItemPrefab(Clone)[3]/m_GetButtonSwitch/m_GetButton\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The login of today is the one mission cleared; only its row shows a claim button.
				Assert.Contains("MainMenu(Clone)/m_MissionBadgeNum: 1", screens[0]);
				Assert.Contains("menu: MissionMenuDaily", screens[1]);
				Assert.Contains("m_ProgressNum: Progress:0/1", screens[1]);
				Assert.Contains("m_ProgressNum: Progress:1/1", screens[1]);
				Assert.Contains("! no active object m_ItemPrefab(Clone)[0]/m_GetButtonSwitch/m_GetButton", output);
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Sent to your present box:\\nGacha Point ×20", screens[2]);
				Assert.Contains(PlayerState.Read(game)["presents"].AsArray(), p => p["message"].GetValue<string>() == "Mission reward: Log in today");
			}
		}

		// ---- rules ----

		[Fact]
		public void PresentListSortsByDateAndFiltersByKindAndReceiveAllTakesOnlyTheFilteredOnes()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u =>
				{
					string today = System.DateTime.Now.ToString("yyyy-MM-dd");
					u["presents"] = JsonNode.Parse("[" +
						"{\"id\": 101, \"rewardType\": 2, \"rewardTypeValue\": 5, \"rewardCount\": 1, \"message\": \"potion\", \"date\": \"" + today + " 01:00:00\"}," +
						"{\"id\": 102, \"rewardType\": 1, \"rewardTypeValue\": 0, \"rewardCount\": 5, \"message\": \"stones\", \"date\": \"" + today + " 02:00:00\"}," +
						"{\"id\": 103, \"rewardType\": 2, \"rewardTypeValue\": 10, \"rewardCount\": 2, \"message\": \"crystals\", \"date\": \"" + today + " 03:00:00\"}," +
						"{\"id\": 104, \"rewardType\": 2, \"rewardTypeValue\": 5, \"rewardCount\": 1, \"message\": \"too old\", \"date\": \"2000-01-01 00:00:00\"}]");
				});
				// New first, then old first; then only stones (All off, Stones on) and receive all.
				string output = game.Run(GameProcess.Home + OpenPresentBox + "screen\ntap m_BtnSort\nwait 2\nscreen\n" +
					"tap m_BtnFilter\nwait 2\ntap m_TypeButton/m_Button0\ntap m_TypeButton(Clone)[2]/m_Button0\n" +
					GameProcess.PopupButton("PopupPresentFilter", 1) + "wait 3\nscreen\ntap m_BtnAllRecieve\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				string Messages(string screen) => string.Join(",", screen.Split('\n').Where(l => l.Contains("m_TxtMessage: ")).Select(l => l.Substring(l.IndexOf(": ") + 2).Trim()));
				// Past its time limit a present is gone.
				Assert.Equal("crystals,stones,potion", Messages(screens[0]));
				Assert.Equal("potion,stones,crystals", Messages(screens[1]));
				Assert.Equal("stones", Messages(screens[2]));
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Received:\\nStone ×5", screens[3]);

				JsonArray presents = PlayerState.Read(game)["presents"].AsArray();
				Assert.Equal(new[] { 102 }, presents.Where(p => p["received"].GetValue<bool>()).Select(p => p["id"].GetValue<int>()).ToArray());
			}
		}

		[Fact]
		public void ReceiveAllLeavesAPresentWhoseItemIsAtItsLimit()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// BP potions at their master limit (9999).
				PlayerState.Edit(game, u => u["items"].AsArray().Single(i => i["mstItemId"].GetValue<int>() == 5)["count"] = 9999);
				string output = game.Run(GameProcess.Home + OpenPresentBox + "tap m_BtnAllRecieve\nwait 3\nscreen\nback\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Received:\\nStone ×30\\n\\nLeft in the box (item limit reached):\\nBP Potion ×2", screens[0]);
				// The potions stay in the list.
				Assert.Contains("m_TxtName: BP Potion ×2", screens[1]);
				Assert.DoesNotContain("m_TxtName: Stones ×30", screens[1]);
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(80, player["freeStone"].GetValue<int>());
				Assert.Equal(9999, player["items"].AsArray().Single(i => i["mstItemId"].GetValue<int>() == 5)["count"].GetValue<int>());
			}
		}
	}
}
