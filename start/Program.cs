// The start: does the host's part and no more. Registers the scene table and the prefab names that are not a class
// name, starts the server stand-in on 127.0.0.1, points the engine's address setting at it and runs the host loop,
// which reads commands from standard input (see README).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
	public static class Program
	{
		// The common objects of the boot scene. In the game they outlive every scene load (UnitySceneManager runs
		// scene loads as its own coroutines; StoryScene hands objects to its root); the stand-in builds one root
		// per type, so the start keeps these roots across loads.
		private static readonly Type[] Common =
		{
			typeof(MainManager), typeof(UnitySceneManager), typeof(ScreenManager), typeof(PopupManager), typeof(CommonUI),
			typeof(SoundManager), typeof(CommonObjectSingleton), typeof(CriObjectSingleton),
		};

		public static int Main()
		{
			EngineHost.RegisterScene("Startup", typeof(Startup));
			EngineHost.RegisterScene("Boot", Common.Prepend(typeof(Boot)).ToArray());
			EngineHost.RegisterScene("Splash", typeof(Splash));
			EngineHost.RegisterScene("Title", typeof(TitleMenu), typeof(WebviewManager), typeof(hk.com.fennera.FenneraSDKInit));
			EngineHost.RegisterScene("Blank", typeof(BlankScene));
			EngineHost.RegisterScene("MainMenu", typeof(MainMenuScene));
			EngineHost.RegisterScene("Story", typeof(StoryScene));
			EngineHost.RegisterScene("Battle", typeof(BattleScene), typeof(BattleManager), typeof(BattleDataFactory), typeof(BattleCutInManager));
			EngineHost.RegisterScene("Download", typeof(DownloadScene));
			EngineHost.SetSerialized(typeof(Startup), "serverCd", Elnotec.ServerCd.Release);
			EngineHost.SetSerialized(typeof(Boot), "serverCd", Elnotec.ServerCd.Release);
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				foreach (Type type in Common)
				{
					if (UnityEngine.Object.FindObjectOfType(type) is Component c)
					{
						UnityEngine.Object.DontDestroyOnLoad(c);
					}
				}
			};

			// Prefab names (UnitySceneManager's menus, PopupManager's popups, Resources.Load paths) whose root is another class.
			EngineHost.RegisterPrefab("MenuPrefabs/LoginBonus", typeof(LoginBonusMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuCardStorySelect", typeof(MenuCardStory));
			EngineHost.RegisterPrefab("MenuPrefabs/PresentBox", typeof(PresentBoxMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/SkinShipCardStatus", typeof(SkinShipCardStatusMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/SkinShipTransferPerfume", typeof(SkinShipTransferPerfumeMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuEventStorySelect", typeof(MenuEventStory));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuCoopAllReward", typeof(MenuCoopOverallReward));
			EngineHost.RegisterPrefab("MenuPrefabs/BeginnerMissionMenu", typeof(MissionMenuBeginner));
			EngineHost.RegisterPrefab("MenuPrefabs/DailyMissionMenu", typeof(MissionMenuDaily));
			EngineHost.RegisterPrefab("MenuPrefabs/VoiceManageMenu", typeof(VoiceMangeMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuEventAnnounce", typeof(EventAnnounce));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItem", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItemMini", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItem2", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItemMiniPvp", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/CardThumnail", typeof(BattleCardThum));
			EngineHost.RegisterPrefab("Util/RnderTextureCamera", typeof(RenderTextureCreate));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupBattleHelpSelect", typeof(PopupHelpSelect));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupCommonCustomeMessage", typeof(PopupCommonConfirmMessage));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupAppExit", typeof(PopupCommonConfirmMessage));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupUnionBattleUnionSelect", typeof(PopupUnionSelect));

			// The open menu (UnitySceneManager's active one, else a scene's own, such as TitleMenu) and the open popups.
			FieldInfo popups = typeof(PopupManager).GetField("s_ShowList", BindingFlags.NonPublic | BindingFlags.Static);
			EngineHost.ScreenExtra = () =>
				"menu: " + ((UnitySceneManager.GetMenuList().FirstOrDefault(m => m != null && m.gameObject.activeInHierarchy) ??
					UnityEngine.Object.FindObjectOfType<BaseMenu>())?.GetType().Name ?? "-") +
				"\npopups: " + string.Join(", ", ((IList)popups.GetValue(null)).Cast<PopupBase>().Select(p => p.GetType().Name));

			int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int port);
			using (var server = new GameServer.StandInServer(Application.persistentDataPath, port))
			{
				server.Start();
				Environment.SetEnvironmentVariable("UNITY_URL_BASE", server.BaseUrl);
				return EngineHost.Run("Startup", Console.In, Console.Out);
			}
		}
	}
}
