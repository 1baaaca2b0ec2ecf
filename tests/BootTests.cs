// Registration, data download, login, main menu, in-review check, server errors: one test a job through
// the start, then the rules they rest on, through the game's own code (the server stand-in is the one the start uses).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		// ---- jobs ----

		[Fact]
		public void TitleScreenShowsAppVersionAndTakesTheStartTap()
		{
			using (var game = new GameProcess())
			{
				string output = game.Run("wait 5\nscreen\ntap TitleMenu.OnClickGameStart\nwait 1\nscreen\nquit\n");
				string[] screens = output.Split("> done");

				// The first screen: the title with its app version, no popup in the way of the start prompt.
				string title = screens[1];
				Assert.Contains("TitleMenu/m_AppVersionLbl: APPver=1.0.0", title);
				Assert.Contains("menu: TitleMenu", title);
				Assert.Matches(@"popups:\s*$", title.TrimEnd());
				Assert.DoesNotContain("m_UserIdLbl", title);

				// The start prompt answers: a new player (no account) is shown the terms of service.
				Assert.Contains("popups: PopupTermsOfService", screens[4]);
			}
		}

		[Fact]
		public void RegistrationRefusesAnEmptyNameThenSavesTheAccountAndBeginsTheTutorial()
		{
			using (var game = new GameProcess())
			{
				string output = game.Run(
					"wait 5\ntap TitleMenu.OnClickGameStart\nwait 1\n" +
					"tap PopupTermsOfService.OnCheckBoxClick\ntap PopupTermsOfService.OnYesClick\nwait 1\n" +
					// Empty names: the popup keeps its OK button off.
					"tap PopupUserRegist.OnValueChanged\ntap m_OkBtnComponent\n" +
					"type m_UserNameInputField Ann\ntype m_NickNameInputField Annie\ntap PopupUserRegist.OnValueChanged\ntap PopupUserRegist.OnEnter\nwait 3\nscreen\n" +
					"tap m_BaseButtonContent\nwait 15\nscreen\nquit\n");

				Assert.Contains("! m_OkBtnComponent is not interactable", output);
				string[] screens = output.Split("> done").Where(s => s.Contains("menu: ")).ToArray();
				// Registered: the short download's start popup.
				Assert.Contains("popups: PopupMultiSelect", screens[0]);
				// The three save files, then after the download the first tutorial: its opening movie, then the union choice.
				Assert.True(File.Exists(Path.Combine(game.PersistentDir, "document", "senbura.sav")));
				Assert.True(File.Exists(Path.Combine(game.PersistentDir, "document", "senbura_usr.sav")));
				Assert.True(File.Exists(Path.Combine(game.PersistentDir, "backup", "senbura_backup_usr.sav")));
				Assert.Matches("menu: (MenuMovie|MenuUnionSelect)", screens[1]);
				JsonNode user = Player(game);
				Assert.Equal("Ann", (string)user["userName"]);
				Assert.Equal("Annie", (string)user["nickName"]);
			}
		}

		[Fact]
		public void DownloadFetchesNothingNewOnASecondRunAndEverythingAfterRepair()
		{
			using (GameProcess game = GameProcess.WithFinishedPlayer())
			{
				string master = Path.Combine(game.PersistentDir, "data", "master", "card", "mst_card.json");
				DateTime fetched = File.GetLastWriteTimeUtc(master);
				string dllist = Path.Combine(game.PersistentDir, "data", "dllist", "dllist.txt");
				int files = File.ReadAllLines(dllist).Count(l => l.Length > 0);
				// The last line written was cut short (the app was stopped while it wrote).
				File.AppendAllText(dllist, "{\"path\":\"master/card/mst_ca");

				// The server says the player's data is older than its own: login goes by the download scene, which
				// compares the list with dllist.txt (written by the first run, its cut line skipped) and fetches nothing.
				EditState(game, state => PlayerIn(state)["downloadVersion"] = 1);
				string output = game.Run(GameProcess.LoginCommands + "tap m_BaseButtonContent\nwait 5\nscreen\nquit\n");
				Assert.Contains("menu: MainMenu", output);
				Assert.Contains("ローカルファイル差分チェック後のダウンロード実施数 : 0", game.ErrorOutput);
				Assert.Equal(fetched, File.GetLastWriteTimeUtc(master));

				// The title's repair button: confirm, and every file is fetched again before the login.
				output = game.Run("wait 5\ntap TitleMenu.OnClickRepair\nwait 1\ntap PopupDataConfirm.OnClickYes\nwait 3\ntap m_BaseButtonContent\nwait 20\nscreen\nquit\n");
				Assert.Contains("ローカルファイル差分チェック後のダウンロード実施数 : " + files, game.ErrorOutput);
				Assert.NotEqual(fetched, File.GetLastWriteTimeUtc(master));
				Assert.Contains("menu: MainMenu", output);
			}
		}

		[Fact]
		public void FinishedPlayerLogsInToTheMainMenuWithNameAndCounts()
		{
			using (GameProcess game = GameProcess.WithFinishedPlayer())
			{
				string output = game.Run(GameProcess.Home + "screen\nquit\n");
				string home = output.Split("> done").Last(s => s.Contains("menu: "));
				JsonNode user = Player(game);

				Assert.Contains("menu: MainMenu", home);
				Assert.Matches(@"m_CommanderSet/m_CommanderSeriflbl: .*Annie", home);
				Assert.Contains("m_MainMenuHeader/m_Levellbl: " + (int)user["level"], home);
				Assert.Contains("m_MainMenuHeader/m_StoneItemLbl: " + ((int)user["freeStone"] + (int)user["payStone"]), home);
				Assert.Matches(@"m_MainMenuHeader/m_Bplbl2: \d+", home);
				Assert.Contains("m_MissionBadgeNum:", home);
			}
		}

		[Fact]
		public void MainMenuButtonsOpenTheirMenusAndPopups()
		{
			using (GameProcess game = GameProcess.WithFinishedPlayer())
			{
				// Menus: each tap, then the header's home button. Popups: each tap, then back.
				string[] menus = { "m_MainMenuGroup0", "m_MainMenuGroup1", "m_MainMenuGroup2", "m_MainMenuGroup3", "m_InfoButtonGroup0",
					"m_InfoButtonGroup2", "m_InfoButtonGroup3", "m_InfoButtonGroup5" };
				string[] popups = { "m_InfoButtonGroup1", "m_InfoButtonGroup4", "m_InfoButtonGroup6", "MainMenu.OnClickBPPlus" };
				string commands = GameProcess.Home;
				foreach (string button in popups)
				{
					commands += "tap " + button + "\nwait 1\nscreen\nback\nwait 1\n";
				}
				foreach (string button in menus)
				{
					commands += "tap " + button + "\nwait 1\nscreen\n" + GameProcess.HomeButton + "wait 1\n";
				}
				string[] screens = game.Run(commands + "quit\n").Split("> done").Where(s => s.Contains("menu: ")).ToArray();

				string[] opened = { "popups: PopupOptionMain", "popups: PopupNews", "popups: FTWebview", "popups: PopupRecovery",
					"menu: StoryMenuSelect", "menu: GachaMenu", "menu: CardSelectBase", "menu: MenuBattleSelect", "menu: UnitEdit",
					"menu: PresentBoxMenu", "menu: MissionMenuBeginner", "menu: MenuStoryCorrelation" };
				Assert.Equal(opened.Length, screens.Length);
				for (int i = 0; i < opened.Length; i++)
				{
					Assert.Contains(opened[i], screens[i]);
				}
			}
		}

		[Fact]
		public void InReviewServerCodeLetsCheckInReviewDecideTheServer()
		{
			using (var game = new GameProcess())
			{
				game.Arguments.Add("--server-cd");
				game.Arguments.Add("InReview");
				Directory.CreateDirectory(game.PersistentDir);

				// This app version is the one in review: the in-review server, whose title has no contact button.
				File.WriteAllText(Path.Combine(game.PersistentDir, "server_state.json"), "{ \"reviewAppVersion\": \"1.0.0\" }");
				string output = game.Run("wait 5\nscreen\ntap m_ContactBtn\nquit\n");
				Assert.Contains("menu: TitleMenu", output);
				Assert.Contains("! no active object m_ContactBtn", output);

				// Another version is in review: this one is released, the title has its contact button.
				EditState(game, state => state["reviewAppVersion"] = "9.9.9");
				output = game.Run("wait 5\ntap m_ContactBtn\nquit\n");
				Assert.DoesNotContain("m_ContactBtn", output);
			}
		}

		[Fact]
		public void ServerErrorCodeShowsTheServersPopupAndStaysOnTitle()
		{
			using (var game = new GameProcess())
			{
				// A user name with a word the server refuses: code 100 and its popup.
				string register = GameProcess.RegisterCommands("admin", "Annie");
				string output = game.Run(register.Substring(0, register.IndexOf("tap m_BaseButtonContent")) +
					"screen\ntap m_BaseButtonContent\nwait 1\nscreen\nquit\n");
				string[] screens = output.Split("> done").Where(s => s.Contains("menu: ")).ToArray();
				Assert.Contains("PopupAlert(Clone)/m_Title: Registration", screens[0]);
				Assert.Contains("PopupAlert(Clone)/m_Text: This user name can't be used. Please choose another one.", screens[0]);
				Assert.Contains("menu: TitleMenu", screens[1]);
				Assert.Matches(@"popups:\s*$", screens[1].TrimEnd());
				Assert.False(File.Exists(Path.Combine(game.PersistentDir, "document", "senbura_usr.sav")));
			}
		}

		[Fact]
		public void MaintenanceShowsItsPopupAndReturnsToTitle()
		{
			using (GameProcess game = GameProcess.WithFinishedPlayer())
			{
				EditState(game, state => state["maintenance"] = new JsonObject { ["on"] = true, ["title"] = "Maintenance", ["message"] = "Back at noon." });
				string output = game.Run(GameProcess.LoginCommands + "screen\ntap m_BaseButtonContent\nwait 5\nscreen\nquit\n");
				string[] screens = output.Split("> done").Where(s => s.Contains("menu: ")).ToArray();
				Assert.Contains("PopupAlert(Clone)/m_Title: Maintenance", screens[0]);
				Assert.Contains("PopupAlert(Clone)/m_Text: Back at noon.", screens[0]);
				Assert.Contains("menu: TitleMenu", screens[1]);
				Assert.Contains("TitleMenu/m_UserIdLbl: UseID=", screens[1]);
				Assert.Matches(@"popups:\s*$", screens[1].TrimEnd());
			}
		}

		// ---- rules ----

		[Fact]
		public void RequestEncodedByTheGameIsAcceptedAndATamperedOneRefused()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			try
			{
				using (var server = new GameServer.StandInServer(dir))
				using (var client = new HttpClient())
				{
					server.Start();
					var hash = new Hashtable { ["userID"] = 0, ["appVersion"] = "1.0.0", ["deviceCode"] = 2 };
					string values = string.Concat(hash.Values.Cast<object>());
					MethodInfo createParameter = typeof(Server).GetMethod("CreateParameter", BindingFlags.NonPublic | BindingFlags.Static);
					string p = (string)createParameter.Invoke(null, new object[] { hash });

					// As Server.Request sends it: p, and h = MD5 of the values in the same order.
					DataBase accepted = Post(client, server.BaseUrl, p, Util.GetMD5Hash(values));
					Assert.Equal(0, accepted.getValue<int>("code"));
					Assert.Equal(2u, new DataBase(accepted.getValue<object>("result")).getValue<uint>("in_review_status"));

					// A value changed in p after its hash was made: refused (code 10) with a popup for the player.
					string plain = System.Text.Encoding.UTF8.GetString(Util.DecryptAESByte(Convert.FromBase64String(p)));
					string tampered = Util.EncryptAES(plain.Replace("1.0.0", "1.0.1"));
					DataBase refused = Post(client, server.BaseUrl, tampered, Util.GetMD5Hash(values.Replace("1.0.0", "1.0.1")));
					Assert.Equal(10, refused.getValue<int>("code"));
					var popup = new DataBase(new DataBase(refused.getValue<object>("result")).getValue<object>("popupData"));
					Assert.False(string.IsNullOrEmpty(popup.getValue<string>("message")));
					Assert.False(string.IsNullOrEmpty(popup.getValue<string>("rightBtnName")));
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void DataBaseReadsTheServersValues()
		{
			var data = new DataBase(MiniJSON.Json.Deserialize(
				"{\"id\":7,\"flag\":1,\"text\":\"2\",\"time\":\"2024-01-02 03:04:05\",\"codes\":\"1,0,,1\",\"off\":\"0\",\"none\":null}"));

			Assert.Equal(7u, data.getValue<uint>("id"));
			Assert.True(data.getBool("flag"));
			Assert.False(data.getBool("off"));
			Assert.False(data.getBool("missing"));
			Assert.Equal(2, data.getValue<int>("text"));
			Assert.Equal("7", data.getValue<string>("id"));
			Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), data.getValue<DateTime>("time"));
			Assert.Equal(new List<bool> { true, false, true }, data.GetCodesBool("codes"));
			Assert.Equal(0, data.getValue<int>("none"));
		}

		[Fact]
		public void DownloadListKeepsOnlyNewAndChangedFiles()
		{
			var manager = new DownloadManager();
			manager.SetLocalList(new Dictionary<string, object>
			{
				["master/a.json"] = new Dictionary<string, object> { ["path"] = "master/a.json", ["file_version"] = 5L },
				["master/b.json"] = new Dictionary<string, object> { ["path"] = "master/b.json", ["file_version"] = 5L },
			});
			var fromServer = new List<object>
			{
				new Dictionary<string, object> { ["path"] = "master/a.json", ["file_version"] = 5L },
				new Dictionary<string, object> { ["path"] = "master/b.json", ["file_version"] = 4L },
				new Dictionary<string, object> { ["path"] = "text/c.csv", ["file_version"] = 1L },
				new Dictionary<string, object> { ["file_version"] = 1L },
			};

			List<string> fetched = manager.CheckDownloadList(fromServer).Cast<Dictionary<string, object>>().Select(d => (string)d["path"]).ToList();

			Assert.Equal(new[] { "master/b.json", "text/c.csv" }, fetched);
		}

		// ---- helpers ----

		private static DataBase Post(HttpClient client, string baseUrl, string p, string h)
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["p"] = p, ["h"] = h });
			string body = client.PostAsync(baseUrl + "/common/checkInReview", form).Result.Content.ReadAsStringAsync().Result;
			return new DataBase(MiniJSON.Json.Deserialize(body));
		}

		// The registered (not NPC) player in the server stand-in's state file.
		private static JsonNode Player(GameProcess game) => PlayerIn(JsonNode.Parse(File.ReadAllText(Path.Combine(game.PersistentDir, "server_state.json"))));

		private static JsonNode PlayerIn(JsonNode state) => state["users"].AsArray().First(u => !((bool?)u["npc"] ?? false));

		private static void EditState(GameProcess game, Action<JsonNode> edit)
		{
			string path = Path.Combine(game.PersistentDir, "server_state.json");
			JsonNode state = JsonNode.Parse(File.ReadAllText(path));
			edit(state);
			File.WriteAllText(path, state.ToJsonString());
		}
	}
}
