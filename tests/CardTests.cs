// Card list, leave, album registration, card detail, deck edit: one test a job through the start, then
// the rules they rest on: the list's sort and filter, a deck saved with an empty slot and a locked member left in it.
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	// A finished player with six members (the union 1 starters and one of three other unions) and the later hint
	// dialogs seen (one left unseen: a player with all of them seen is taken for one in the first tutorial).
	internal static class CardPlayer
	{
		// The skinship button of the main menu opens the card list in skinship mode.
		public const string OpenSkinshipList = "tap m_MainMenuGroup2\nwait 3\n";

		public static GameProcess Start()
		{
			GameProcess game = GameProcess.WithFinishedPlayer();
			PlayerState.Edit(game, u =>
			{
				foreach (int id in new[] { 201001, 301001, 401002 })
				{
					u["cards"].AsArray().Add(new JsonObject { ["mstCardId"] = id });
				}
				var seen = new JsonArray();
				for (int i = 0; i < 12; i++)
				{
					// Index 2 is the battle-loss hint, which none of these jobs shows.
					seen.Add(i != 2);
				}
				u["dialogProgress"] = seen;
			});
			return game;
		}

		public static JsonObject Card(JsonObject player, int mstCardId) =>
			player["cards"].AsArray().Select(c => c.AsObject()).First(c => c["mstCardId"].GetValue<int>() == mstCardId);

		public static int Item(JsonObject player, int mstItemId) =>
			player["items"].AsArray().Where(i => i["mstItemId"].GetValue<int>() == mstItemId).Select(i => i["count"].GetValue<int>()).FirstOrDefault();

		// The members a card list screen shows, in order, as "[nickname]name".
		public static string[] Members(string screen) =>
			Regex.Matches(screen, @"m_CardGridItemRect\(Clone\)/m_ShortTypeSubCardNameLbl: (.*)\n.*m_CardGridItemRect\(Clone\)/m_LongTypeCardNameLbl: (.*)\n")
				.Select(m => m.Groups[1].Value + m.Groups[2].Value).ToArray();
	}

	public class CardTests
	{
		// A tap on the card list's button n, numbered as CardSelectBase.eButton: sort, order, filter, display, run, leave, album.
		private static string ListButton(int n) => "tap CardSelectBase(Clone)/m_ButtonGroup/m_ButtonGroup" + n + "\n";
		private const int Leave = 5, Album = 6;
		// The sort popup's tabs, numbered as its sorts (rarity 0, level 1, bond 2, HP 3...); a tab's look shown is its m_Button.
		private const string SortTab = "PopupCardSort(Clone)/m_ButtonGroup/m_ButtonGroup";

		// The card list's mode button (leave or album), the member at that place picked, run (a screen), then the confirm
		// popup's OK (a screen).
		private static string PickAndRun(int mode, int place) =>
			GameProcess.Home + CardPlayer.OpenSkinshipList +
			ListButton(mode) + "tap m_CardGridItemRect(Clone)[" + place + "]/CardGridItem.OnItemTap\ntap m_RunButton\nwait 1\nscreen\n" +
			GameProcess.PopupButton("PopupNameList", 1) + "wait 2\nscreen\nquit\n";

		// ---- jobs ----

		[Fact]
		public void CardListShowsTheMembersByRarityWithTheirCount()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				string screen = PlayerState.Screens(game.Run(GameProcess.Home + CardPlayer.OpenSkinshipList + "screen\nquit\n"))[0];

				Assert.Contains("menu: CardSelectBase", screen);
				Assert.Contains("CommonUI/m_MenuTitle: Interview", screen);
				Assert.Contains("CardSelectBase(Clone)/m_NowCardNum: 6/200", screen);
				// Rarity 3 first, then rarity 2; the lower card id first within a rarity.
				Assert.Equal(new[] { "[Captain]Aria", "[Captain]Greta", "[Recruit]Aria", "[Recruit]Bram", "[Recruit]Celia", "[Recruit]Elin" },
					CardPlayer.Members(screen));
			}
		}

		[Fact]
		public void LeavingMembersGoAndTheirCrystalsAreAdded()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				// Leave mode, pick Celia (fifth), run, confirm.
				string output = game.Run(PickAndRun(Leave, 4));
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupNameList(Clone)/m_CharasText: [Recruit]Celia", screens[0]);
				Assert.Contains("PopupNameList(Clone)/m_Description: These members will leave the army.\\nValue: 200", screens[0]);
				Assert.Contains("m_NowCardNum: 5/200", screens[1]);
				Assert.DoesNotContain("[Recruit]Celia", CardPlayer.Members(screens[1]));

				// Gone from the server too, with the crystals of her sale_item_count "2,1,1,1".
				JsonObject player = PlayerState.Read(game);
				Assert.DoesNotContain(player["cards"].AsArray(), c => c["mstCardId"].GetValue<int>() == 201001);
				Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { 10, 11, 12, 13 }.Select(id => CardPlayer.Item(player, id)).ToArray());
			}
		}

		[Fact]
		public void AlbumRegistrationTakesTheMemberOutOfTheList()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				string output = game.Run(PickAndRun(Album, 5));
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupNameList(Clone)/m_CharasText: [Recruit]Elin", screens[0]);
				Assert.DoesNotContain("[Recruit]Elin", CardPlayer.Members(screens[1]));
				JsonObject player = PlayerState.Read(game);
				Assert.DoesNotContain(player["cards"].AsArray(), c => c["mstCardId"].GetValue<int>() == 301001);
				Assert.Equal(301001, player["albumCards"].AsArray().Single()["mstCardId"].GetValue<int>());
			}
		}

		[Fact]
		public void CardDetailShowsTheMemberAndItsLockKeepsItFromLeaving()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				// A long tap on the first member opens its detail; the lock button locks it; back to the list, where
				// leave mode will not take it.
				string output = game.Run(GameProcess.Home + CardPlayer.OpenSkinshipList +
					"tap m_CardGridItemRect(Clone)[0]/CardGridItem.OnItemLongTap\nwait 3\nscreen\ntap CardStatus.OnCardLock\nwait 1\nback\nwait 3\n" +
					ListButton(Leave) + "tap m_CardGridItemRect(Clone)[0]/CardGridItem.OnItemTap\ntap m_RunButton\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: CardStatus", screens[0]);
				Assert.Contains("CardStatus(Clone)/m_LevelLbl: 1/<size=24>40</size>", screens[0]);
				Assert.Contains("CardStatus(Clone)/m_HpLbl: 430", screens[0]);
				Assert.Contains("CardStatus(Clone)/m_SkillNameLbl: Lance Charge", screens[0]);
				Assert.Contains("CardStatus(Clone)/m_PersonalmapNameLbls4: Trust", screens[0]);
				Assert.Contains("! m_RunButton is not interactable", output);
				Assert.Contains("menu: CardSelectBase", screens[1]);
				Assert.True(CardPlayer.Card(PlayerState.Read(game), 101002)["lockFlg"].GetValue<bool>());
			}
		}

		[Fact]
		public void DeckEditPutsAMemberIntoUnit2AndSavesIt()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				// Unit edit, next page (unit 2), its first slot, pick Greta (second in the list), save.
				string output = game.Run(GameProcess.Home + "tap m_InfoButtonGroup0\nwait 3\ntap UnitEdit.ShiftPage 1\nwait 2\n" +
					"tap m_CardGridItemRect(Clone)[0]/CardGridItem.OnItemTap\nwait 3\nscreen\ntap m_CardGridItemRect(Clone)[1]/CardGridItem.OnItemTap\nwait 3\n" +
					"tap UnitEditGroup.OnClickSave\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: CardSelectBase", screens[0]);
				Assert.Contains("CommonUI/m_MenuTitle: Edit Unit", screens[0]);
				Assert.Contains("menu: UnitEdit", screens[1]);
				Assert.Contains("m_UnitGroup/m_UnitNum: Unit 2", screens[1]);
				Assert.Contains("m_UnitGroup/m_TotalPower: 736", screens[1]);
				Assert.Equal(new[] { 401002, 0, 0, 0, 0 },
					PlayerState.Read(game)["decks"][1]["mstCardIds"].AsArray().Select(n => n.GetValue<int>()).ToArray());
			}
		}

		// ---- rules ----

		[Fact]
		public void SortByHpTurnsOverAndTheUnionFilterKeepsOneUnion()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				string output = game.Run(GameProcess.Home + CardPlayer.OpenSkinshipList +
					ListButton(0) + "wait 1\ntap " + SortTab + "0/m_Button\ntap " + SortTab + "3/m_Button\nwait 2\nscreen\n" +
					ListButton(1) + "wait 2\nscreen\n" + ListButton(2) +
					"wait 1\ntap m_UnionButton/m_Button0\ntap m_UnionButton(Clone)[0]/m_Button0\n" + GameProcess.PopupButton("PopupCardFilter", 1) + "wait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The sort picked (rarity) takes no tap; HP from high to low (430, 430, 400, 390...), equal HP by card id.
				Assert.Contains("! " + SortTab + "0/m_Button is not interactable", output);
				Assert.Equal(new[] { "[Captain]Aria", "[Captain]Greta", "[Recruit]Bram", "[Recruit]Aria", "[Recruit]Celia", "[Recruit]Elin" },
					CardPlayer.Members(screens[0]));
				// The order button turns the list over.
				Assert.Equal(new[] { "[Recruit]Elin", "[Recruit]Celia", "[Recruit]Aria", "[Recruit]Bram", "[Captain]Greta", "[Captain]Aria" },
					CardPlayer.Members(screens[1]));
				// Only the first union (the Crimson Lancers) left, still by HP and turned over.
				Assert.Equal(new[] { "[Recruit]Aria", "[Recruit]Bram", "[Captain]Aria" }, CardPlayer.Members(screens[2]));
				Assert.Contains("m_NowCardNum: 6/200", screens[2]);
			}
		}

		[Fact]
		public void DeckSaveMovesAnEmptiedSlotLastAndKeepsTheLockedMember()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				// Unit 1 is Aria (captain, locked), Aria (recruit), Bram. Its second slot is tapped and the same member
				// picked again, which empties the slot; the save sends the members first.
				PlayerState.Edit(game, u => CardPlayer.Card(u, 101002)["lockFlg"] = true);
				string output = game.Run(GameProcess.Home + "tap m_InfoButtonGroup0\nwait 3\n" +
					"tap m_CardGridItemRect(Clone)[1]/CardGridItem.OnItemTap\nwait 3\nscreen\ntap m_CardGridItemRect(Clone)[0]/CardGridItem.OnItemTap\nwait 3\n" +
					"tap UnitEditGroup.OnClickSave\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The member being replaced comes first in the list.
				Assert.Equal("[Recruit]Aria", CardPlayer.Members(screens[0])[0]);
				Assert.Contains("m_UnitGroup/m_TotalPower: 1,370", screens[1]);
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(new[] { 101002, 102001, 0, 0, 0 }, player["decks"][0]["mstCardIds"].AsArray().Select(n => n.GetValue<int>()).ToArray());
				Assert.True(CardPlayer.Card(player, 101002)["lockFlg"].GetValue<bool>());
			}
		}
	}
}
