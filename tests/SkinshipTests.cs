// Skinship: status and personal map, perfume transfer, awakening, breakaway: one test a job through the
// start, then the rules they rest on: the personal map's conversion of values to points, the slider's limits by the
// crystals held.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SkinshipTests
	{
		// The first member of the skinship list, Aria the captain (101002), opens her status screen.
		private const string OpenAria = GameProcess.Home + CardPlayer.OpenSkinshipList + "tap m_CardGridItemRect(Clone)[0]/CardGridItem.OnItemTap\nwait 3\n";

		// Three lines of a story, then its end and the way back.
		private const string PlayStory = "wait 6\ntap StoryScenario.OnTouchTextEria\nwait 2\ntap StoryScenario.OnTouchTextEria\nwait 2\n" +
			"tap StoryScenario.OnTouchTextEria\nwait 2\ntap StoryScenario.OnTouchTextEria\nwait 10\n";

		private static string Repeat(string command, int times) => string.Concat(Enumerable.Repeat(command + "\n", times));

		private static void SetCard(GameProcess game, int mstCardId, JsonObject values) =>
			PlayerState.Edit(game, u =>
			{
				JsonObject card = CardPlayer.Card(u, mstCardId);
				foreach (KeyValuePair<string, JsonNode> value in values)
				{
					card[value.Key] = value.Value?.DeepClone();
				}
			});

		private static void SetItems(GameProcess game, params int[] idsAndCounts) =>
			PlayerState.Edit(game, u =>
			{
				for (int i = 0; i < idsAndCounts.Length; i += 2)
				{
					u["items"].AsArray().Add(new JsonObject { ["mstItemId"] = idsAndCounts[i], ["count"] = idsAndCounts[i + 1] });
				}
			});

		// ---- jobs ----

		[Fact]
		public void StatusScreenShowsThePersonalMapAndACategoryWithItsBonus()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				SetCard(game, 101002, new JsonObject { ["personalValues"] = new JsonArray(60, 40, 40, 40, 20), ["personalBonusIds"] = new JsonArray(21) });
				string output = game.Run(OpenAria + "screen\ntap PersonalMapMenu.OnCategoryDown 0\nwait 1\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: SkinShipCardStatusMenu", screens[0]);
				Assert.Contains("m_CardStatusName/m_CardNameLbl: [Captain]Aria", screens[0]);
				Assert.Contains("m_PersonalMapMenu/m_TextLbls0: Courage", screens[0]);
				Assert.Contains("m_PersonalMapMenu/m_TextLbls4: Trust", screens[0]);
				// The mean of the five values.
				Assert.Contains("m_PersonalMapInfo/m_PersonalTotalScoreLbl: 40.", screens[0]);
				// The first category: its value and its bonus at 50%, reached.
				Assert.Contains("m_PersonalCategoryWindow/m_ParamTitleLbl: Courage", screens[1]);
				Assert.Contains("m_PersonalCategoryWindow/m_ParamPointLbl: 60%", screens[1]);
				Assert.Contains("m_ParamItem(Clone)/m_PointLbl: 50%", screens[1]);
				Assert.Contains("m_ParamItem(Clone)/m_ParamNameLbl: HP Up", screens[1]);
			}
		}

		[Fact]
		public void PerfumeTransferRaisesTheValuesAfterItsStoryAndOpensBonusesAndStories()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				SetItems(game, 10, 25, 11, 20);
				// Twenty red and twenty yellow crystals, the mix, the skinship story, the map's change.
				string output = game.Run(OpenAria + "tap SkinShipCardStatusMenu.OnSkinShip\nwait 3\n" +
					"tap m_TransferPefumeItems0/SkinShipTransferPerfumeItem.OnTransfer\nwait 1\n" + Repeat("tap m_CountUpButton", 20) +
					"tap PopupTransferPerfumeSlider.OnEnter\nwait 1\n" +
					"tap m_TransferPefumeItems1/SkinShipTransferPerfumeItem.OnTransfer\nwait 1\n" + Repeat("tap m_CountUpButton", 20) +
					"tap PopupTransferPerfumeSlider.OnEnter\nwait 1\ntap m_MixButton\nwait 4\nscreen\n" + PlayStory + "wait 6\nscreen\n" +
					"tap PopupSkinShipParamUpResult.ClosePopup\nwait 1\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("StoryScene/m_Scenario/m_ComText/m_Label: You hand over the crystals.", screens[0]);
				// Back on the status screen: courage and wisdom full, trust half (a quarter of the gain), mean 50.
				Assert.Contains("menu: SkinShipCardStatusMenu", screens[1]);
				Assert.Contains("m_PersonalMapInfo/m_PersonalTotalScoreLbl: 50.", screens[1]);
				Assert.Contains("PopupSkinShipParamUpResult(Clone)/m_MessageLbl: HP Up\\nAttack Up", screens[1]);
				// Then the card story that 20% opens.
				Assert.Contains("PopupSkinShipReleaseStoryList(Clone)/m_StoryNameLbl: A Night Without Stars", screens[2]);

				JsonObject player = PlayerState.Read(game);
				JsonObject aria = CardPlayer.Card(player, 101002);
				Assert.Equal(new[] { 100, 100, 0, 0, 50 }, aria["personalValues"].AsArray().Select(n => n.GetValue<int>()).ToArray());
				Assert.Equal(new[] { 21, 22 }, aria["personalBonusIds"].AsArray().Select(n => n.GetValue<int>()).ToArray());
				Assert.Equal(new[] { 5, 0 }, new[] { 10, 11 }.Select(id => CardPlayer.Item(player, id)).ToArray());
			}
		}

		[Fact]
		public void AwakeningTurnsTheMemberIntoItsAwakenedCardAfterItsStory()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				SetCard(game, 101002, new JsonObject
				{
					["personalValues"] = new JsonArray(100, 100, 100, 100, 100),
					["personalBonusIds"] = new JsonArray(21, 22, 23, 24, 25),
					["evolutionState"] = 1,
				});
				string output = game.Run(OpenAria + "tap SkinShipPersonalMapInfo.OnEvolution\nwait 1\nscreen\ntap PopupEvolutionConfirmation.OnEnter\n" +
					PlayStory + "wait 5\nscreen\ntap SkinShipEvolutionResult.OnTouch\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupEvolutionConfirmation(Clone)/m_ContentLabel: Awaken [Captain]Aria?", screens[0]);
				Assert.Contains("menu: SkinShipEvolutionResult", screens[1]);
				Assert.Contains("menu: SkinShipCardStatusMenu", screens[2]);
				Assert.Contains("m_CardStatusName/m_CardNameLbl: [Awakened Captain]Aria", screens[2]);

				// The card is the awakened one now, in its unit too.
				JsonObject player = PlayerState.Read(game);
				JsonObject aria = CardPlayer.Card(player, 101003);
				Assert.Equal(2, aria["evolutionState"].GetValue<int>());
				Assert.Equal(101003, player["decks"][0]["mstCardIds"][0].GetValue<int>());
				Assert.Equal(101003, player["lastEvolutionCardId"].GetValue<int>());
			}
		}

		[Fact]
		public void BrokenAwayMemberIsListedAndCalledBackAfterItsStory()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				// Greta (second in the list) broke away more than a day ago: she may be called back.
				SetCard(game, 401002, new JsonObject { ["breakawayState"] = 1, ["breakawayTime"] = DateTime.Now.AddHours(-25).ToString("yyyy-MM-dd HH:mm:ss") });
				string output = game.Run(GameProcess.Home + CardPlayer.OpenSkinshipList + "screen\ntap PopupSkinShipBreakAwayList.ClosePopup\nwait 1\n" +
					"tap m_CardGridItemRect(Clone)[1]/CardGridItem.OnItemTap\nwait 1\nscreen\ntap PopupSkinShipBreakAwayConfirm.OnClickYes\n" +
					PlayStory + "screen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupSkinShipBreakAwayList(Clone)/m_CardNameLbl: [Captain]Greta", screens[0]);
				Assert.Contains("PopupSkinShipBreakAwayConfirm(Clone)/m_Message: Call [Captain]Greta back?", screens[1]);
				Assert.Contains("menu: CardSelectBase", screens[2]);
				Assert.Equal(0, CardPlayer.Card(PlayerState.Read(game), 401002)["breakawayState"].GetValue<int>());
			}
		}

		// ---- rules ----

		[Fact]
		public void PersonalMapRaisesEachValueByTenUpTo110AndPlacesItOnItsAxis()
		{
			// Values 0..100 are drawn from 10 (so an empty axis still shows) and capped at 110, the full radius.
			var values = new List<int> { 0, 50, 100, 105, 20 };
			PersonalMapConverter.MapAdjustmenValue(values);
			Assert.Equal(new[] { 10, 60, 110, 110, 30 }, values);

			// The first axis points along -y (start angle -90 degrees), the others follow a fifth of a turn
			// apart; the distance is radius * value / 110.
			List<Vector2> points = PersonalMapConverter.ConvertCoordinateList(values, 220);
			Assert.Equal(5, points.Count);
			Assert.Equal(0f, points[0].x, 3);
			Assert.Equal(-20f, points[0].y, 3);
			Assert.Equal(220f, Mathf.Sqrt(points[2].x * points[2].x + points[2].y * points[2].y), 3);
			Assert.Equal(Mathf.Cos(-90f * Mathf.Deg2Rad + 2f * Mathf.PI / 5f) * 120f, points[1].x, 3);
			Assert.Empty(PersonalMapConverter.ConvertCoordinateList(new List<int>(), 220));
		}

		[Fact]
		public void SliderStopsAtTheCrystalsHeldAndNeverAbove999()
		{
			using (GameProcess game = CardPlayer.Start())
			{
				SetItems(game, 10, 2, 12, 1500);
				// Red: 2 held; green: none held; blue: 1500 held.
				string output = game.Run(OpenAria + "tap SkinShipCardStatusMenu.OnSkinShip\nwait 3\n" +
					"tap m_TransferPefumeItems0/SkinShipTransferPerfumeItem.OnTransfer\nwait 1\nscreen\ntap m_CountDownButton\n" +
					"tap m_CountUpButton\ntap m_CountUpButton\ntap m_CountUpButton\ntap m_CountDownButton\ntap m_CountUpButton\n" +
					"tap PopupTransferPerfumeSlider.OnEnter\nwait 1\n" +
					"tap m_TransferPefumeItems3/SkinShipTransferPerfumeItem.OnTransfer\nwait 1\nscreen\ntap m_CountUpButton\ntap m_CancelButton\nwait 1\n" +
					"tap m_TransferPefumeItems2/SkinShipTransferPerfumeItem.OnTransfer\nwait 1\nscreen\ntap m_CancelButton\nwait 1\n" +
					"tap m_MixButton\nwait 4\nquit\n");
				string[] screens = PlayerState.Screens(output);
				string[] answers = output.Split('\n').Where(l => l.StartsWith("> done") || l.StartsWith("! ")).ToArray();

				Assert.Contains("m_PerfumeMaxCountLbl: 2", screens[0]);
				Assert.Contains("m_PerfumeNameLbl: Red Crystal", screens[0]);
				// At 0 the down button is off; at 2 (all held) the up button is off; down and up again leave 2.
				Assert.Contains("! m_CountDownButton is not interactable", output);
				Assert.Contains("! m_CountUpButton is not interactable", output);
				Assert.Contains("m_PerfumeMaxCountLbl: 0", screens[1]);
				Assert.Contains("m_PerfumeMaxCountLbl: 999", screens[2]);
				Assert.Equal(2, answers.Count(a => a == "! m_CountUpButton is not interactable"));

				// The two red crystals were spent.
				Assert.Equal(0, CardPlayer.Item(PlayerState.Read(game), 10));
				Assert.Equal(new[] { 10, 0, 0, 0, 2 }, CardPlayer.Card(PlayerState.Read(game), 101002)["personalValues"].AsArray().Select(n => n.GetValue<int>()).ToArray());
			}
		}
	}
}
