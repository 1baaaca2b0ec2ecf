// Stone shop with the age check, item packs, BP and SP recovery: one test a job through the start, then the
// rules they rest on: the age groups, the monthly limit flag, and a paid purchase — which only the test's own call to
// the store stand-in (Prime31.GoogleIAB.TestSucceedNextPurchase) can make, so that test runs the start in the test's
// own process, with the game loaded into a load context of its own (InProcess).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class ShopTests
	{
		// The header's stone "+": the age popup, whose buttons pass the age group (1 under 16, 2 16-19, 3 20 or older).
		private const string AskAge = "tap MainMenu.OnClickStonePlus\nwait 2\n";
		private static string ChooseAge(int ageType) => "tap PopupShopAgeCheck.AgeSelectBtn " + ageType + "\nwait 2\n";
		// The shop of a player of 20 or older.
		private static readonly string OpenShop = AskAge + ChooseAge(3);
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
				string output = game.Run(GameProcess.Home + OpenShop + "screen\n" + BuyFirstProduct + "screen\ntap m_BaseButtonContent\nwait 2\nscreen\nquit\n");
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
				string output = game.Run(GameProcess.Home + "tap Banner_2\nwait 3\nscreen\ntap PopupBuyItemPack.OnClickBuyButton\nwait 2\nscreen\n" +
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
				string output = game.Run(GameProcess.Home + "tap MainMenu.OnClickBPPlus\nwait 2\nscreen\ntap PopupRecovery(Clone)/m_Item(Clone)\nwait 2\n" +
					"tap m_YesButton\nwait 3\nscreen\ntap m_BaseButtonContent\nwait 1\n" +
					"tap MainMenu.OnClickBPPlus\nwait 2\ntap PopupRecovery(Clone)/m_Item\nwait 2\nscreen\n" + GameProcess.PopupButton("PopupLackCube", 1) + "wait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupRecovery(Clone)/m_MessageText: Recover BP?", screens[0]);
				Assert.Contains("CommonUI/m_BPNumText2: 5", screens[0]);
				// 5 + 10: the BP past the maximum is additional BP.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: BP recovered.", screens[1]);
				Assert.Contains("CommonUI/m_BPNumText2: <color=#9C00B0>15</color>", screens[1]);
				Assert.Contains("popups: PopupLackCube", screens[2]);
				// Its shop button: the shop's age check.
				Assert.Contains("popups: PopupShopAgeCheck", screens[3]);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(0, player["items"].AsArray().Single(i => i["mstItemId"].GetValue<int>() == 5)["count"].GetValue<int>());
				Assert.Equal(5, player["additionalBp"].GetValue<int>());
				Assert.Equal("", player["bpFullTime"].GetValue<string>());
			}
		}

		// ---- rules ----

		[Fact]
		public void UnderSixteenNeedsParentalConsentAndEachAgeGroupHasItsOwnMonthlyLimit()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// 4000 NTD spent this month: past the under-16 group's limit (1500); the 16-19 group's (4500) leaves room
				// for the 330 NTD product, not for the 990 NTD one.
				PlayerState.Edit(game, u => u["purchases"] = new JsonArray(Purchase(4000)));
				// Under 16: the parental popup; its left button ends there, its right one goes on to the shop. Then 16-19,
				// and the 990 NTD product.
				string output = game.Run(GameProcess.Home + AskAge + "screen\n" + ChooseAge(1) + "screen\ntap PopupCommonConfirmMessage.OnClickNo\nwait 2\nscreen\n" +
					AskAge + ChooseAge(1) + "tap PopupCommonConfirmMessage.OnClickYes\nwait 2\nscreen\ntap PopupCommonConfirmMessage.ClosePopup\nwait 1\n" +
					AskAge + ChooseAge(2) + "screen\ntap m_ShopItem(Clone)[3]/ShopItem.OnBuyItem\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupShopAgeCheck(Clone)/m_Title: Age check", screens[0]);
				Assert.Contains("PopupCommonCustomeMessage(Clone)/m_MessageLbl1: Players under 16 need a parent's or guardian's consent to buy stones.", screens[1]);
				Assert.Contains("popups:\n", screens[2]);
				// With consent: shop/top with the under-16 group, whose limit is reached (overFlg).
				Assert.Contains("m_MessageLbl1: You have reached this month's spending limit for your age.", screens[3]);
				Assert.DoesNotContain("PopupShopList", screens[3]);
				// 16-19: the list, and the product past the limit (purchaseStatus 1) only warns.
				Assert.Contains("popups: PopupShopList", screens[4]);
				Assert.Contains("m_MessageLbl1: This purchase would pass this month's spending limit for your age.", screens[5]);

				JsonObject player = PlayerState.Read(game);
				Assert.Equal(2, player["shopAgeType"].GetValue<int>());
				Assert.Empty(player["settlements"].AsArray());
			}
		}

		[Fact]
		public void AtTheMonthlyLimitTheShopShowsOnlyTheLimitMessage()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u => u["purchases"] = new JsonArray(Purchase(20000), Purchase(10000)));
				string output = game.Run(GameProcess.Home + OpenShop + "screen\nquit\n");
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
				// The store stand-in pays the next purchase only when the game's own process says so; no setting or start
				// option can. So the start runs in this process, after the test's call to the game's store stand-in.
				string output = InProcess.Run(game, GameProcess.Home + OpenShop + BuyFirstProduct + "wait 2\nscreen\n" +
					"tap PopupCommonConfirmMessage.OnClickOk\nwait 2\nscreen\nquit\n",
					context => InProcess.Call(context, "Stubs", "Prime31.GoogleIAB", "TestSucceedNextPurchase"));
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
	// commands and the returned text. The game and its stand-ins (Start, Game, Stubs, GameServer) are loaded afresh into a
	// load context of their own, so their static state is neither shared with other tests nor left behind; `before` runs
	// in that context before the start, e.g. a test's own call to a stand-in. Runs one at a time (the console and the
	// settings are the process's).
	internal static class InProcess
	{
		private static readonly object s_Lock = new object();

		private sealed class GameContext : AssemblyLoadContext
		{
			private static readonly string[] s_Own = { "Start", "Game", "Stubs", "GameServer" };

			public GameContext() : base("game")
			{
			}

			protected override Assembly Load(AssemblyName name) =>
				s_Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}

		// Calls a public static method of the game's copy of a type, e.g. ("Stubs", "Prime31.GoogleIAB", "TestSucceedNextPurchase").
		public static void Call(AssemblyLoadContext context, string assembly, string type, string method) =>
			context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type, true).GetMethod(method).Invoke(null, null);

		public static string Run(GameProcess game, string commands, Action<AssemblyLoadContext> before = null)
		{
			lock (s_Lock)
			{
				var context = new GameContext();
				string[] settings = { "UNITY_PERSISTENT_DATA_PATH", "UNITY_TEMP_CACHE_PATH", "UNITY_URL_BASE", "GAME_SERVER_PORT" };
				string[] saved = settings.Select(Environment.GetEnvironmentVariable).ToArray();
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
					before?.Invoke(context);
					Console.SetIn(new StringReader(commands));
					Console.SetOut(text);
					Console.SetError(TextWriter.Null);
					MethodInfo main = context.LoadFromAssemblyName(new AssemblyName("Start")).GetType("Start.Program", true).GetMethod("Main");
					main.Invoke(null, new object[] { new string[0] });
				}
				finally
				{
					Console.SetIn(input);
					Console.SetOut(output);
					Console.SetError(error);
					for (int i = 0; i < settings.Length; i++)
					{
						Environment.SetEnvironmentVariable(settings[i], saved[i]);
					}
				}
				return text.ToString();
			}
		}
	}
}
