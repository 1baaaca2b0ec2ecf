// Gacha: the job through the start — a draw of one and of ten with free stones, their results and the card
// list, and a draw with too few stones — then the rules it rests on: the price check by price type, the draw limits, and what a drawn
// card becomes in the result list.
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class GachaTests
	{
		// The gacha menu from the main menu's second button.
		private const string OpenGacha = GameProcess.Home +
			"tap m_MainMenuGroup1\nwait 5\n";

		// A draw button of a page (pages in the order of the list: 0 normal, 1 point, 2 union, 3 event, 4 paid only,
		// 5 scout).
		private static string Draw(int page, string button) =>
			"tap m_GachaPageItem(Clone)[" + page + "]/" + button + "/GachaBtnItem.OnGachaClick\nwait 2\n";

		// The price popup's yes; the bonus popup (Gacha Points) when the draw gives one; the result animation loads the
		// drawn cards' art.
		private const string Confirm = "tap PopupGachaConsumeConfirm.OnClickYes\nwait 3\n";
		private const string CloseBonus = "tap PopupADVReward.OnEnter\nwait 8\n";

		// ---- job ----

		[Fact]
		public void DrawsOnceAndTenTimesWithFreeStonesThenTooFewStonesOpenTheShop()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u => u["freeStone"] = 55);
				// One draw (its animation tapped through: the first tap starts it, the next ends it), ten more from the
				// result's "again" (each card's animation tapped through: the ten-draw's transition state comes from the
				// animator's transitions), back
				// to the gacha menu, one more draw and its shortage popup's yes, then home and the card list.
				string tapThrough = string.Concat(Enumerable.Repeat("tap GachaResultAnimation.OnAnimationSkip\nwait 1\n", 12));
				string output = game.Run(OpenGacha + Draw(0, "m_SingleGachaBtnItem") + "screen\n" + Confirm + CloseBonus +
					"tap GachaResultAnimation.OnAnimationSkip\nwait 1\ntap GachaResultAnimation.OnAnimationSkip\nwait 4\nscreen\n" +
					"tap GachaResult.OnAgainMultiGachaClick\nwait 2\nscreen\n" + Confirm + CloseBonus + tapThrough + "wait 3\nscreen\n" +
					"tap GachaResult.OnGachaTop\nwait 5\n" + Draw(0, "m_SingleGachaBtnItem") + "screen\n" + Confirm + "wait 2\nscreen\n" +
					"tap PopupShopAgeCheck.ClosePopup\nwait 1\ntap GachaMenu.OnHome\nwait 5\ntap m_MainMenuGroup2\nwait 5\nscreen\nquit\n", 240);
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: GachaMenu", screens[0]);
				Assert.Contains("PopupGachaConsumeConfirm(Clone)/m_ContentLbl: Use 5 Stones for Recruit (1 member(s))?", screens[0]);
				Assert.Contains("PopupGachaConsumeConfirm(Clone)/m_HaveItemValueLbl: 55", screens[0]);

				// The single result: the card's status.
				Assert.Contains("menu: GachaResult", screens[1]);
				string drawn = screens[1].Split('\n').Single(l => l.Contains("GachaResult(Clone)/m_GachaResultStatus/m_CardNameLbl: "));
				string[] nameParts = drawn.Substring(drawn.IndexOf(": ") + 2).Split(']');
				Assert.Contains("PopupGachaConsumeConfirm(Clone)/m_ContentLbl: Use 50 Stones for Recruit (10 member(s))?", screens[2]);

				// The ten-draw result: a list of ten cards.
				Assert.Contains("menu: GachaResult", screens[3]);
				Assert.Equal(10, screens[3].Split('\n').Count(l => l.Contains("m_CardGridItemRect(Clone)/m_LevelLbl: ")));

				// No stones left: the shortage popup, whose yes opens the stone shop (its age check first).
				Assert.Contains("PopupGachaConsumeConfirm(Clone)/m_ContentLbl: Not enough Stones.\\nGo to the shop?", screens[4]);
				Assert.Contains("m_BillingNotEnoughCountLbl: 5 pcs short", screens[4]);
				Assert.Contains("popups: PopupShopAgeCheck", screens[5]);

				// The card list (the main menu's third button) holds the card of the first draw.
				Assert.Contains("menu: CardSelectBase", screens[6]);
				Assert.Contains("m_CardGridItemRect(Clone)/m_ShortTypeCardNameLbl: " + nameParts[1] + "\n", screens[6]);
				Assert.Contains("m_CardGridItemRect(Clone)/m_ShortTypeSubCardNameLbl: " + nameParts[0] + "]\n", screens[6]);

				// The server took the stones, gave 11 cards (a card held already raises its limit break) and the bonus
				// points, and counted the draws.
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(0, player["freeStone"].GetValue<int>());
				JsonArray cards = player["cards"].AsArray();
				Assert.True(3 + 11 == cards.Sum(c => 1 + c["limitBreakNum"].GetValue<int>()) || cards.Any(c => c["limitBreakNum"].GetValue<int>() == 4));
				Assert.Equal(100 + 10 + 100, player["items"].AsArray().Single(i => i["mstItemId"].GetValue<int>() == 4)["count"].GetValue<int>());
				Assert.Equal(new[] { "101:1", "102:1" }, player["gachaDraws"].AsArray().Select(g => g["mstGachaId"] + ":" + g["total"]).ToArray());
			}
		}

		// ---- rules ----

		[Fact]
		public void ThePriceIsCheckedByItsPriceType()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// 100 free stones, no paid ones, 100 Gacha Points.
				PlayerState.Edit(game, u => { u["freeStone"] = 100; u["payStone"] = 0; });
				string output = game.Run(OpenGacha + Draw(4, "m_SingleGachaBtnItem") + "screen\ntap PopupGachaConsumeConfirm.ClosePopup\nwait 1\n" +
					Draw(1, "m_SingleGachaBtnItem") + "screen\ntap PopupGachaConsumeConfirm.ClosePopup\nwait 1\n" +
					Draw(1, "m_MultiGachaBtnItem") + "screen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// Paid stones only: the free ones don't count.
				Assert.Contains("m_ContentLbl: Not enough Paid stones.\\nGo to the shop?", screens[0]);
				Assert.Contains("m_BillingNotEnoughCountLbl: 30 pcs short", screens[0]);
				// An item price counts that item.
				Assert.Contains("m_ContentLbl: Use 100 Gacha Point for Point Recruit (1 member(s))?", screens[1]);
				Assert.Contains("m_HaveItemValueLbl: 100", screens[1]);
				// Too few of an item: no shop, where to get it instead.
				Assert.Contains("m_ContentLbl: Not enough Gacha Point. Collect them in battle!", screens[2]);
			}
		}

		[Fact]
		public void ALimitedDrawIsRefusedOnceUsedUp()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u => u["freeStone"] = 100);
				// The festival's single draw (once a day), "again" from its result, back to the menu and its button again.
				string output = game.Run(OpenGacha + "screen\n" + Draw(3, "m_SingleGachaBtnItem") + Confirm + "wait 5\n" +
					"tap GachaResultAnimation.OnGachaSkip\nwait 4\ntap GachaResult.OnAgainSingleGachaClick\nwait 1\nscreen\n" +
					"tap PopupCommonConfirmMessage.OnClickOk\nwait 1\ntap GachaResult.OnGachaTop\nwait 5\n" +
					Draw(3, "m_SingleGachaBtnItem") + "screen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The scout's ten-draw shows its draws left.
				Assert.Contains("m_FukidashiText: 3 left", screens[0]);
				// Used up: the result's "again" and the menu's button show the limit instead of a price.
				Assert.Contains("PopupCommonConfirmMessage(Clone)/m_MessageLbl1: Festival x1 can't be drawn again for now.", screens[1]);
				Assert.Contains("popups: PopupCommonConfirmMessage", screens[2]);
				Assert.DoesNotContain("PopupGachaConsumeConfirm", screens[2]);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(99, player["freeStone"].GetValue<int>());
				Assert.Equal(1, player["gachaDraws"].AsArray().Single(g => g["mstGachaId"].GetValue<int>() == 401)["dayCount"].GetValue<int>());
			}
		}

		[Fact]
		public void ADuplicateRaisesTheMaxLevelAndAtTheHighestLimitBreakTurnsIntoItsSaleItems()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Captain Aria (rarity 3, max level 40 + 5 a limit break) held at limit break 3, two Scout Tickets.
				PlayerState.Edit(game, u =>
				{
					u["cards"].AsArray().Single(c => c["mstCardId"].GetValue<int>() == 101002)["limitBreakNum"] = 3;
					u["items"].AsArray().Add(JsonNode.Parse("{\"mstItemId\": 7, \"count\": 2}"));
				});
				// The scout's lineup, its first member (Captain Aria), yes to "held already", the price, the result; twice.
				string scout = "tap m_GachaPageItem(Clone)[5]/m_ScoutGachaBtnItem/GachaScoutBtnItem.OnGachaClick\nwait 3\n" +
					"screen\ntap m_GachaScoutListItem(Clone)[0]/GachaScoutListItem.OnButtonClick\nwait 2\ntap m_YesButton\nwait 2\n" +
					"screen\n" + Confirm + "wait 5\ntap GachaResultAnimation.OnGachaSkip\nwait 4\nscreen\n";
				string output = game.Run(OpenGacha + scout + "tap GachaResult.OnGachaTop\nwait 5\n" + scout + "quit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupGachaScoutList(Clone)/m_RootContent/m_GachaScoutListItem(Clone)/m_ItemNameLbl: [Captain]Aria", screens[0]);
				Assert.Contains("m_ContentLbl: Use 1 Scout Ticket to scout [Captain]Aria (rarity 3)?", screens[1]);
				// The duplicate: its limit break raised the max level from 55 to 60, the "(+5)" beside it.
				Assert.Contains("m_GachaResultStatus/m_LevelLbl: 1/<size=26>60</size> <color=#ff3c3cff><size=20>(+5)</size></color>\n", screens[2]);
				// At the highest limit break: the card and what it turned into (its first sale item).
				Assert.Contains("m_GachaResultStatus/m_CardNameLbl: [Captain]Aria", screens[5]);
				Assert.Contains("m_ConvertItemNameLbl: Red Crystal", screens[5]);
				Assert.Contains("m_ConvertItemCountPlusLbl: +3", screens[5]);

				// The card stays at limit break 4; its sale items (3, 1, 1, 1 crystals) are added; both tickets are used.
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(4, player["cards"].AsArray().Single(c => c["mstCardId"].GetValue<int>() == 101002)["limitBreakNum"].GetValue<int>());
				JsonArray items = player["items"].AsArray();
				Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { 10, 11, 12, 13 }.Select(id => items.Single(i => i["mstItemId"].GetValue<int>() == id)["count"].GetValue<int>()).ToArray());
				Assert.Equal(0, items.Single(i => i["mstItemId"].GetValue<int>() == 7)["count"].GetValue<int>());
			}
		}
	}
}
