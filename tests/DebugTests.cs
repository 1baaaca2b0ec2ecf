// The debug entry points and the background services: one test a job through the start (the launcher with
// `--launcher`: the debug launcher's scene and a development boot scene), then the rule the local push rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DebugTests
	{
		// The launcher's Gl001 button: the development boot scene, which waits on its debug buttons.
		private const string Launch = "wait 1\ntap Gl001\nwait 2\n";

		// The `screen` outputs of a run, in order.
		private static GameProcess Launcher(GameProcess game)
		{
			game.Arguments.Add("--launcher");
			return game;
		}

		// ---- jobs ----

		[Fact]
		public void LauncherOffersAButtonPerServerCodeAndItsBootGoesToTheTitle()
		{
			using (var game = Launcher(new GameProcess()))
			{
				string output = game.Run("wait 1\nscreen\n" + "tap Gl001\nwait 2\nscreen\ntap Boot.OnTitle\nwait 5\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				foreach (string code in new[] { "Release", "Staging", "InReview", "Develop", "Gl001" })
				{
					Assert.Contains("/" + code + ": " + code, screens[0]);
				}
				// The development boot: the server code label and dropdown (gl001 by default) and the build time.
				Assert.Contains("DebugServerCdSelection/m_debugBoot/m_UserText: gl001\\nStart", screens[1]);
				Assert.Contains("DebugServerCdSelection/m_dropDown/m_CaptionText: gl001", screens[1]);
				Assert.Matches(@"DebugBuildTime/m_TimeLabel: \d{4}/\d\d/\d\d \d\d:\d\d:\d\d", screens[1]);
				Assert.Contains("menu: TitleMenu", screens[2]);
				Assert.Contains("TitleMenu/m_AppVersionLbl: APPver=1.0.0", screens[2]);
			}
		}

		[Fact]
		public void ServerCodeDropdownSwitchesTheServer()
		{
			using (var game = Launcher(new GameProcess()))
			{
				string output = game.Run(Launch + "type m_dropDown Develop\nscreen\nquit\n");
				Assert.Contains("DebugServerCdSelection/m_debugBoot/m_UserText: Develop\\nStart", PlayerState.Screens(output)[0]);
			}
		}

		[Fact]
		public void BootDeletesThePlayersDataAndTheTitleStartsANewPlayer()
		{
			using (var game = Launcher(GameProcess.WithFinishedPlayer()))
			{
				string output = game.Run(Launch + "tap Boot.OnUserDataDelete\ntap Boot.OnBackUpDataDelete\ntap Boot.OnTitle\nwait 5\nscreen\n" +
					"tap TitleMenu.OnClickGameStart\nwait 1\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Empty(Directory.GetFiles(Path.Combine(game.PersistentDir, "document")));
				Assert.Empty(Directory.GetFiles(Path.Combine(game.PersistentDir, "backup")));
				Assert.DoesNotContain("m_UserIdLbl", screens[0]);
				Assert.Contains("popups: PopupTermsOfService", screens[1]);
			}
		}

		[Fact]
		public void DownloadedFilesDeletedAreListedAsChangedByTheDownloadCheck()
		{
			using (var game = Launcher(GameProcess.WithFinishedPlayer()))
			{
				// The download folder deleted; the player chosen (the dropdown reloads the saved player); the check.
				string output = game.Run(Launch + "tap Boot.OnUserResourceDelete\nwait 1\nscreen\n" +
					"type m_dropDown Develop\ntype m_dropDown gl001\ntap m_downloadButton\nwait 15\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				Assert.Contains("m_MessageLbl1: 已刪除DL檔案，\\n請回到標題畫面修復檔案。", screens[0]);
				Assert.Contains("DebugDownloadModifiedData/m_noticeText: 下載完畢（以下更新檔案最多到30件）", screens[1]);
				Assert.Contains("\\nmaster/card/mst_card.json\\n", screens[1]);
			}
		}

		[Fact]
		public void TestBattlePlaysItsFixedBattleToTheEnd()
		{
			using (var game = Launcher(GameProcess.WithFinishedPlayer()))
			{
				string output = game.Run(Launch + "tap Boot.OnMoveBattle\nwait 20\nscreen\ntap BattleResultWaveEnd.OnOK\nwait 30\nscreen\nquit\n");
				string[] screens = PlayerState.Screens(output);
				// The first wave won (its reward shown), then the second.
				Assert.Contains("BattleManager/m_BattleUIMgr/m_EnemyInfoText: Old Bridge", screens[0]);
				Assert.Contains("m_WaveNoText: 1/2", screens[0]);
				Assert.Contains("m_WaveEndObj/m_ItemParent/m_Item(Clone)/NumFrame/m_Num: 1", screens[0]);
				Assert.Contains("m_WaveNoText: 2/2", screens[1]);
				// The test battle never logged in: the server refuses its result.
				Assert.Contains("PopupAlert(Clone)/m_Title: Login error", screens[1]);
			}
		}

		[Fact]
		public void BootMoveArmySelectOpensTheMainMenuSceneWithoutALogin()
		{
			using (var game = Launcher(new GameProcess()))
			{
				string screen = PlayerState.Screens(game.Run(Launch + "tap Boot.OnMoveArmySelect\nwait 5\nscreen\nquit\n"))[0];
				// Its game data is asked for with no player: refused, back to the title.
				Assert.Contains("PopupAlert(Clone)/m_Text: This player is not registered on the server.", screen);
			}
		}

		[Fact]
		public void LoginRegistersThePushTokenOfTheDevice()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				game.Run(GameProcess.LoginCommands + "wait 15\nquit\n");
				Assert.Equal(AndroidJavaObject.PushRegistrationId, PlayerState.Read(game)["devicePushToken"].GetValue<string>());
			}
		}

		[Fact]
		public void BackgroundWithBpNotFullSchedulesTheBpFullNotificationUntilTheGameIsBack()
		{
			using (var game = GameProcess.WithFinishedPlayer())
			{
				// 6 of 10 BP, the next one in less than a period (180 s).
				PlayerState.Edit(game, u => u["bpFullTime"] = DateTime.Now.AddSeconds(3 * 180 + 50).ToString("yyyy-MM-dd HH:mm:ss"));
				string output = game.Run(GameProcess.Home + "screen\nbackground\nwait 1\nquit\n");

				// Sent to the background, the BP-full notification (id 2) is set for when BP is full: the three periods
				// after the one running, and what the header shows left of that one. Back again, it is cancelled.
				Assert.Contains("CommonUI/m_BPNumText2: 6\n", output);
				TimeSpan left = TimeSpan.ParseExact(System.Text.RegularExpressions.Regex.Match(output, @"CommonUI/m_BPTimeText: (\d\d:\d\d)").Groups[1].Value, @"mm\:ss", null);
				List<string> log = game.ErrorOutput.Split('\n').ToList();
				int send = log.FindIndex(l => l.Contains("NotificationManager.send(jp.beldarel.lib.notification.NotificationData(2, "));
				Assert.True(send >= 0, game.ErrorOutput);
				Assert.EndsWith(", " + (3 * 180 + (int)left.TotalSeconds) + "))", log[send].TrimEnd());
				Assert.Contains(log.Skip(send), l => l.Contains("NotificationManager.cancel(2)"));
			}
		}

		// ---- rules ----

		[Fact]
		public void BpFullNotificationIsSetForTheTimeTheLastMissingPointComesBack()
		{
			// A player 3 BP short of 10, a point back every 300 s: the notification fires in 900 s.
			Global.PlayerConfigDataCreate();
			Global.GetPlayerConfigData().SetDefault();
			Global.SetUserData(new Data_User(new Dictionary<string, object>
			{
				["user_max_bp"] = 10L,
				["BpRecoverTime"] = 300L,
				["user_bp_fill_cure_time"] = DateTime.Now.AddSeconds(3 * 300 - 1).ToString("yyyy-MM-dd HH:mm:ss"),
			}));
			Assert.Equal(7, Global.UserBp);
			var log = new List<string>();
			Application.LogCallback collect = (text, stack, type) => log.Add(text);
			Application.RegisterLogCallback(collect);
			try
			{
				LocalPushManager push = new GameObject("LocalPushManager").AddComponent<LocalPushManager>();
				push.PushInit();
				push.SetLocalPushBPFull();
			}
			finally
			{
				Application.DeleteLogCallback(collect);
			}
			int send = log.FindIndex(l => l.Contains("NotificationManager.send("));
			Assert.True(send >= 0, string.Join("\n", log));
			Assert.Contains("NotificationData(2, , 900)", log[send]);
			// The earlier BP notification is cancelled first.
			Assert.Contains("NotificationManager.cancel(2)", log[send - 1]);
		}
	}
}
