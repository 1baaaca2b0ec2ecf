// Test harness: runs the start program (Start.dll, built next to this test assembly) as a child process with its
// own fresh save folder, feeds it commands on standard input and returns what it printed on standard output.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Tests
{
	public sealed class GameProcess : IDisposable
	{
		// Kept across runs of one GameProcess, so a test can start the game again on the same save data.
		public string SaveDir { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

		// The save data folder of the game and of the server stand-in (server_state.json).
		public string PersistentDir => Path.Combine(SaveDir, "persistent");

		// What the last Run wrote on standard error: the game's Debug.Log lines and exceptions.
		public string ErrorOutput { get; private set; } = "";

		// Command-line arguments of the start (e.g. "--server-cd", "InReview").
		public List<string> Arguments { get; } = new List<string>();

		// Environment variables of the start beside the save folders (e.g. "LANG", the device's language).
		public Dictionary<string, string> Environment { get; } = new Dictionary<string, string>();

		public GameProcess()
		{
			Directory.CreateDirectory(SaveDir);
		}

		// Registration of a new player through the title screen: wait for the title, tap start, tick and accept the
		// terms of service, type a user name and a nickname (the popup's OK stays off until both are given), enter,
		// and accept the short download's start popup; the download runs and the first tutorial begins.
		public static string RegisterCommands(string userName, string nickName) =>
			"wait 5\ntap TitleMenu.OnClickGameStart\nwait 1\n" +
			"tap PopupTermsOfService.OnCheckBoxClick\ntap PopupTermsOfService.OnYesClick\nwait 1\n" +
			"type m_UserNameInputField " + userName + "\ntype m_NickNameInputField " + nickName + "\n" +
			"tap PopupUserRegist.OnValueChanged\ntap PopupUserRegist.OnEnter\nwait 3\n" +
			"tap m_BaseButtonContent\nwait 15\n";

		// A tap on button n of a popup's own button group (its OnClickButton n), e.g. PopupButton("PopupNameList", 1).
		public static string PopupButton(string popup, int n) => "tap " + popup + "(Clone)/m_ButtonGroup/m_ButtonGroup" + n + "\n";

		// The header's back and home buttons (CommonUI.eButton Back and Top), which a menu wires to its OnBack and OnMoveTop.
		public const string BackButton = "tap CommonUI/m_ButtonGroup/m_ButtonGroup0\n";
		public const string HomeButton = "tap CommonUI/m_ButtonGroup/m_ButtonGroup1\n";

		// Login of a registered player: wait for the title, tap start. A finished player is on the main menu after
		// `wait 5`, with the news popup (opened once a session) on top; `tap PopupNews.OnClose` closes it and the
		// commander speaks a line with the player's nickname.
		public const string LoginCommands = "wait 5\ntap TitleMenu.OnClickGameStart\nwait 5\n";

		// The same with the news popup closed: the main menu, where a job starts.
		public const string Home = LoginCommands + "tap PopupNews.OnClose\nwait 1\n";

		// A game whose save data holds a registered player who has finished the first tutorial (nickname "Annie",
		// user name "Ann"): the server stand-in's state file is seeded with "newUsersFinishTutorial": true, then the
		// player registers through the UI (RegisterCommands). The next Run logs in and lands on the main menu:
		//   using (var game = GameProcess.WithFinishedPlayer())
		//   {
		//       string output = game.Run(GameProcess.Home + "screen\nquit\n");
		//       // output: "menu: MainMenu", ".../m_CommanderSet/m_CommanderSeriflbl: ... Annie ...", the header's counts
		//   }
		public static GameProcess WithFinishedPlayer()
		{
			var game = new GameProcess();
			Directory.CreateDirectory(game.PersistentDir);
			File.WriteAllText(Path.Combine(game.PersistentDir, "server_state.json"), "{ \"newUsersFinishTutorial\": true }");
			string output = game.Run(RegisterCommands("Ann", "Annie") + "quit\n");
			// Registered, and the short download finished (the game marks it in its PlayerPrefs).
			string prefs = Path.Combine(game.PersistentDir, "PlayerPrefs.json");
			if (output.Contains("\n! ") || !File.Exists(prefs) || !File.ReadAllText(prefs).Contains("\"ShortDownloading\":1"))
			{
				game.Dispose();
				throw new InvalidOperationException("registration did not go through:\n" + output);
			}
			return game;
		}

		// Runs the game once with these commands (one a line) and returns its standard output.
		public string Run(string commands, int timeoutSeconds = 120)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				WorkingDirectory = SaveDir,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
			foreach (string argument in Arguments)
			{
				info.ArgumentList.Add(argument);
			}
			info.Environment["UNITY_PERSISTENT_DATA_PATH"] = PersistentDir;
			info.Environment["UNITY_TEMP_CACHE_PATH"] = Path.Combine(SaveDir, "cache");
			info.Environment.Remove("UNITY_URL_BASE");
			info.Environment.Remove("GAME_SERVER_PORT");
			foreach (KeyValuePair<string, string> variable in Environment)
			{
				info.Environment[variable.Key] = variable.Value;
			}

			using (Process process = Process.Start(info))
			{
				var stdout = process.StandardOutput.ReadToEndAsync();
				var stderr = process.StandardError.ReadToEndAsync();
				process.StandardInput.Write(commands);
				process.StandardInput.Close();
				if (!process.WaitForExit(timeoutSeconds * 1000))
				{
					process.Kill(true);
					process.WaitForExit();
					throw new TimeoutException("the game did not end within " + timeoutSeconds + " s\n" + stdout.Result + "\n" + Tail(stderr.Result));
				}
				process.WaitForExit();
				ErrorOutput = stderr.Result;
				if (process.ExitCode != 0)
				{
					throw new InvalidOperationException("the game exited with " + process.ExitCode + "\n" + stdout.Result + "\n" + Tail(stderr.Result));
				}
				return stdout.Result;
			}
		}

		private static string Tail(string text) => text.Length <= 4000 ? text : text.Substring(text.Length - 4000);

		public void Dispose()
		{
			try
			{
				Directory.Delete(SaveDir, true);
			}
			catch (IOException)
			{
			}
		}
	}

	// The player's record in the server stand-in's state file (server_state.json), read and changed between runs.
	internal static class PlayerState
	{
		private static string FilePath(GameProcess game) => Path.Combine(game.PersistentDir, "server_state.json");

		public static JsonObject Read(GameProcess game)
		{
			JsonNode state = JsonNode.Parse(File.ReadAllText(FilePath(game)));
			return state["users"].AsArray().Select(u => u.AsObject()).First(u => u["npc"]?.GetValue<bool>() != true);
		}

		public static void Edit(GameProcess game, Action<JsonObject> edit)
		{
			JsonNode state = JsonNode.Parse(File.ReadAllText(FilePath(game)));
			edit(state["users"].AsArray().Select(u => u.AsObject()).First(u => u["npc"]?.GetValue<bool>() != true));
			File.WriteAllText(FilePath(game), state.ToJsonString());
		}

		// The later hint dialogs (dialogProgress, twelve of them) marked seen, so none stands in front of a job's popups.
		public static void SeeAllHints(JsonObject player) =>
			player["dialogProgress"] = new JsonArray(Enumerable.Range(0, 12).Select(_ => (JsonNode)true).ToArray());

		// The `screen` outputs of a run, in order.
		public static string[] Screens(string output) => output.Split("> done").Where(s => s.Contains("menu: ")).ToArray();
	}
}
