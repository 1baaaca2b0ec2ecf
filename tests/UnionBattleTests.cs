// The union battle event: one test of the job through the start, then the rule of the enemy union's attack
// that a win starts and that stones extend.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class UnionBattleTests
	{
		// The battle select's event quests: a player who has opened the union battle's page before is sent to it.
		private const string EventQuests = "tap m_MainMenuGroup3\nwait 3\ntap MenuBattleSelect.OnTouchMainBattle 3\nwait 6\n";

		// The page's event battle: the last quest of the list (after the festival: the union's quest, then the enemy union's
		// attack while it runs), open at first; the first helper and unit, auto-play, and the result's pages tapped through.
		private static readonly string EventBattle =
			"tap UnionBattleMainMenu.OnEventBattle\nwait 5\n" + BattleTests.StartArea(0) + "wait 8\ntap BattleManager.Skip\nwait 12\n" +
			"tap BattleResultManager.OnTap\nwait 1\ntap BattleResultManager.OnTap\nwait 1\nscreen\n" +
			string.Concat(Enumerable.Repeat("tap BattleResultManager.OnTap\nwait 1\n", 6)) + "wait 1\nscreen\n";

		// A finished player who has seen the hint dialogs.
		private static GameProcess UnionPlayer(Action<JsonObject> edit = null)
		{
			GameProcess game = GameProcess.WithFinishedPlayer();
			PlayerState.Edit(game, u =>
			{
				PlayerState.SeeAllHints(u);
				edit?.Invoke(u);
			});
			return game;
		}

		// ---- job ----

		[Fact]
		public void UnionIsChosenAnEventBattleRaisesItsPointsAndTheRewardAndRankingFollow()
		{
			using (GameProcess game = UnionPlayer())
			{
				// The home screen's fifth banner links to the union battle (event 4).
				string output = game.Run(GameProcess.Home + "tap Banner_4\nwait 6\ntap PopupEventRule.Close\nwait 1\nscreen\n" +
					"tap UnionBattleMainMenu.OnUnionSelect\nwait 5\ntap m_SelectItem(Clone)[0]/MenuUnionSelectItem.OnClickButton\nwait 1\nscreen\n" +
					GameProcess.PopupButton("PopupUnionBattleUnionSelect", 1) + "wait 5\nscreen\n" + EventBattle +
					"tap m_BaseButtonContent\nwait 6\nscreen\n" +
					GameProcess.BackButton + "wait 3\ntap MenuBattleSelect.OnTouchMainBattle 3\nwait 6\nscreen\n" +
					"tap UnionBattleMainMenu.OnRewardList\nwait 4\ntap MenuUnionBattleRewardList.OnFormerAllReceiveButtonClicked\nwait 2\nscreen\n" +
					"tap m_BaseButtonContent\nwait 1\n" + GameProcess.BackButton + "wait 5\n" +
					"tap UnionBattleMainMenu.OnUserRanking\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The banner led to the page: no union chosen yet.
				Assert.Contains("menu: UnionBattleMainMenu", screens[0]);
				Assert.DoesNotContain("m_UserUnionNameLbl", screens[0]);
				// The union choice: the first union, confirmed.
				Assert.Contains("PopupUnionBattleUnionSelect(Clone)/m_UnionText: Crimson Lancers", screens[1]);
				Assert.Contains("UnionBattleMainMenu(Clone)/m_UserUnionNameLbl: Your points for Crimson Lancers: ", screens[2]);
				Assert.Contains("UnionBattleMainMenu(Clone)/m_UserRaningGetPointLbl: 0 pt", screens[2]);
				// A union quest won: its points, and an enemy union's attack, whose quest the list shows with its time.
				Assert.Contains("m_EventPref(Clone)/m_PointText: Event points +100", screens[3]);
				Assert.Contains("PopupMultiSelect(Clone)/m_Title: Enemy attack", screens[4]);
				Assert.Contains("m_StageSelectPref(Clone)/m_TitleNum: Enemy Union Attack", screens[5]);
				Assert.Contains("m_StageSelectPref(Clone)/m_LastTimeText: <size=28>30</size> min left", screens[5]);
				// Back from the list, the battle select's event quests lead to the page again: the player's points, and the
				// union's (5,200 before) with them.
				Assert.Contains("UnionBattleMainMenu(Clone)/m_UserRaningGetPointLbl: 100 pt", screens[6]);
				Assert.Contains("m_UnionRankingItemPrefab(Clone)/m_UnionNameLbl: Crimson Lancers\n" +
					"UnitySceneManager/m_Root/UnionBattleMainMenu(Clone)/m_UnionRankingItemRootTra/m_UnionRankingItemPrefab(Clone)/m_TotalPointLbl: 5300 pt", screens[6]);
				// The point reward reached (100 pt) is received.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: BP Potion ×1 received.", screens[7]);
				// The ranking of the union's players.
				Assert.Contains("menu: MenuRanking", screens[8]);
				Assert.Contains("MenuRanking(Clone)/m_List/m_ContentRect/0/m_NameText: Ser Aldric", screens[8]);
				Assert.Contains("MenuRanking(Clone)/m_List/m_ContentRect/1/m_NameText: Ann", screens[8]);
				Assert.Contains("MenuRanking(Clone)/m_List/m_ContentRect/1/m_PointText: 100 pt", screens[8]);

				JsonObject union = PlayerState.Read(game)["events"]["union"].AsObject();
				Assert.Equal(1, union["unionId"].GetValue<int>());
				Assert.Equal(100, union["point"].GetValue<int>());
				Assert.Equal(new[] { 1 }, union["received"].AsArray().Select(r => r.GetValue<int>()).ToArray());
			}
		}

		// ---- rules ----

		[Fact]
		public void WinInTheEnemyAttackDoublesThePointsAndStonesExtendTheAttack()
		{
			// The enemy union's attack has 20 minutes left and can be extended three times.
			DateTime until = DateTime.Now.AddMinutes(20);
			using (GameProcess game = UnionPlayer(u => u["events"] = new JsonObject
			{
				["pageKind"] = "union", ["pageId"] = 4, ["union"] = new JsonObject
				{
					["eventId"] = 4, ["unionId"] = 1, ["attackUntil"] = until.ToString("yyyy-MM-dd HH:mm:ss"), ["extensionsLeft"] = 3,
				},
			}))
			{
				string output = game.Run(GameProcess.Home + EventQuests + EventBattle +
					"tap PopupUnionBattleTimeExtension.OnClickYesButton\nwait 1\ntap m_YesButton\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// Twice the points of a union quest.
				Assert.Contains("m_EventPref(Clone)/m_PointText: Event points +200\\n(100 × 2)", screens[0]);
				// The extension offer: the extensions left and the stones it costs; after it, the time left.
				Assert.Contains("m_MessageText: The enemy union's attack ends soon.\\nExtend it by <color=red>10 minutes</color>?\\n" +
					"Extensions left: 3\\nStones used: 5", screens[1]);
				Assert.Contains("PopupMultiSelect(Clone)/m_Title: Attack extended", screens[2]);
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: The enemy union's attack now lasts <color=red>30 minutes</color>.", screens[2]);

				JsonObject player = PlayerState.Read(game);
				JsonObject union = player["events"]["union"].AsObject();
				Assert.Equal(200, union["point"].GetValue<int>());
				Assert.Equal(2, union["extensionsLeft"].GetValue<int>());
				Assert.Equal(until.AddMinutes(10).ToString("yyyy-MM-dd HH:mm:ss"), union["attackUntil"].GetValue<string>());
			}
		}
	}
}
