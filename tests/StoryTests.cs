// The story menu, the main story with its unlocking, and the story player. One test a job through
// the start (GameProcess), then the rules they rest on: the script parser (StoryMaster) and unlocking a story
// with keys, or trying with too few stones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Commands a story test shares: the way to a union's main stories.
	internal static class StoryPlayer
	{
		// The main menu's Story button, then the story menu's first button (main story), then the first union. An episode
		// is tapped on the look its lock switch shows: m_LockSwitch/m_SwitchObjects0 when open, 1 when a key may open it.
		public const string OpenMainStory = "tap m_MainMenuGroup0\nwait 2\ntap m_StoryMenuGroup0\nwait 2\n" +
			"tap m_ArmyGroup0\nwait 3\n";

		// n taps on the story's text area, a second apart (a tap shows the rest of a line, the next goes on).
		public static string Taps(int n) => string.Concat(Enumerable.Repeat("tap StoryScenario.OnTouchTextEria\nwait 1\n", n));

		public static List<uint> Ids(JsonObject user, string key) => user[key].AsArray().Select(n => n.GetValue<uint>()).ToList();

		public static int ItemCount(JsonObject user, int mstItemId) =>
			user["items"].AsArray().Where(i => i["mstItemId"].GetValue<int>() == mstItemId).Sum(i => i["count"].GetValue<int>());
	}

	public class StoryTests
	{
		// ---- jobs ----

		// The home screen's story banner (the first) opens the story menu.
		[Fact]
		public void StoryBannerOpensTheStoryMenu()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string output = game.Run(GameProcess.Home + "tap Banner_0\nwait 5\nscreen\nquit\n");

				Assert.Contains("menu: StoryMenuSelect", PlayerState.Screens(output)[0]);
			}
		}

		[Fact]
		public void StoryMenuButtonsOpenTheAllianceSelectCardStoriesEventStoriesAndStills()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string output = game.Run(GameProcess.Home + "tap m_MainMenuGroup0\nwait 2\nscreen\n" +
					"tap m_StoryMenuGroup0\nwait 2\nscreen\n" + GameProcess.BackButton + "wait 2\n" +
					"tap m_StoryMenuGroup1\nwait 2\nscreen\n" + GameProcess.BackButton + "wait 2\n" +
					"tap m_StoryMenuGroup2\nwait 2\nscreen\n" + GameProcess.BackButton + "wait 2\n" +
					"tap m_StoryMenuGroup3\nwait 2\nscreen\n" + GameProcess.BackButton + "wait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				Assert.Contains("menu: StoryMenuSelect", screens[0]);
				Assert.Contains("CommonUI/m_MenuTitle: Story", screens[0]);
				// The alliance select: each union's chapter count (chapters 0 and 1) and chapters read (none yet).
				Assert.Contains("menu: ArmySelect", screens[1]);
				Assert.Contains("ArmySelect(Clone)/m_ChapterNums0: 1", screens[1]);
				Assert.Contains("ArmySelect(Clone)/m_ProgressNums0: 0", screens[1]);
				Assert.Contains("menu: CardSelectBase", screens[2]);
				Assert.Contains("CommonUI/m_MenuTitle: Member Story", screens[2]);
				Assert.Contains("menu: MenuEventSelect", screens[3]);
				Assert.Contains("menu: MenuStillStory", screens[4]);
				Assert.Contains("menu: StoryMenuSelect", screens[5]);
			}
		}

		[Fact]
		public void MainStoryOpenedWithAKeyIsPlayedToItsEndWithItsFirstReadReward()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The prologue is read: chapter 1's first episode may be opened (one key or five stones).
				PlayerState.Edit(game, u => u["readStories"] = new JsonArray(101));
				int keys = StoryPlayer.ItemCount(PlayerState.Read(game), 3);
				int stones = PlayerState.Read(game)["freeStone"].GetValue<int>();

				string output = game.Run(GameProcess.Home + StoryPlayer.OpenMainStory + "screen\n" +
					"tap m_StoryGroup0/m_LockSwitch/m_SwitchObjects1\nwait 1\nscreen\n" + GameProcess.PopupButton("PopupUnlockStory", 1) + "wait 3\nscreen\n" +
					"tap m_StoryGroup0/m_LockSwitch/m_SwitchObjects0\nwait 5\nscreen\ntap StoryEffect.OnTouchTextEnd\n" +
					StoryPlayer.Taps(11) + "tap StoryEffect.OnTouchTextEnd\n" + StoryPlayer.Taps(7) + "wait 5\nscreen\n" +
					"tap PopupADVReward.OnEnter\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// Chapter 1 shows its first episode (the second is not open yet).
				Assert.Contains("m_ChapterText: Chapter 1: Crimson Lancers", screens[0]);
				Assert.Contains("m_StoryGroup0/m_StoryNum: Episode 1", screens[0]);
				Assert.DoesNotContain("m_StoryNum: Episode 2", screens[0]);
				// The unlock popup: the price in stones and in keys, and how many of each the player has.
				Assert.Contains("PopupUnlockStory(Clone)/m_UseStoneText: Use 5", screens[1]);
				Assert.Contains("PopupUnlockStory(Clone)/m_UseKeyText: Use 1", screens[1]);
				Assert.Contains("PopupUnlockStory(Clone)/m_HaveStoneText: Owned " + stones, screens[1]);
				Assert.Contains("PopupUnlockStory(Clone)/m_HaveKeyText: Owned " + keys, screens[1]);
				// Opened with a key.
				Assert.Contains("CommonUI/m_KeyNumText: " + (keys - 1), screens[2]);
				// The story plays: its title, then its lines with the player's nickname in them.
				Assert.Contains("StoryScene/m_Scenario/m_ComEffect/m_TitleText: TheRiverCrossing", screens[3]);
				Assert.Contains("m_LogObj(Clone)/m_Text: 「There you are, Annie. We cross tonight.」", screens[4]);
				// The smoke effect was on the scene until the story hid it (its end animation ran): of the two taps on it,
				// before and after, only the second finds no effect.
				Assert.Single(output.Split('\n'), line => line.Trim() == "! no active StoryEffect");
				// At the end: the first-read reward (5 stones, 1 key), then back to the main story with episode 2 next.
				Assert.Contains("StoryScene/m_Scenario/m_EndText: Fin", screens[4]);
				Assert.Contains("PopupADVReward(Clone)/m_Lebel: First-read reward", screens[4]);
				Assert.Matches(@"PopupADVReward\(Clone\)/m_ItemParent/m_Item\(Clone\)/NumFrame/m_Num: \D*5\n", screens[4]);
				Assert.Contains("menu: MainStorySelect", screens[5]);
				Assert.Contains("m_StoryGroup1/m_StoryNum: Episode 2", screens[5]);

				JsonObject user = PlayerState.Read(game);
				Assert.Contains(111u, StoryPlayer.Ids(user, "openedStories"));
				Assert.Contains(111u, StoryPlayer.Ids(user, "readStories"));
				Assert.Equal(keys, StoryPlayer.ItemCount(user, 3));
				Assert.Equal(stones + 5, user["freeStone"].GetValue<int>());
			}
		}

		[Fact]
		public void StoryPlayerShowsItsLogAndSkipsToTheEndThenReturnsToItsMenu()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string output = game.Run(GameProcess.Home + StoryPlayer.OpenMainStory +
					"tap m_StoryGroup0/m_LockSwitch/m_SwitchObjects0\nwait 4\n" + StoryPlayer.Taps(2) +
					"tap StoryMenu.OnTouch\nwait 1\ntap StoryMenu.OnTouchLog\nwait 1\nscreen\ntap StoryMenu.OnTouchLogClose\nwait 1\n" +
					"tap StoryMenu.OnTouch\nwait 1\ntap StoryMenu.OnTouchSkip\nwait 1\nscreen\ntap m_YesButton\nwait 4\nscreen\n" +
					"tap PopupADVReward.OnEnter\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The log holds the lines read so far, with the speaker's name.
				Assert.Contains("m_LogObj(Clone)/m_Text: The banner of the Crimson Lancers flaps above the old bridge. You have answered their summons.", screens[0]);
				Assert.Contains("m_LogObj(Clone)/m_SpeakName: Aria", screens[0]);
				// Skip asks first, then ends the story: the first-read reward, then the main story select.
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Skip to the end of this story?", screens[1]);
				Assert.Contains("popups: PopupADVReward", screens[2]);
				Assert.Contains("menu: MainStorySelect", screens[3]);
				// The prologue read, chapter 1 can be opened now.
				Assert.Contains("m_ChapterText: Chapter 1: Crimson Lancers", screens[3]);
				Assert.Contains(101u, StoryPlayer.Ids(PlayerState.Read(game), "readStories"));
			}
		}

		// ---- rules ----

		[Fact]
		public void StoryWithVoicesNotDownloadedGoesThroughTheVoiceDownloadFirst()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Chapter 1's second episode is open; its voices (sound/voice/main/1/1/) are on the server only.
				PlayerState.Edit(game, u =>
				{
					u["readStories"] = new JsonArray(101, 111);
					u["openedStories"] = new JsonArray(111, 112);
				});
				game.Environment["LANG"] = "de_DE.UTF-8";
				string output = game.Run(GameProcess.Home + StoryPlayer.OpenMainStory +
					"tap m_StoryGroup1/m_LockSwitch/m_SwitchObjects0\nwait 2\nscreen\ntap m_BaseButtonContent\nwait 10\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);

				// The Download scene asks first, then downloads the voices and goes on to the story.
				Assert.Contains("DownloadScene/m_DownloadMenu", screens[0]);
				Assert.Contains("popups: PopupMultiSelect", screens[0]);
				Assert.Contains("StoryScene/m_Scenario/m_ComText/m_Label: Smoke rises from the hills", screens[1]);
				Assert.True(File.Exists(Path.Combine(game.PersistentDir, "data", "sound", "voice", "main", "1", "1", "main_u1_c1_s2.acb")));

				// The voices' download time was saved on a German device; after a change of the device's language, the
				// login (which deletes expired voices) still reaches the main menu.
				game.Environment["LANG"] = "en_US.UTF-8";
				Assert.Contains("menu: MainMenu", PlayerState.Screens(game.Run(GameProcess.Home + "screen\nquit\n"))[0]);
			}
		}

		[Fact]
		public void OpeningAStoryWithTooFewStonesShowsTheLackPopupAndOpensNothing()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				PlayerState.Edit(game, u =>
				{
					u["readStories"] = new JsonArray(101);
					u["freeStone"] = 2;
					u["payStone"] = 0;
				});
				string output = game.Run(GameProcess.Home + StoryPlayer.OpenMainStory +
					"tap m_StoryGroup0/m_LockSwitch/m_SwitchObjects1\nwait 1\n" + GameProcess.PopupButton("PopupUnlockStory", 0) + "wait 2\nscreen\nquit\n");
				string screen = PlayerState.Screens(output)[0];

				Assert.Contains("popups: PopupLackCube", screen);
				Assert.Contains("PopupLackCube(Clone)/m_Title: Open Story", screen);
				JsonObject user = PlayerState.Read(game);
				Assert.Empty(StoryPlayer.Ids(user, "openedStories"));
				Assert.Equal(2, user["freeStone"].GetValue<int>());
			}
		}

		//=====================================================================
		// The script parser (StoryMaster)
		//=====================================================================
		// StoryMaster's own split of a downloaded script into commands, as GetScenarioList hands it on.
		private static List<Scenario> Parse(string script)
		{
			StoryMaster master = new GameObject("StoryMaster").AddComponent<StoryMaster>();
			MethodInfo split = typeof(StoryMaster).GetMethod("Scenario_Split", BindingFlags.Instance | BindingFlags.NonPublic);
			return (List<Scenario>)split.Invoke(master, new object[] { script });
		}

		[Fact]
		public void ParserReadsCommandsWithParametersAndTextLinesUpToEnd()
		{
			List<Scenario> list = Parse(
				"[chara_new name=aria,storage=101]\r\n" +
				"[Chara_Show Name=\"Aria\", pos=3,wait=true]\n" +
				"[sepia_on]\n" +
				"  「Hello, <主人公>.¥nWe cross tonight.」\n" +
				"[end name=Fin]\n" +
				"end\n" +
				"[play_bgm storage=5]\n");

			Assert.Equal(new[] { "chara_new", "chara_show", "sepia_on", "text", "end" }, list.Select(s => s.title).ToArray());

			// Parameters split on ',' and the first '='; keys (and the command) lower case, values as written
			// without spaces or quotes.
			Assert.Equal("aria", list[0].param["name"]);
			Assert.Equal("101", list[0].param["storage"]);
			Assert.Equal("Aria", list[1].param["name"]);
			Assert.Equal("3", list[1].param["pos"]);
			Assert.Equal("true", list[1].param["wait"]);
			Assert.Empty(list[2].param);

			// A 「」 line is a text command; ¥n becomes a line break, spaces stay.
			Assert.Equal("Hello, <主人公>." + Environment.NewLine + "We cross tonight.", list[3].param["text"]);

			// "[end ...]" is the closing command; the bare end stops reading, so play_bgm after it is not read.
			Assert.Equal("Fin", list[4].param["name"]);
		}

		[Fact]
		public void ShippedScriptsUseOnlyCommandsTheStoryPlayerHas()
		{
			// The server stand-in's data, copied next to the test assembly by the build.
			string dir = Path.Combine(AppContext.BaseDirectory, "data", "files", "scenario");
			string[] files = Directory.GetFiles(dir, "*.txt");
			Assert.NotEmpty(files);
			foreach (string file in files)
			{
				List<Scenario> list = Parse(File.ReadAllText(file));
				Assert.NotEmpty(list);
				foreach (Scenario command in list)
				{
					// StoryScenario.Run sends each command to its method of that name.
					MethodInfo handler = typeof(StoryScenario).GetMethod(command.title, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
					Assert.True(handler != null, Path.GetFileName(file) + ": no command " + command.title);
				}
			}
		}
	}
}
