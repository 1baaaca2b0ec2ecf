// Issue 19 (stone shop with the age check, item packs, BP and SP recovery): one test a job through the start, then the
// rules they rest on: the age group, the monthly limit flag, and a paid purchase — which only the test's own call to
// the store stand-in (Prime31.GoogleIAB.TestSucceedNextPurchase) can make, so that test runs the start in this process.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class ShopTests
	{
		// Login of a finished player, the news popup closed: the main menu.
		private const string Home = "wait 5\ntap TitleMenu.OnClickGameStart\nwait 8\ntap PopupNews.OnClose\nwait 1\n";
		// The header's stone "+": the shop (this build asks no age: the age popup answers "20 or older" by itself).
		private const string OpenShop = "tap MainMenu.OnClickStonePlus\nwait 2\n";
		private const string BuyFirstProduct = "tap m_ShopItem(Clone)[0]/ShopItem.OnBuyItem\nwait 3\n";

		// A purchase of this month (spending counted towards the age group's monthly limit).
		private static JsonNode Purchase(int price) =>
			JsonNode.Parse("{\"mstShopId\": 4, \"orderId\": \"earlier-" + price + "\", \"price\": " + price + ", \"stones\": 0, \"time\": \"" +
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"}");

		// ---- jobs ----

		[Fact]
		public void TheShopListsItsProductsAndAnUnpaidPurchaseIsCancelled()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The store stand-in does not pay: the code's own failure message, then its OK shows the shop again.
				string output = game.Run(Home + OpenShop + "screen\n" + BuyFirstProduct + "screen\ntap PopupMultiSelect.OnClickButton 0\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupShopList(Clone)/m_Title: Stone Shop", screens[0]);
				Assert.Contains("m_ShopItem(Clone)/m_ItemNameLbl: 60 Stones", screens[0]);
				Assert.Contains("m_ShopItem(Clone)/m_ItemValLbl: <size=24>NTD</size>990", screens[0]);
				Assert.Contains("PopupShopList(Clone)/m_StoneCountLbl: 50", screens[0]);
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: The purchase was cancelled.", screens[1]);
				Assert.Contains("popups: PopupShopList", screens[2]);

				// Nothing bought; the started settlement stays open until the next purchase check closes it.
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(0, player["payStone"].GetValue<int>());
				Assert.Empty(player["purchases"].AsArray());
				Assert.Equal(1, player["settlements"].AsArray().Single()["status"].GetValue<int>());
			}
		}

		[Fact]
		public void AnItemPackFromItsBannerIsBoughtWithFreeStones()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u => u["freeStone"] = 20);
				// The home screen's third banner links to item pack 1 (three BP Potions for 10 stones).
				string output = game.Run(Home + "tap Banner_2\nwait 3\nscreen\ntap PopupBuyItemPack.OnClickBuyButton\nwait 2\nscreen\n" +
					"tap PopupCommonConsumeConfirm.OnClickConsumeButton\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupBuyItemPack(Clone)/m_ButtonText: Buy for 10", screens[0]);
				Assert.Contains("PopupCommonConsumeConfirm(Clone)/m_CommonMessageText: Use 10 Stones to buy BP Potion Pack?", screens[1]);
				Assert.Contains("PopupCommonConsumeConfirm(Clone)/m_UserPossessionCountText: 20", screens[1]);
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: You received:\\n\\nBP Potion ×3", screens[2]);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(10, player["freeStone"].GetValue<int>());
				Assert.Equal(1 + 3, player["items"].AsArray().Single(i => i["mstItemId"].GetValue<int>() == 5)["count"].GetValue<int>());
				Assert.Equal(1, player["itemPackBuys"].AsArray().Single()["total"].GetValue<int>());
			}
		}

		[Fact]
		public void BpIsRecoveredWithAnItemAndWithoutStonesTheLackPopupOpensTheShop()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// 5 of 10 BP (five recovery periods of 180 s to go), one BP Potion (+10), no stones.
				PlayerState.Edit(game, u =>
				{
					u["bpFullTime"] = DateTime.Now.AddSeconds(5 * 180).ToString("yyyy-MM-dd HH:mm:ss");
					u["freeStone"] = 0;
				});
				// The header's BP "+": the potion (choice 1) and yes; then again with stones (choice 0), none held.
				string output = game.Run(Home + "tap MainMenu.OnClickBPPlus\nwait 2\nscreen\ntap PopupRecovery.OnClickButton 1\nwait 2\n" +
					"tap PopupMultiSelect.OnClickButton 1\nwait 3\nscreen\ntap PopupMultiSelect.OnClickButton 0\nwait 1\n" +
					"tap MainMenu.OnClickBPPlus\nwait 2\ntap PopupRecovery.OnClickButton 0\nwait 2\nscreen\ntap PopupLackCube.OnClickButton 1\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupRecovery(Clone)/m_MessageText: Recover BP?", screens[0]);
				Assert.Contains("CommonUI/m_BPNumText2: 5", screens[0]);
				// 5 + 10: the BP past the maximum is additional BP.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: BP recovered.", screens[1]);
				Assert.Contains("CommonUI/m_BPNumText2: <color=#9C00B0>15</color>", screens[1]);
				Assert.Contains("popups: PopupLackCube", screens[2]);
				Assert.Contains("popups: PopupShopList", screens[3]);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(0, player["items"].AsArray().Single(i => i["mstItemId"].GetValue<int>() == 5)["count"].GetValue<int>());
				Assert.Equal(5, player["additionalBp"].GetValue<int>());
				Assert.Equal("", player["bpFullTime"].GetValue<string>());
			}
		}

		// ---- rules ----

		[Fact]
		public void TheClientSendsTheAdultAgeGroupWhoseLimitApplies()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// 5000 NTD spent this month: past the limits of the under-16 (1500) and 16-19 (4500) groups, not of the
				// 20-or-older group (30000).
				PlayerState.Edit(game, u => u["purchases"] = new JsonArray(Purchase(5000)));
				string output = game.Run(Home + OpenShop + "screen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("popups: PopupShopList", screens[0]);
				Assert.Equal(3, PlayerState.Read(game)["shopAgeType"].GetValue<int>());
			}
		}

		[Fact]
		public void AtTheMonthlyLimitTheShopShowsOnlyTheLimitMessage()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u => u["purchases"] = new JsonArray(Purchase(20000), Purchase(10000)));
				string output = game.Run(Home + OpenShop + "screen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupCommonConfirmMessage(Clone)/m_Title: Monthly limit", screens[0]);
				Assert.Contains("m_MessageLbl1: You have reached this month's spending limit for your age.", screens[0]);
				Assert.DoesNotContain("PopupShopList", screens[0]);
			}
		}

		[Fact]
		public void APurchasePaidByTheTestsOwnCallEndsInTheReceiptCheckAndAddsPaidStones()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The store stand-in pays the next purchase only when this process says so; no setting or start option
				// can. So the start runs here (once per test process: the engine and the game keep static state).
				Prime31.GoogleIAB.TestSucceedNextPurchase();
				string output = InProcess.Run(game, Home + OpenShop + BuyFirstProduct + "wait 2\nscreen\n" +
					"tap PopupCommonConfirmMessage.OnClickOk\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupCommonConfirmMessage(Clone)/m_Title: Purchase complete", screens[0]);
				Assert.Contains("CommonUI/m_StoneNumText: 110", screens[0]);
				// Its OK shows the shop again.
				Assert.Contains("PopupShopList(Clone)/m_StoneCountLbl: 110", screens[1]);

				// shop/receiptCheck counted the store's order: 60 paid stones, the settlement finished, the purchase kept.
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(60, player["payStone"].GetValue<int>());
				JsonObject purchase = player["purchases"].AsArray().Single().AsObject();
				Assert.Equal(30, purchase["price"].GetValue<int>());
				Assert.StartsWith("TEST.ORDER.", purchase["orderId"].GetValue<string>());
				Assert.Equal(2, player["settlements"].AsArray().Single()["status"].GetValue<int>());
			}
		}
	}

	// The start run in the test's own process, on a GameProcess's save folder: its standard input and output are the
	// commands and the returned text. The engine stand-in and the game keep static state, so a process runs it once.
	internal static class InProcess
	{
		private static readonly object s_Lock = new object();
		private static bool s_Used;

		public static string Run(GameProcess game, string commands)
		{
			lock (s_Lock)
			{
				if (s_Used)
				{
					throw new InvalidOperationException("the start runs once in a test process");
				}
				s_Used = true;
			}
			string[] settings = { "UNITY_PERSISTENT_DATA_PATH", "UNITY_TEMP_CACHE_PATH", "UNITY_URL_BASE", "GAME_SERVER_PORT" };
			string[] before = settings.Select(Environment.GetEnvironmentVariable).ToArray();
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", game.PersistentDir);
			Environment.SetEnvironmentVariable("UNITY_TEMP_CACHE_PATH", Path.Combine(game.SaveDir, "cache"));
			Environment.SetEnvironmentVariable("UNITY_URL_BASE", null);
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", null);
			TextReader input = Console.In;
			TextWriter output = Console.Out;
			TextWriter error = Console.Error;
			var text = new StringWriter();
			try
			{
				Console.SetIn(new StringReader(commands));
				Console.SetOut(text);
				Console.SetError(TextWriter.Null);
				Start.Program.Main(new string[0]);
			}
			finally
			{
				Console.SetIn(input);
				Console.SetOut(output);
				Console.SetError(error);
				for (int i = 0; i < settings.Length; i++)
				{
					Environment.SetEnvironmentVariable(settings[i], before[i]);
				}
			}
			return text.ToString();
		}
	}
}
