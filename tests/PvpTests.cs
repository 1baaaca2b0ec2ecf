// PvP battle: the job through the start: the opponents, one picked, the confirm, the battle to its result,
// back to the opponents.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class PvpTests
	{
		[Fact]
		public void OpponentIsFoughtToTheResultAndMarkedWonInTheList()
		{
			using (GameProcess game = GameProcess.WithFinishedPlayer())
			{
				// The player's members at level 10 (their exp with it), the later hint dialogs seen.
				PlayerState.Edit(game, player =>
				{
					PlayerState.SeeAllHints(player);
					foreach (JsonNode card in player["cards"].AsArray())
					{
						card["level"] = 10;
						card["exp"] = 900;
					}
				});

				// Lena (the fourth opponent's row), the confirm's fight button; in the battle the menu has no retreat button;
				// auto-play to the result.
				string output = game.Run(GameProcess.Home + "tap m_MainMenuGroup3\nwait 3\n" +
					"tap MenuBattleSelect.OnTouchMainBattle 2\nwait 5\nscreen\ntap m_EnemyItem(Clone)[3]\nwait 5\nscreen\n" +
					"tap m_MenuButtonGroup0\nwait 10\ntap BattleMenu.OnMenu\nwait 1\ntap m_RetireButtonObj\ntap PopupBattleMenu.OnScreen\nwait 1\n" +
					"tap BattleManager.Skip\nwait 10\nscreen\ntap BattleResultManager.OnTap\nwait 1\ntap BattleResultManager.OnTap\nwait 1\n" +
					"tap BattleResultManager.OnTap\nwait 1\ntap BattleResultManager.OnTap\nwait 5\nscreen\ntap m_EnemyItem(Clone)[3]\nquit\n");
				string[] screens = output.Split("> done").Where(s => s.Contains("menu: ")).ToArray();

				Assert.Contains("menu: MenuPvPBattleSelect", screens[0]);
				Assert.Contains("m_EnemyItem(Clone)/m_TxtUserName: Lena", screens[0]);
				Assert.Contains("menu: MenuPvPBattleConfirm", screens[1]);
				Assert.Contains("! no active object m_RetireButtonObj", output);
				// The opponent's name over the battle, the result's experience.
				Assert.Contains("m_BattleUIMgr/m_EnemyInfoText: Lena", screens[2]);
				Assert.Contains("m_RewardPref(Clone)/m_GetExpText: +20", screens[2]);
				// Back to the opponents, all four listed again; Lena's row, fought, takes no tap.
				Assert.Contains("menu: MenuPvPBattleSelect", screens[3]);
				Assert.Equal(4, screens[3].Split('\n').Count(l => l.Contains("m_EnemyItem(Clone)/m_TxtUserName: ")));
				Assert.Contains("! m_EnemyItem(Clone)[3] is not interactable", output);

				string path = Path.Combine(game.PersistentDir, "server_state.json");
				JsonObject after = PlayerState.Read(game);
				uint lena = JsonNode.Parse(File.ReadAllText(path))["users"].AsArray().First(u => u["userName"].GetValue<string>() == "Lena")["userId"].GetValue<uint>();
				Assert.Equal(new[] { lena }, after["pvp"]["won"].AsArray().Select(id => id.GetValue<uint>()).ToArray());
				Assert.Null(after["battle"]);
				Assert.Equal(20, after["exp"].GetValue<int>());
			}
		}

		[Fact]
		public void UnitShownIsKeptWhenTheOpponentIsPickedAgainAfterGoingBack()
		{
			using (GameProcess game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, player =>
				{
					PlayerState.SeeAllHints(player);
					player["decks"][1]["mstCardIds"] = new JsonArray(102001, 0, 0, 0, 0);
				});

				// Unit 2 shown, Lena picked; back from the confirm, Lena picked again and fought.
				string output = game.Run(GameProcess.Home + "tap m_MainMenuGroup3\nwait 3\ntap MenuBattleSelect.OnTouchMainBattle 2\nwait 5\n" +
					"tap m_UserDeck/BattleDeck.ShiftPage 1\ntap m_EnemyItem(Clone)[3]\nwait 5\n" + GameProcess.BackButton +
					"wait 5\ntap m_EnemyItem(Clone)[3]\nwait 5\nscreen\ntap m_MenuButtonGroup0\nwait 10\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// Unit 2's total power (655), not Unit 1's (2,013).
				Assert.Contains("menu: MenuPvPBattleConfirm", screens[0]);
				Assert.Contains("m_ConfirmInfoWindow/m_TextTotalPowerPoint: 655", screens[0]);
				Assert.DoesNotContain("m_ConfirmInfoWindow/m_TextTotalPowerPoint: 2,013", screens[0]);
				Assert.Equal(2, PlayerState.Read(game)["battle"]["deckId"].GetValue<int>());
			}
		}
	}
}
