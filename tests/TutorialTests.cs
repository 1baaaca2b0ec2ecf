// The first tutorial, from registration to the main menu, and the later hint dialogs. One test of the
// whole tutorial through the start (GameProcess), then the rules it rests on: only the checkpoint steps are
// recorded on the server (TutorialManager.SetFirstProgress posts ids ending in "01", and only when asked to),
// the union chosen decides the cards drawn, a restart resumes at the recorded step, and a later hint dialog,
// once seen, stays seen.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class TutorialTests
	{
		// Registration; the opening movie and the first download run by themselves, then the union select opens
		// with its description.
		private static readonly string Register = GameProcess.RegisterCommands("Ann", "Ann") + "wait 20\n";

		// The union select's two description pages, then the union of that tab (0 = the first) confirmed on its page
		// (the second page item once the tab moved the pages): the tutorial gacha draws.
		private static string ChooseUnion(int tab) =>
			"tap m_OKButton\nwait 1\ntap m_OKButton\nwait 1\n" +
			(tab > 0 ? "tap m_Icon(Clone)[" + tab + "]/m_Button\nwait 2\n" : "") +
			"tap m_SelectItem(Clone)[" + (tab > 0 ? 1 : 0) + "]/MenuUnionSelectItem.OnClickButton\nwait 1\n" + GameProcess.PopupButton("PopupUnionSelect", 1) + "wait 11\n";

		// The draw's animation skipped (its skip button) to the result list of the cards drawn.
		private const string SkipGachaAnimation = "tap GachaResultAnimation.OnGachaSkip\nwait 5\n";

		// The rest of the tutorial from the gacha result: its OK and description, story 0-1 read to its reward,
		// the second download; the interview (card, status, crystal transfer of all ten red crystals, mix, its
		// story, the bonus popup); the battle (stage, helper, unit, the wave reward, the heal asked for at wave 2
		// accepted, the result's level-up and mission panels); the story select (a key opens the union's next
		// story); the credits from the option popup and the closing explanation. Then the login routes to the
		// beginner missions, whose explanation is seen; leaving them runs the last short download and the login
		// lands on the main menu.
		private static readonly string RestOfTheTutorial =
			"tap m_OkButton\nwait 1\ntap m_OKButton\nwait 8\n" +
			StoryPlayer.Taps(12) +
			"wait 3\ntap PopupADVReward.OnEnter\nwait 10\ntap m_BaseButtonContent\nwait 20\n" +
			"tap m_OKButton\nwait 1\ntap m_MainMenuGroup2\nwait 10\n" +
			"tap m_OKButton\nwait 1\ntap CardGridItem.OnItemTap\nwait 8\n" +
			"tap m_OKButton\nwait 1\ntap SkinShipCardStatusMenu.OnSkinShip\nwait 8\n" +
			"tap m_OKButton\nwait 1\ntap m_TransferPefumeItems0/SkinShipTransferPerfumeItem.OnTransfer\nwait 1\n" +
			string.Concat(Enumerable.Repeat("tap m_CountUpButton\n", 10)) +
			"tap PopupTransferPerfumeSlider.OnEnter\nwait 2\ntap m_MixButton\nwait 5\n" +
			StoryPlayer.Taps(6) +
			"wait 10\ntap PopupSkinShipParamUpResult.ClosePopup\nwait 2\ntap m_OKButton\nwait 8\n" +
			"tap m_OKButton\nwait 1\ntap m_MainButton\nwait 8\n" +
			"tap m_OKButton\nwait 1\ntap m_QuestGroup/m_Button0\nwait 5\n" +
			"tap m_OKButton\nwait 1\ntap m_HelperPref(Clone)[0]\nwait 3\n" +
			"tap m_OKButton\nwait 1\ntap PopupTroopSelect.OnGoBattle\nwait 16\n" +
			"tap m_OKButton\nwait 1\ntap BattleResultWaveEnd.OnOK\nwait 17\n" +
			"tap BattleCutInHeal.OnTap\nwait 1\ntap BattleCutInHeal.LongPress\nwait 1\ntap m_OKButton\nwait 3\ntap BattleCutInHeal.OnTap\nwait 33\n" +
			"tap m_OKButton\n" + string.Concat(Enumerable.Repeat("wait 2\ntap BattleResultManager.OnTap\n", 3)) +
			"wait 2\ntap m_OKButton\nwait 2\ntap BattleResultManager.OnTap\nwait 10\n" +
			"tap m_OKButton\nwait 1\ntap m_StoryMenuGroup0\nwait 8\n" +
			"tap m_OKButton\nwait 1\ntap m_ArmyGroup0\nwait 8\n" +
			"tap m_OKButton\nwait 1\ntap m_StoryGroup0/m_LockSwitch/m_SwitchObjects1\nwait 3\n" + GameProcess.PopupButton("PopupUnlockStory", 1) + "wait 5\n" +
			"tap m_OKButton\nwait 8\n" +
			"tap m_OKButton\nwait 1\ntap m_InfoButtonGroup1\nwait 3\n" +
			"tap m_OKButton\nwait 1\n" + GameProcess.PopupButton("PopupOptionMain", 8) + "wait 8\n" +
			"tap m_OKButton\nwait 5\ntap m_OKButton\nwait 10\n" +
			"tap m_OKButton\nwait 2\nback\nwait 20\ntap m_BaseButtonContent\nwait 20\n";

		// Login of a registered player (the tutorial goes on at the step the server recorded).
		private const string Login = "wait 5\ntap TitleMenu.OnClickGameStart\nwait 10\n";

		// The rest of the tutorial up to and with these commands.
		private static string TutorialThrough(string commands) =>
			RestOfTheTutorial.Substring(0, RestOfTheTutorial.IndexOf(commands) + commands.Length);

		// The tutorial step the server has recorded for the player.
		private static int RecordedStep(GameProcess game) => PlayerState.Read(game)["tutorialProgress"].GetValue<int>();

		// ---- job ----

		[Fact]
		public void FromRegistrationTheTutorialLeadsToTheMainMenu()
		{
			using (var game = new GameProcess())
			{
				string output = game.Run(Register + "screen\n" + ChooseUnion(0) + SkipGachaAnimation + "screen\n" +
					RestOfTheTutorial + "screen\nquit\n", 300);
				string[] screens = PlayerState.Screens(output);

				// No step missed its button.
				Assert.DoesNotContain("\n! ", output);
				Assert.Contains("menu: MenuUnionSelect", screens[0]);
				Assert.Contains("PopupDescription(Clone)/m_TitleText: Choose your union(1/2)", screens[0]);
				// The Crimson Lancers' three members drawn.
				Assert.Contains("menu: GachaResult", screens[1]);
				Assert.Contains("m_ShortTypeCardNameLbl: Aria", screens[1]);
				Assert.Contains("m_ShortTypeCardNameLbl: Bram", screens[1]);

				// The tutorial is over: the main menu (its news of the session on top), the player at level 2 from
				// the tutorial battle, and the server has the tutorial ended.
				Assert.Contains("menu: MainMenu", screens[2]);
				Assert.Contains("popups: PopupNews", screens[2]);
				Assert.Contains("m_MainMenuHeader/m_Levellbl: 2", screens[2]);
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(999999, player["tutorialProgress"].GetValue<int>());
				Assert.True(player["beginnerMissionExplained"].GetValue<bool>());
			}
		}
		// ---- rules ----

		[Fact]
		public void OnlyCheckpointStepsAreRecordedAndARestartGoesBackToTheLastOne()
		{
			using (var game = new GameProcess())
			{
				// The union chosen and drawn: the client is at the gacha result's step (202002), but the gacha step
				// (202001) is set without posting and 202002 is not a checkpoint, so the server has the union
				// select's start (201001).
				string output = game.Run(Register + ChooseUnion(0) + SkipGachaAnimation + "screen\nquit\n");
				Assert.Contains("m_ShortTypeCardNameLbl: Aria", PlayerState.Screens(output)[0]);
				Assert.Equal(201001, RecordedStep(game));

				// Started again, the tutorial goes on from there: the union select once more. Another union chosen,
				// its members are drawn instead.
				output = game.Run(Login + "wait 5\nscreen\n" + ChooseUnion(1) + SkipGachaAnimation + "screen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("menu: MenuUnionSelect", screens[0]);
				Assert.Contains("PopupDescription(Clone)/m_TitleText: Choose your union(1/2)", screens[0]);
				Assert.Contains("menu: GachaResult", screens[1]);
				Assert.Contains("m_ShortTypeCardNameLbl: Celia", screens[1]);
				Assert.DoesNotContain("m_ShortTypeCardNameLbl: Aria", screens[1]);
				JsonObject player = PlayerState.Read(game);
				Assert.Equal(2, player["unionId"].GetValue<int>());
				Assert.All(player["cards"].AsArray(), c => Assert.StartsWith("2", c["mstCardId"].GetValue<long>().ToString()));
			}
		}

		[Fact]
		public void TheSixthUnionCanBeChosen()
		{
			using (var game = new GameProcess())
			{
				// The sixth tab's page and the confirmation name the union; its members are drawn and its first story
				// begins.
				string output = game.Run(Register + ChooseUnion(5).Replace("tap PopupUnionSelect", "screen\ntap PopupUnionSelect") +
					SkipGachaAnimation + "screen\ntap m_OkButton\nwait 1\ntap m_OKButton\nwait 8\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("m_SelectItem(Clone)/m_ArmyNameText: Silver Mariners", screens[0]);
				Assert.Contains("PopupUnionSelect(Clone)/m_UnionText: Silver Mariners", screens[0]);
				Assert.Contains("m_ShortTypeCardNameLbl: Kaia", screens[1]);
				Assert.Contains("m_ShortTypeCardNameLbl: Lorcan", screens[1]);
				Assert.Contains("m_ComText/m_Label: The banner of the Silver Mariners", screens[2]);
				Assert.Equal(6, PlayerState.Read(game)["unionId"].GetValue<int>());
			}
		}

		[Fact]
		public void ARestartDuringTheInterviewStoryGoesOnFromItsBonus()
		{
			using (var game = new GameProcess())
			{
				// Out in the interview's story: the interview is made and the server has the story's start (303001).
				string toStory = TutorialThrough("tap m_MixButton\nwait 5\n");
				game.Run(Register + ChooseUnion(0) + SkipGachaAnimation + toStory + "quit\n", 300);
				Assert.Equal(303001, RecordedStep(game));
				string cards = PlayerState.Read(game)["cards"].ToJsonString();

				// Started again, the story is shown again and then the bonus the interview gave; its close leads on to
				// the next explanation. Nothing is given twice.
				string output = game.Run(Login + "wait 5\n" + StoryPlayer.Taps(6) +
					"wait 10\nscreen\ntap PopupSkinShipParamUpResult.ClosePopup\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("PopupSkinShipParamUpResult(Clone)/m_MessageLbl: HP Up", screens[0]);
				Assert.Contains("PopupDescription(Clone)/m_TitleText: A closer bond", screens[1]);
				Assert.Equal(cards, PlayerState.Read(game)["cards"].ToJsonString());
			}
		}

		[Fact]
		public void ARestartDuringTheTutorialBattleStartsTheBattleAgain()
		{
			using (var game = new GameProcess())
			{
				// Into the battle and out in its first wave: the server has the battle's start (404001).
				string toBattle = TutorialThrough("tap PopupTroopSelect.OnGoBattle\n");
				game.Run(Register + ChooseUnion(0) + SkipGachaAnimation + toBattle + "wait 5\nquit\n", 300);
				Assert.Equal(404001, RecordedStep(game));

				// Started again, the tutorial makes the battle anew (with the first unit, no helper) and it begins.
				string output = game.Run(Login + "wait 5\nscreen\nquit\n");
				string screen = PlayerState.Screens(output)[0];
				Assert.Contains("BattleManager/m_BattleUIMgr/m_EnemyInfoText: Old Bridge", screen);
				Assert.Contains("m_WaveNoText: 1/2", screen);
				Assert.Equal(404001, RecordedStep(game));
			}
		}

		[Fact]
		public void ALaterHintDialogSeenOnceIsNotShownAgain()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The friend list's hint on the first visit; its OK records it (tutorial/dialogProgress).
				string Friends = GameProcess.Home +
					"tap m_InfoButtonGroup1\nwait 1\n" + GameProcess.PopupButton("PopupOptionMain", 7) + "wait 2\nscreen\n";
				string output = game.Run(Friends + "tap m_OKButton\nwait 1\nquit\n");
				Assert.Contains("menu: FriendListMenu", PlayerState.Screens(output)[0]);
				Assert.Contains("PopupDescription(Clone)/m_TitleText: Friends", PlayerState.Screens(output)[0]);
				Assert.True(PlayerState.Read(game)["dialogProgress"][(int)TutorialManager.eSecondProgress.Friend].GetValue<bool>());

				// The next visit, after a restart, goes straight to the list.
				output = game.Run(Friends + "quit\n");
				Assert.Contains("menu: FriendListMenu", PlayerState.Screens(output)[0]);
				Assert.DoesNotContain("PopupDescription", PlayerState.Screens(output)[0]);
			}
		}
	}
}
