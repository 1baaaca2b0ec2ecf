// The option menu and its jobs: game settings, profile and rename, items, album, friends, credits, voices,
// help, SNS, data take-over: one test a job through the start, then the rules they rest on: the rename refusal, the
// follow states and the take-over round trip.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class OptionTests
	{
		// The option popup of the main menu, then its button (PopupOptionMain.eBUTTONID).
		private static string Option(int button) =>
			"tap m_InfoButtonGroup1\nwait 1\n" + GameProcess.PopupButton("PopupOptionMain", button) + "wait 2\n";

		/// <summary>
		/// Indexes into PopupOptionMain's button group, passed to Option, which turns them into
		/// PopupButton taps. The numbers left out of this list are not used here.
		/// </summary>
		private const int GameOption = 1, Profile = 2, ItemList = 4, Album = 5, Friend = 7, Credit = 8, Help = 10,
			DataTakeOver = 13, VoiceControl = 14, Sns = 15;

		// The registered player's record (not one of the server's other players) in the server stand-in's state.
		private static JsonObject Player(GameProcess game, string playerId = null)
		{
			// The state file is read again on every call, so a check made after a run sees what
			// that run wrote.
			JsonNode state = JsonNode.Parse(File.ReadAllText(Path.Combine(game.PersistentDir, "server_state.json")));
			// A user without an "npc" field counts as the player, because the null-conditional
			// gives null and null is not true. When playerId is given, that field must match as
			// well. If no user passes, First throws InvalidOperationException and the test fails
			// there.
			return state["users"].AsArray().Select(u => u.AsObject())
				.First(u => u["npc"]?.GetValue<bool>() != true && (playerId == null || u["playerId"].GetValue<string>() == playerId));
		}

		// ---- jobs ----

		[Fact]
		public void GameSettingsAreSavedAndKeptAfterARestart()
		{
			// Disposing the game deletes its temporary save folder, and the using block does that
			// even when an assertion throws.
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Music at 40 and no news from us, saved; the notice setting is the server's.
				string output = game.Run(GameProcess.Home + Option(GameOption) + "screen\n" +
					"type m_SldrPrmOrgn(Clone)[0]/m_Slider 40\ntype m_SldrFlgOrgn(Clone)[0]/m_Slider 0\n" +
					"tap m_ButonDecision\nwait 1\nquit\n");
				// Screens cuts the output at "> done" and keeps only the pieces that contain
				// "menu: ", so index 0 is this run's first screen command.
				Assert.Contains("m_SldrPrmOrgn(Clone)/m_TextTitle: Music", PlayerState.Screens(output)[0]);
				// This screen is printed before the sliders are typed into, so it shows the value
				// a new save starts with, not the 40 typed below.
				Assert.Contains("m_SldrPrmOrgn(Clone)/m_TextParcent: 100%", PlayerState.Screens(output)[0]);
				// The second slider, typed to 0, is stored by the server as receiveFlg once the
				// decision button is tapped.
				Assert.Equal(0, Player(game)["receiveFlg"].GetValue<int>());

				// After a restart the music slider starts at 40.
				output = game.Run(GameProcess.Home + Option(GameOption) + "screen\nquit\n");
				// This is a new process on the same save folder, so 40% can only come from what
				// the first run saved.
				string screen = PlayerState.Screens(output)[0];
				Assert.Contains("menu: OptionGameOption", screen);
				Assert.Contains("m_SldrPrmOrgn(Clone)/m_TextParcent: 40%", screen);
			}
		}

		[Fact]
		public void GameOptionPopupOfAStorySavesTheVolumes()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The first main story of the union, its menu, the options: music at 30, saved.
				string output = game.Run(GameProcess.Home + "tap m_MainMenuGroup0\nwait 2\ntap m_StoryMenuGroup0\nwait 2\n" +
					"tap m_ArmyGroup0\nwait 3\ntap m_StoryGroup0/m_LockSwitch/m_SwitchObjects0\nwait 4\n" +
					"tap StoryScenario.OnTouchTextEria\nwait 1\ntap StoryMenu.OnTouch\nwait 1\ntap StoryMenu.OnTouchOption\nwait 1\nscreen\n" +
					"type PopupGameOption(Clone)/m_SoundSliders0/m_Slider 30\n" + GameProcess.PopupButton("PopupGameOption", 1) + "wait 2\nscreen\nquit\n");
				// One screen is printed while the story's option popup is open, and one after its
				// button 1 is tapped.
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("popups: PopupGameOption", screens[0]);
				Assert.Contains("PopupGameOption(Clone)/m_SoundSliders0/m_TextTitle: Music", screens[0]);
				Assert.Contains("PopupGameOption(Clone)/m_EffectSlider/m_TextTitle: Battle effects", screens[0]);
				// The pattern is anchored at the end of the trimmed chunk, so it matches only when
				// nothing follows "popups:", meaning no popup is left open.
				Assert.Matches(@"popups:\s*$", screens[1].TrimEnd());

				// The game options after a restart: music at 30.
				output = game.Run(GameProcess.Home + Option(GameOption) + "screen\nquit\n");
				// The volume set in the story's popup is read back by the main option menu after a
				// restart, so both menus use the same stored setting.
				Assert.Contains("m_SldrPrmOrgn(Clone)/m_TextParcent: 30%", PlayerState.Screens(output)[0]);
			}
		}

		[Fact]
		public void ProfileShowsThePlayerAndRenamesIt()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The new user name is typed, then the value check is tapped before the change
				// button, as registration does before its OK.
				string output = game.Run(GameProcess.Home + Option(Profile) + "screen\n" +
					"type m_UserNameInput Bella\ntap ProfilePageMenu.OnUserNameValueCheck\ntap ProfilePageMenu.OnUserNameChangeBtn\nwait 1\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("menu: ProfilePageMenu", screens[0]);
				Assert.Contains("m_UserProfileUI/m_UserNameInput/m_TextComponent: Ann", screens[0]);
				Assert.Contains("m_UserProfileUI/m_UserNickNameInput/m_TextComponent: Annie", screens[0]);
				Assert.Contains("m_UserProfileUI/m_LastLoginLbl: Just now", screens[0]);
				Assert.Contains("PopupCommonConfirmMessage(Clone)/m_MessageLbl1: Your name has been changed.", screens[1]);
				Assert.Equal("Bella", Player(game)["userName"].GetValue<string>());
			}
		}

		[Fact]
		public void ItemListShowsTheStonesAndItemsHeld()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string screen = PlayerState.Screens(game.Run(GameProcess.Home + Option(ItemList) + "screen\nquit\n"))[0];
				Assert.Contains("menu: OptionItemList", screen);
				Assert.Contains("m_txtItemName: Stone ×50", screen);
				Assert.Contains("m_txtItemName: Story Key ×3", screen);
				Assert.Contains("m_txtItemInfo: Restores 10 BP.", screen);
			}
		}

		[Fact]
		public void AlbumGoesFromTheCharactersToTheCardsToTheCardDetail()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The roll of the union's characters; the next one (Bram, one card) and its card.
				string output = game.Run(GameProcess.Home + Option(Album) + "screen\ntap AlbumCharaRoll.Roll 1\nwait 1\n" +
					"tap AlbumCharaSelect.OnClickChara\nwait 3\nscreen\ntap CardInfo.OnClick\nwait 3\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("menu: AlbumCharaSelect", screens[0]);
				Assert.Contains("m_MoveObjects0/m_CharaName: Aria", screens[0]);
				Assert.Contains("m_MoveObjects1/m_CharaName: Bram", screens[0]);
				Assert.Contains("menu: AlbumCharaCardSelect", screens[1]);
				Assert.Contains("m_CharaCardList/m_PageMax: 1", screens[1]);
				Assert.Contains("menu: CardStatus", screens[2]);
				Assert.Contains("m_SkillNameLbl: Lance Charge", screens[2]);
			}
		}

		[Fact]
		public void FriendSearchFindsAPlayerByIdAndFollowsIt()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// The search runs twice. The first id matches nobody and gives an error popup,
				// which OnClickOk closes. The second id opens the result popup, where OnFollow is
				// tapped.
				string output = game.Run(GameProcess.Home + Option(Friend) + "tap m_OKButton\nwait 1\nscreen\n" +
					"tap FriendListMenu.OnUserSerach\nwait 2\n" +
					"type m_TextInputField 300009999\ntap FriendSearchMenu.OnValueChanged\ntap FriendSearchMenu.OnSearch\nwait 1\nscreen\n" +
					"tap PopupCommonConfirmMessage.OnClickOk\nwait 1\n" +
					"type m_TextInputField 300001001\ntap FriendSearchMenu.OnSearch\nwait 1\nscreen\n" +
					"tap PopupFriendSearchResult.OnFollow\nwait 1\nscreen\n" +
					"tap PopupCommonConfirmMessage.OnClickOk\nwait 1\n" + GameProcess.BackButton + "wait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("menu: FriendListMenu", screens[0]);
				Assert.Contains("m_FriendListEmptyLbl: You don't follow anyone yet.", screens[0]);
				// An id nobody has.
				Assert.Contains("m_MessageLbl1: No player has this ID.", screens[1]);
				// Another player's id: its card, then the follow.
				Assert.Contains("PopupFriendSearchResult(Clone)/m_UserNameLbl: Rowan", screens[2]);
				Assert.Contains("PopupFriendSearchResult(Clone)/m_UserLevelLbl: 12", screens[2]);
				Assert.Contains("m_MessageLbl1: You now follow Rowan.", screens[3]);
				// The list: Rowan followed (1 of 30).
				Assert.Contains("m_FollowList/m_ContentRect/m_FriendListRectItem(Clone)/m_UserNameLbl: Rowan", screens[4]);
				// The count shows followed players over the limit, here 1 of 30.
				Assert.Contains("m_FriendListCountDispLbl: 1/30", screens[4]);
			}
		}

		[Fact]
		public void CreditsShowTheStaffRoll()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string screen = PlayerState.Screens(game.Run(GameProcess.Home + Option(Credit) + "screen\nquit\n"))[0];
				Assert.Contains("menu: OptionCredit", screen);
				Assert.Contains("m_ItemOrigin(Clone)/m_txtCenter: Game", screen);
				// The C# literal "\\n" is a backslash followed by n, so the label must hold those
				// two characters and not a line break.
				Assert.Contains("m_ItemOrigin(Clone)/m_txtLeft: Planning and programming\\nArt and sound\\n", screen);
				Assert.Contains("m_ItemOrigin(Clone)/m_txtCenter: Thank you for playing!", screen);
			}
		}

		[Fact]
		public void VoiceDataOfTheMainStoriesIsDeleted()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Voices of union 1's and union 2's main stories downloaded before; union 1's button deletes its own.
				string[] voices = new[] { "1", "2" }.Select(u => Path.Combine(game.PersistentDir, "data", "sound", "voice", "main", u, "v.acb")).ToArray();
				foreach (string voice in voices)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(voice));
					File.WriteAllText(voice, "voice");
				}
				string output = game.Run(GameProcess.Home + Option(VoiceControl) + "tap VoiceMangeMenu.OnClickMainStory\nwait 2\n" +
					"tap m_ArmyGroup0\nwait 1\nscreen\ntap m_YesButton\nwait 2\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("PopupMultiSelect(Clone)/m_Text: Delete Crimson Lancers main story voices?", screens[0]);
				Assert.Contains("m_MessageLbl1: Deleted Crimson Lancers main story voices.", screens[1]);
				// Union 1's file is gone while union 2's stays, so the delete only touches the
				// union picked with m_ArmyGroup0.
				Assert.False(File.Exists(voices[0]));
				Assert.True(File.Exists(voices[1]));
			}
		}

		[Fact]
		public void AllEventStoryVoicesAreDeletedWhenOnlySomeAreDownloaded()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string voice = Path.Combine(game.PersistentDir, "data", "sound", "voice", "event", "1", "v.acb");
				Directory.CreateDirectory(Path.GetDirectoryName(voice));
				File.WriteAllText(voice, "voice");
				// Event 10, which the list doesn't show, has its voices recorded as downloaded.
				string dllist = Path.Combine(game.PersistentDir, "data", "dllist", "dllist.txt");
				// The entry is appended, so existing entries are kept. AppendAllText throws if the
				// dllist folder is missing, so this relies on registration having created it.
				File.AppendAllText(dllist, "{\"path\":\"sound/voice/event/10/v.acb\",\"file_version\":1}\n");
				string screen = PlayerState.Screens(game.Run(GameProcess.Home + Option(VoiceControl) + "tap VoiceMangeMenu.OnClickEventStory\nwait 3\n" +
					"tap EventStoryVoiceMenu.OnAllDelete\nwait 1\ntap m_YesButton\nwait 3\nscreen\nquit\n"))[0];
				Assert.Contains("m_MessageLbl1: Deleted all event story voices.", screen);
				Assert.False(File.Exists(voice));
				// Deleting all event voices removed event 1's file, but this record for event 10
				// stays in the download list.
				Assert.Contains("sound/voice/event/10/v.acb", File.ReadAllText(dllist));
			}
		}

		[Fact]
		public void HelpOpensTheHelpPage()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string screen = PlayerState.Screens(game.Run(GameProcess.Home + Option(Help) + "screen\nquit\n"))[0];
				Assert.Contains("PopupOptionHelp(Clone)/m_Title: Help", screen);
				// \S+ accepts any host before /webview/help/.
				Assert.Matches(@"webview: \S+/webview/help/", screen);
			}
		}

		[Fact]
		public void SharingOnceGivesTheShareReward()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// PopupOptionSns button 2 shares, and the second screen is taken before
				// PopupOptionSnsRecieved button 0 closes the thanks popup.
				string output = game.Run(GameProcess.Home + Option(Sns) + "screen\n" + GameProcess.PopupButton("PopupOptionSns", 2) + "wait 2\nscreen\n" +
					GameProcess.PopupButton("PopupOptionSnsRecieved", 0) + "wait 1\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("PopupOptionSns(Clone)/m_Texts1: Send on LINE", screens[0]);
				Assert.Contains("m_Contents(Clone)/m_Texts1: The first share brings you stones.", screens[0]);
				// The share goes through the device's app; then the reward is on its way.
				Assert.Contains("open url: https://line.me/R/msg/text/?", output);
				Assert.Contains("PopupOptionSnsRecieved(Clone)/m_TextMessage: Thank you for sharing!", screens[1]);
				JsonObject player = Player(game);
				Assert.True(player["snsRewardReceived"].GetValue<bool>());
				// The share reward is delivered to the present box.
				Assert.Contains(player["presents"].AsArray(), p => p["message"].GetValue<string>() == "Thank you for sharing!");
			}
		}

		[Fact]
		public void DataTakeOverSavesACodeAndLoadsThePlayerOnAnotherInstall()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string playerId = Player(game)["playerId"].GetValue<string>();
				string output = game.Run(GameProcess.Home + Option(DataTakeOver) + "tap PopupTakeOver.OnClickDataSet\nwait 2\nscreen\nquit\n");
				Assert.Contains("PopupTakeOverUserlink(Clone)/m_PlayerIDInputField/m_TextComponent: " + playerId, output);
				// The code is the run of non-space characters after the migration code label. If
				// the label is missing, Groups[1].Value is empty, and the next check passes only
				// if the stored code is empty too.
				string code = Regex.Match(output, @"m_MigrationCodeInputField/m_TextComponent: (\S+)").Groups[1].Value;
				Assert.Equal(code, Player(game)["takeOverCode"].GetValue<string>());

				// Another install: a save folder with only the server's state. The title's settings button loads the player
				// (the code typed in small letters), back on the title the player logs in.
				foreach (string dir in Directory.GetDirectories(game.PersistentDir))
				{
					// Every subfolder and PlayerPrefs.json are removed, which leaves no local
					// player. The top-level files, among them server_state.json, stay, so the
					// server still knows the player.
					Directory.Delete(dir, true);
				}
				File.Delete(Path.Combine(game.PersistentDir, "PlayerPrefs.json"));
				// The code is typed in small letters, so the load must accept it whatever its
				// case.
				output = game.Run("wait 5\nscreen\ntap TitleMenu.OnClickSettings\nwait 1\ntype m_PlayerIDInputField " + playerId + "\n" +
					"type m_MigrationCodeInputField " + code.ToLowerInvariant() + "\ntap PopupTakeOverDatalink.OnValueChanged\n" +
					"tap PopupTakeOverDatalink.OnClickDatalink\nwait 2\nscreen\ntap PopupCommonConfirmMessage.OnClickOk\nwait 3\nscreen\n" +
					"tap TitleMenu.OnClickGameStart\nwait 20\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				// Before loading, the title shows no user id, which shows the install holds no
				// player yet.
				Assert.DoesNotContain("m_UserIdLbl", screens[0]);
				Assert.Contains("m_Title: 繼承資料完畢", screens[1]);
				Assert.Contains("TitleMenu/m_UserIdLbl: UseID=" + playerId, screens[2]);
				Assert.Contains("menu: MainMenu", screens[3]);
				// Once used, the code is cleared on the server.
				Assert.Equal("", Player(game)["takeOverCode"].GetValue<string>());
			}
		}

		// ---- rules ----

		[Fact]
		public void RenameIsRefusedForAnEmptyNicknameByTheGameAndForAnNgWordByTheServer()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// A "type" command with no text after the field name empties the nickname field
				// before the change is tapped.
				string output = game.Run(GameProcess.Home + Option(Profile) +
					"type m_UserNickNameInput\ntap ProfilePageMenu.OnUserNickNameChangeBtn\nwait 1\nscreen\n" +
					"tap PopupCommonConfirmMessage.OnClickOk\nwait 1\n" +
					"type m_UserNickNameInput admin\ntap ProfilePageMenu.OnUserNickNameChangeBtn\nwait 1\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				// The empty nickname never reaches the server.
				Assert.Contains("m_MessageLbl1: Please enter 1 to 6 characters.", screens[0]);
				// The NG word is refused by the server, with its popup.
				Assert.Contains("This nickname can't be used. Please choose another one.", screens[1]);
				// After both refusals the server still holds the registered nickname.
				Assert.Equal("Annie", Player(game)["nickName"].GetValue<string>());
			}
		}

		[Fact]
		public void FollowStatesGoFromMutualToFollowerToNoneOnTheProfilePage()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// Following one of the server's players, who follows back: mutual.
				game.Run(GameProcess.Home + Option(Friend) + "tap m_OKButton\nwait 1\ntap FriendListMenu.OnUserSerach\nwait 2\n" +
					"type m_TextInputField 300001001\ntap FriendSearchMenu.OnSearch\nwait 1\ntap PopupFriendSearchResult.OnFollow\nwait 1\nquit\n");
				// The search used 300001001, while the follows array stores 1001 for the same
				// player.
				uint rowan = 1001;
				Assert.Contains(Player(game)["follows"].AsArray(), f => f.GetValue<uint>() == rowan);

				// Its page from the list: unfollow (still a follower), then remove it as a follower (no link left).
				string output = game.Run(GameProcess.Home + Option(Friend) + "tap FriendListItem.OnClickItem\nwait 2\nscreen\n" +
					"tap ProfilePageMenu.OnFollowAndRelease\nwait 1\ntap PopupCommonConfirmMessage.OnClickOk\nwait 1\nscreen\n" +
					"tap ProfilePageMenu.OnFollowerRelease\nwait 1\nscreen\ntap PopupCommonConfirmMessage.OnClickYes\nwait 1\nscreen\n" +
					"tap PopupCommonConfirmMessage.OnClickOk\nwait 1\nscreen\nquit\n");
				// The five screens are taken in order: the profile, after the unfollow, the
				// remove-follower question, its result, and after OnClickOk.
				string[] screens = PlayerState.Screens(output);
				// Mutual: unfollow and remove follower.
				Assert.Contains("m_FriendProfileUI/m_UserNameLbl: Rowan", screens[0]);
				Assert.Contains("m_FriendProfileUI/m_Labels0: Unfollow", screens[0]);
				Assert.Contains("m_FriendProfileUI/m_Labels2: Remove follower", screens[0]);
				// Follower only: follow and remove follower.
				Assert.Contains("m_FriendProfileUI/m_Labels0: Follow", screens[1]);
				Assert.Contains("m_FriendProfileUI/m_Labels2: Remove follower", screens[1]);
				// The message starts with a literal backslash and n.
				Assert.Contains("m_MessageLbl1: \\nRemove Rowan from your followers?", screens[2]);
				Assert.Contains("m_MessageLbl1: Rowan no longer follows you.", screens[3]);
				// None: only follow.
				Assert.Contains("m_FriendProfileUI/m_Labels1: Follow", screens[4]);
				// Following is gone on the server as well as in the labels.
				Assert.Empty(Player(game)["follows"].AsArray());
			}
		}

		[Fact]
		public void ATakeOverCodeIsUsedOnceAndTheOldInstallNoLongerLogsIn()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				string playerId = Player(game)["playerId"].GetValue<string>();
				// A first run makes the code and reads it from the printed input field, using the
				// same pattern as the round-trip test.
				string code = Regex.Match(game.Run(GameProcess.Home + Option(DataTakeOver) + "tap PopupTakeOver.OnClickDataSet\nwait 2\nscreen\nquit\n"),
					@"m_MigrationCodeInputField/m_TextComponent: (\S+)").Groups[1].Value;
				string load = "wait 5\ntap TitleMenu.OnClickSettings\nwait 1\ntype m_PlayerIDInputField " + playerId + "\n" +
					"type m_MigrationCodeInputField " + code + "\ntap PopupTakeOverDatalink.OnValueChanged\n" +
					"tap PopupTakeOverDatalink.OnClickDatalink\nwait 2\nscreen\nquit\n";
				// The player's save on this install before the take-over.
				string document = Path.Combine(game.PersistentDir, "document");
				// The local save files and their bytes are kept so the old install can be put back
				// after the load.
				string[] oldSave = Directory.GetFiles(document);
				byte[][] oldBytes = oldSave.Select(File.ReadAllBytes).ToArray();

				// Loaded (here, on the same install): a new login hash, the code used up.
				string hash = Player(game)["loginHash"].GetValue<string>();
				// The load runs on this same install. The server then gives a new login hash and
				// clears the code.
				game.Run(load);
				Assert.NotEqual(hash, Player(game)["loginHash"].GetValue<string>());
				Assert.Equal("", Player(game)["takeOverCode"].GetValue<string>());

				// The old save logs in no more.
				for (int i = 0; i < oldSave.Length; i++)
				{
					// Writing back the old bytes restores the pre-load save, which still holds the
					// old login data. Any file the load added beyond these is left in place.
					File.WriteAllBytes(oldSave[i], oldBytes[i]);
				}
				string output = game.Run(GameProcess.LoginCommands + "wait 10\nscreen\nquit\n");
				// The login is refused because the save's data no longer matches the server's new
				// hash.
				Assert.Contains("The login data does not match.", PlayerState.Screens(output)[0]);

				// The same code a second time is refused.
				output = game.Run(load);
				// The second load fails because the server cleared the code after its first use.
				Assert.Contains("The player ID or the take-over code is wrong.", PlayerState.Screens(output)[0]);
			}
		}
	}
}
