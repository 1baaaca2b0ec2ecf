// Card stories, event stories, the still gallery, movie playback and the correlation diagram, each from the
// start, the Story scene playing their scripts. One test a job.
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class StoryExtrasTests
	{
		// Login to the main menu, its Story button, then the story menu's button (StoryMenuSelect's eStoryMenu).
		private static string StoryMenu(int button) =>
			GameProcess.Home + "tap m_MainMenuGroup0\nwait 2\ntap m_StoryMenuGroup" + button + "\nwait 3\n";

		[Fact]
		public void CardStoryOfAMemberIsPlayedToItsEnd()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Story menu, card stories, the second card of the list (Recruit Aria), its first episode.
				string output = game.Run(StoryMenu(1) +
					"tap m_CardGridItemRect(Clone)[1]/CardGridItem.OnItemTap\nwait 3\nscreen\ntap m_ListItem(Clone)[0]/m_Button\nwait 4\n" +
					StoryPlayer.Taps(5) + "wait 2\nscreen\ntap PopupADVReward.OnEnter\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The member's stories: titles, and the intimacy a locked one needs (the first is open, at 0 %).
				Assert.Contains("MenuCardStorySelect(Clone)/m_CardName: Recruit Aria", screens[0]);
				Assert.Contains("m_ListItem(Clone)/m_Title: First Watch", screens[0]);
				Assert.Contains("m_ListItem(Clone)/m_NotReleaseRoot/m_ReleaseConf: Opens at 20% intimacy", screens[0]);
				Assert.DoesNotContain("Opens at 0% intimacy", screens[0]);
				// The story, then its first-read reward, then the member's story list again.
				Assert.Contains("m_LogObj(Clone)/m_Text: 「My first watch on the wall, and I fell asleep before midnight.」", screens[1]);
				Assert.Contains("popups: PopupADVReward", screens[1]);
				Assert.Contains("menu: MenuCardStory", screens[2]);
				Assert.Contains(1010011u, StoryPlayer.Ids(PlayerState.Read(game), "readCardStories"));
			}
		}

		[Fact]
		public void EventStoryIsPlayedAndAnEventOutsideItsPeriodGoesBackToTheMainMenu()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Events by start time: the lantern festival first; the harvest festival (third) has no story open yet.
				string output = game.Run(StoryMenu(2) +
					"tap m_Grids0/m_Prefab(Clone)[0]/m_Button\nwait 3\nscreen\ntap m_ListItem(Clone)[0]/m_Button\nwait 4\n" + StoryPlayer.Taps(6) +
					"wait 2\nscreen\ntap PopupADVReward.OnEnter\nwait 5\nscreen\n" +
					GameProcess.BackButton + "wait 3\ntap m_Grids0/m_Prefab(Clone)[2]/m_Button\nwait 3\nscreen\n" +
					"tap m_BaseButtonContent\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("m_ListItem(Clone)/m_Title: The Missing Lanterns", screens[0]);
				Assert.Contains("m_ListItem(Clone)/m_Num: Part 2", screens[0]);
				Assert.Contains("MenuEventStorySelect(Clone)/m_PeriodText: 2024/04/01 12:00 - 2024/04/14 23:59", screens[0]);
				Assert.Contains("m_LogObj(Clone)/m_Text: 「Every lantern in town, gone in one night. Someone wanted this festival to fail.」", screens[1]);
				Assert.Contains("popups: PopupADVReward", screens[1]);
				Assert.Contains("menu: MenuEventStory", screens[2]);
				// The event outside its story's period: the code's own message, then the main menu.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: This event's story is outside its period.", screens[3]);
				Assert.Contains("menu: MainMenu", screens[4]);
				Assert.Contains(101u, StoryPlayer.Ids(PlayerState.Read(game), "readEventStories"));
			}
		}

		[Fact]
		public void EventSelectKeepsTheEventsOfTheChosenPeriod()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The period filter: "all" off, then only the second half of 2024 on.
				string output = game.Run(StoryMenu(2) +
					"tap MenuEventSelect.OnClickFilter\nwait 1\nscreen\ntap m_AllButton\ntap m_Item(Clone)[0]\n" +
					GameProcess.PopupButton("PopupSelectPeriod", 1) + "wait 2\ntap m_Grids0/m_Prefab(Clone)[0]/m_Button\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("PopupSelectPeriod(Clone)/m_ItemButtonGroup/m_Item: 2024 first half", screens[0]);
				Assert.Contains("PopupSelectPeriod(Clone)/m_ItemButtonGroup/m_Item(Clone): 2024 second half", screens[0]);
				// The one event of that period is the first banner now.
				Assert.Contains("m_ListItem(Clone)/m_Title: The Giant at the Gate", screens[1]);
			}
		}

		[Fact]
		public void StillGalleryFiltersByUnionAndKindAndReplaysAStill()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Two prologues read (Crimson Lancers, Azure Wardens) and Recruit Aria awakened: three stills.
				PlayerState.Edit(game, u =>
				{
					u["readStories"] = new JsonArray(101, 201);
					u["cards"].AsArray().First(c => c["mstCardId"].GetValue<uint>() == 101001)["evolutionState"] = 1;
				});
				// The filter: "all unions" off, Crimson Lancers on, awakening off.
				string output = game.Run(StoryMenu(3) + "screen\n" +
					"tap MenuStillStory.OnClickFilter\nwait 1\ntap m_UnionButton/m_Button0\ntap m_UnionButton(Clone)[0]/m_Button0\n" +
					"tap m_TypeButtonGroup2\n" + GameProcess.PopupButton("PopupStillFilter", 1) + "wait 2\nscreen\n" +
					"tap m_Item/MenuStillStoryItem.OnClickbook\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("m_Title: The Summons", screens[0]);
				Assert.Contains("m_Title: Wardens at the Pass", screens[0]);
				Assert.Contains("m_Title: Aria Awakens", screens[0]);
				Assert.Contains("m_Title: The Summons", screens[1]);
				Assert.DoesNotContain("m_Title: Wardens at the Pass", screens[1]);
				Assert.DoesNotContain("m_Title: Aria Awakens", screens[1]);
				// The still's story plays again (a main-story still asks story/selectMain for its voice data first).
				Assert.Contains("StoryScene/m_Scenario/m_ComText/m_Label: The banner of the Crimson Lancers", screens[2]);
			}
		}

		[Fact]
		public void OpeningMovieFromTheOptionsPlaysThenOpensTheMainMenu()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The option popup's Opening button (PopupOptionMain.eBUTTONID.eOpening).
				string output = game.Run(GameProcess.Home + "tap m_InfoButtonGroup1\nwait 2\n" + GameProcess.PopupButton("PopupOptionMain", 16) + "wait 1\nscreen\n" +
					"wait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: MenuMovie", screens[0]);
				Assert.Contains("menu: MainMenu", screens[1]);
				Assert.Contains("popups:", screens[1]);
				Assert.DoesNotContain("PopupOptionMain", screens[1]);
			}
		}

		[Fact]
		public void CorrelationEntryIsReadAndLeadsToItsMainStory()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The prologue read opens the bond of Aria and Bram; the diagram's hint dialog was seen.
				PlayerState.Edit(game, u =>
				{
					u["readStories"] = new JsonArray(101);
					u["dialogProgress"][5] = true;
				});
				string output = game.Run(GameProcess.Home + "tap m_InfoButtonGroup5\nwait 3\nscreen\n" +
					"tap m_Item(Clone)[0]/MenuStoryCorrelationItem.OnClickFavo\nwait 1\n" +
					"tap m_Item(Clone)[0]/m_RelationIconPare/m_CharaIcon(Clone)[0]/m_Button\nwait 2\nscreen\n" +
					GameProcess.PopupButton("PopupCorrelationRead", 0) + "wait 4\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: MenuStoryCorrelation", screens[0]);
				Assert.Contains("m_Item(Clone)/m_CharaName: Aria", screens[0]);
				Assert.Contains("PopupCorrelationRead(Clone)/m_Title: Aria and Bram", screens[1]);
				Assert.Contains("PopupCorrelationRead(Clone)/m_ButtonText: To the Crimson Lancers story", screens[1]);
				Assert.Contains("menu: MainStorySelect", screens[2]);
				Assert.Contains("m_PageItem/m_ArmyName: Crimson Lancers", screens[2]);

				JsonObject user = PlayerState.Read(game);
				Assert.Contains(1u, StoryPlayer.Ids(user, "readCorrelations"));
				Assert.Equal(101u, user["favoriteCharaId"].GetValue<uint>());
			}
		}
	}
}
