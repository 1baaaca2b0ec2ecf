/*
 * Switches the game's menu screens and Unity scenes through static state shared by every caller. A
 * static constructor fills tables mapping eMenu and eScene values to prefab and scene names.
 * LoadMenu and LoadScene both start MenuExitCoroutine first, which hides the active menu and can
 * destroy all menus, and only then run their callback: LoadMenu reactivates or instantiates the
 * requested menu and calls Init with a hash holding "menu_type", while LoadScene stops any
 * unfinished scene load and starts LoadSceneCoroutine, which waits for BaseScene and calls Init
 * with "scene_type". Recent menus are logged newest-first, and the running load coroutines are
 * stored on the instance so they can be stopped.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// メニューシーン遷移管理クラス
/// </summary>
public class UnitySceneManager : CommonBehaviour<UnitySceneManager>
{
#region プレハブパスフォーマット
	/// <summary>プレハブパス</summary>
	private const string PREFAB_PATH_FORMAT = "MenuPrefabs/{0}";
#endregion

#region ログカウント
	/// <summary>メニュー</summary>
	public const int MENU_LOG_NUM = 5;
	/// <summary>シーン</summary>
	public const int SCENE_LOG_NUM = 5;
#endregion

#region SerializeField
	/// <summary>親物件</summary>
	[SerializeField, Header("--父物件")] private Transform m_Root;
	/// <summary>iPhone 5 親物件</summary>
	[SerializeField] private Transform m_Iphone5_Root;
#endregion

#region static変数
	/// <summary>プレハブメニュー名リスト</summary>
	private static string[] s_MenuPrefabNames = new string[(int)eMenu.Length];
	/// <summary>シーン名リスト</summary>
	private static string[] s_SceneNames = new string[(int)eScene.Length];
	/// <summary>メニューリスト</summary>
	private static List<BaseMenu> s_Menus = new List<BaseMenu>();
	/// <summary>メニューログリスト</summary>
	private static List<eMenu> s_MenuLogs = new List<eMenu>();
	/// <summary>現在のシーン</summary>
	private static BaseScene s_NowScene = null;
	/// <summary>シーンログリスト</summary>
	private static List<eScene> s_SceneLogs = new List<eScene>();
	/// <summary>現在のシーン番号</summary>
	private static eScene s_NowSceneNo = eScene.None;
#endregion

	/// <summary>シーン読み込みコルーチン</summary>
	public Coroutine s_LoadSceneCorou;
	/// <summary>ベースシーン読み込みコルーチン</summary>
	public Coroutine s_BaseSceneCorou;

#region UnityMessages
	/// <summary>
	/// Runs once before the class is first used, so the name tables are filled before any load, and
	/// enum values not assigned here stay null; prefab names need not match the enum name, e.g.
	/// eMenu.MissionBeginner loads "MenuPrefabs/BeginnerMissionMenu".
	/// </summary>
	static UnitySceneManager()
	{
		s_MenuPrefabNames[(int)eMenu.LoginBonus]	 			     = "LoginBonus";
		s_MenuPrefabNames[(int)eMenu.MainMenu]	 			         = "MainMenu";
		s_MenuPrefabNames[(int)eMenu.StoryMenuSelect]				 = "StoryMenuSelect";
		s_MenuPrefabNames[(int)eMenu.ArmySelect]					 = "ArmySelect";					// Area
		s_MenuPrefabNames[(int)eMenu.MainStorySelect]				 = "MainStorySelect";				// カード/メインストーリー
		s_MenuPrefabNames[(int)eMenu.MenuCardStorySelect]		     = "MenuCardStorySelect";
		s_MenuPrefabNames[(int)eMenu.PresentBox]				   	 = "PresentBox";
		s_MenuPrefabNames[(int)eMenu.SkinShipCardStatus]			 = "SkinShipCardStatus";
		s_MenuPrefabNames[(int)eMenu.SkinShipTransferPerfume]	     = "SkinShipTransferPerfume";
		s_MenuPrefabNames[(int)eMenu.SkinShipEvolutionResult]	     = "SkinShipEvolutionResult";
		s_MenuPrefabNames[(int)eMenu.MenuBattleSelect]	             = "MenuBattleSelect";
		s_MenuPrefabNames[(int)eMenu.MenuStageBattleSelect]		     = "MenuStageBattleSelect";
		s_MenuPrefabNames[(int)eMenu.NotUse_MenuSpecialBattleSelect]	 = string.Empty;
		s_MenuPrefabNames[(int)eMenu.MenuPvPBattleSelect]		     = "MenuPvPBattleSelect";
		s_MenuPrefabNames[(int)eMenu.MenuPvPBattleConfirm]		     = "MenuPvPBattleConfirm";
        s_MenuPrefabNames[(int)eMenu.MenuEventBattleSelect]          = "MenuEventBattleSelect";
		s_MenuPrefabNames[(int)eMenu.MenuStoryCorrelation]		     = "MenuStoryCorrelation";
        s_MenuPrefabNames[(int)eMenu.MenuStillStory]                 = "MenuStillStory";
        s_MenuPrefabNames[(int)eMenu.MenuEventSelect]		         = "MenuEventSelect";
        s_MenuPrefabNames[(int)eMenu.MenuEventStorySelect]		     = "MenuEventStorySelect";
        s_MenuPrefabNames[(int)eMenu.MenuRanking]		             = "MenuRanking";                  //アリーナ　ランキング
		s_MenuPrefabNames[(int)eMenu.GachaMenu]		                 = "GachaMenu";                    //ガチャ
        s_MenuPrefabNames[(int)eMenu.GachaResultAnimation]           = "GachaResultAnimation";         //ガチャ演出
        s_MenuPrefabNames[(int)eMenu.GachaResult]		             = "GachaResult";                  //ガチャリザルト
        s_MenuPrefabNames[(int)eMenu.MenuCoopMain]                   = "MenuCoopMain";                 //Co-op TOP
        s_MenuPrefabNames[(int)eMenu.MenuCoopAllReward]              = "MenuCoopAllReward";            //Co-op 報酬一覧
        s_MenuPrefabNames[(int)eMenu.MenuCoopRaid]                   = "MenuCoopRaid";                 //Co-op レイド選択
        s_MenuPrefabNames[(int)eMenu.MenuCoopReward]                 = "MenuCoopReward";               //Co-op 貢献度報酬
        s_MenuPrefabNames[(int)eMenu.UnitEdit]                       = "UnitEdit";                     //編成
        s_MenuPrefabNames[(int)eMenu.CardSelectBase]                 = "CardSelectBase";               //編成カード一覧
		s_MenuPrefabNames[(int)eMenu.CardStatus]                     = "CardStatus";                   //カード個票
        s_MenuPrefabNames[(int)eMenu.MissionBeginner]                = "BeginnerMissionMenu";          //ビギナーミッション一覧
        s_MenuPrefabNames[(int)eMenu.MissionDaily]                   = "DailyMissionMenu";             //デイリーミッション一覧
        s_MenuPrefabNames[(int)eMenu.FriendListMenu]	             = "FriendListMenu";               //フレンド一覧
		s_MenuPrefabNames[(int)eMenu.FriendSearchMenu]		         = "FriendSearchMenu";             //フレンド検索
		s_MenuPrefabNames[(int)eMenu.ProfilePageMenu]		         = "ProfilePageMenu";              //プロフィールページ
        s_MenuPrefabNames[(int)eMenu.OptionGameOption]               = "OptionGameOption";             //オプション　ゲームメニュー
        s_MenuPrefabNames[(int)eMenu.OptionUserProfile]              = "OptionUserProfile";            //オプション　ユーザープロフィール
        s_MenuPrefabNames[(int)eMenu.OptionItemList]                 = "OptionItemList";               //オプション　所持アイテムリスト
        s_MenuPrefabNames[(int)eMenu.OptionFriend]                   = "OptionFriend";                 //オプション　フレンドメニュー
        s_MenuPrefabNames[(int)eMenu.OptionCredit]                   = "OptionCredit";                 //オプション　クレジット
        s_MenuPrefabNames[(int)eMenu.AlbumCharaSelect]               = "AlbumCharaSelect";             //アルバム　キャラ選択
        s_MenuPrefabNames[(int)eMenu.AlbumCharaCardSelect]           = "AlbumCharaCardSelect";         //アルバム　カード選択
        s_MenuPrefabNames[(int)eMenu.VoiceManageMenu]                = "VoiceManageMenu";              //ボイス　メニュー
        s_MenuPrefabNames[(int)eMenu.MainStoryVoiceMenu]             = "MainStoryVoiceMenu";           //ボイス　メインストーリーストーリー
        s_MenuPrefabNames[(int)eMenu.EventStoryVoiceMenu]            = "EventStoryVoiceMenu";          //ボイス　イベントストーリー
        s_MenuPrefabNames[(int)eMenu.MenuMovie]                      = "MenuMovie";                    //動画
        s_MenuPrefabNames[(int)eMenu.MenuEmpty]                      = "MenuEmpty";                    //空っぽ
        s_MenuPrefabNames[(int)eMenu.MenuUnionSelect]                = "MenuUnionSelect";              //共闘のお知らせ
        s_MenuPrefabNames[(int)eMenu.MenuEventAnnounce]              = "MenuEventAnnounce";            //イベントのお知らせ
        s_MenuPrefabNames[(int)eMenu.UnionBattleMainMenu]            = "UnionBattleMainMenu";          //周年記念共闘バトル
        s_MenuPrefabNames[(int)eMenu.UnionBattleRewardList]          = "MenuUnionBattleRewardList";    //報酬一覧画面
        s_MenuPrefabNames[(int)eMenu.UnionBattleUnionRewardList]     = "UnionBattleUnionRewardMenu";   //共闘報酬

		s_SceneNames[(int)eScene.Boot]							 = "Boot";
		s_SceneNames[(int)eScene.Title]						     = "Title";
		s_SceneNames[(int)eScene.MainMenu]						 = "MainMenu";
		s_SceneNames[(int)eScene.Story]							 = "Story";
        s_SceneNames[(int)eScene.Battle]						 = "Battle";
		s_SceneNames[(int)eScene.Download]						 = "Download";

        // The iPhone 5 test menu's prefab name is also what CreateMenu compares against when
        // choosing m_Iphone5_Root as the parent.
        s_MenuPrefabNames[(int)eMenu.TestIphone5MainMenu]        = "MainMenu_iphone5_tuujou";
		s_SceneNames[(int)eScene.TestIphone5MainMenu]            = "MainMenu_iPhone5";

		s_NowSceneNo = eScene.None;
	}
#endregion
	/// <summary>リソースをロードしてオブジェクトを生成する</summary>
	/// <param name="name">ロードオブジェクト名</param>
	/// <returns></returns>
	private static T LoadPrefab<T>(string name) where T : BaseMenu
	{
		// name is inserted into PREFAB_PATH_FORMAT, so "GachaMenu" loads the Resources asset at
		// "MenuPrefabs/GachaMenu"; a missing asset yields null.
		return Resources.Load<T>(string.Format(PREFAB_PATH_FORMAT, name));
	}

	/// <summary>メニュー生成</summary>
	/// <param name="name"></param>
	/// <returns></returns>
	private static BaseMenu CreateMenu(string name)
	{
		// プレハブ生成
		var prefab = LoadPrefab<BaseMenu>(name);

		// With no prefab, nothing is instantiated or added to s_Menus and null is returned.
		if(prefab == null)
		{
			SBDebugManager.LogError("menu prefab notfound");
			return null;
		}

		BaseMenu menu = null;

        // The match is by prefab name, so only the test iPhone 5 menu goes under m_Iphone5_Root;
        // Instantiate with false keeps the prefab's local transform under the chosen parent.
        if (name == s_MenuPrefabNames[(int)eMenu.TestIphone5MainMenu])
		{
            // メニュー生成
            Access(ins =>
            {
                menu = Instantiate(prefab, ins.m_Iphone5_Root, false);
            });
		}
		else
		{
            // メニュー生成
            Access(ins =>
            {
                menu = Instantiate(prefab, ins.m_Root, false);
            });
		}


		// Registering the new menu lets LoadMenu reuse it later and lets MenuExitCoroutine find
		// and hide it.
		s_Menus.Add(menu);

		return menu;
	}

	/// <summary>メニューログ登録</summary>
	/// <param name="menu"></param>
	private static void AddMenuLog(eMenu menu)
	{
		// The newest entry goes to index 0; once the count reaches MENU_LOG_NUM the oldest is
		// dropped, so inserting into a 4-entry log makes 5 and trims back to 4, the most it keeps
		// between calls.
		s_MenuLogs.Insert(0, menu);
		if(s_MenuLogs.Count >= MENU_LOG_NUM)
		{
			s_MenuLogs.RemoveAt(s_MenuLogs.Count - 1);
		}
	}

	/// <summary>シーンログ登録</summary>
	/// <param name="scene"></param>
	private static void AddSceneLog(eScene scene)
	{
		// Same newest-first trimming as AddMenuLog, with SCENE_LOG_NUM as the limit.
		s_SceneLogs.Insert(0, scene);
		if(s_SceneLogs.Count >= SCENE_LOG_NUM)
		{
			s_SceneLogs.RemoveAt(s_SceneLogs.Count - 1);
		}
	}

	/// <summary>シーン読み込みコルーチン</summary>
	/// <param name="scene"></param>
	/// <param name="hash"></param>
	private static IEnumerator LoadSceneCoroutine(eScene scene, Dictionary<string, object> hash)
	{
        BaseScene baseScene = null;
		UnitySceneManager ins = Access();
		// The inner BaseScene coroutine is kept in s_BaseSceneCorou so StopLoadScene can stop it
		// along with this outer one; its callback hands over the loaded scene.
		ins.s_BaseSceneCorou = ins.StartCoroutine(BaseScene.LoadSceneCoroutine(scene, (s)=>
		{
			baseScene = s;
		}));
		yield return new WaitWhile(()=>baseScene == null);	//　ロード完了まで待つ

		ins.s_BaseSceneCorou = null;	//　もう元のコルーチン終了してるので

		// A null hash is replaced by a new dictionary, but a caller's dictionary is changed in
		// place and Add throws if it already holds "scene_type", so one dictionary cannot serve
		// two loads.
		hash = hash ?? new Dictionary<string, object>();
		hash.Add("scene_type", scene);
		baseScene.Init(hash);	//　初期化

		// The current scene and its number change only after Init, so CheckSceneNo still reports
		// the old scene while a load is running.
		s_NowScene = baseScene;
		s_NowSceneNo = scene;

		// Clearing the handle tells LoadScene that no load is pending, so it does not call
		// StopLoadScene for this one.
		ins.s_LoadSceneCorou = null; //　終わったことをフラグで記憶
	}

	/// <summary>メニュー退出処理</summary>
	/// <param name="destroyAllMenu">オブジェクトを破棄するかどうか</param>
	/// <param name="onFinish">終了時のコールバック</param>
	private static IEnumerator MenuExitCoroutine(bool destroyAllMenu, Action onFinish)
	{
		// 現在のメニューを取得
		var nowMenu = s_Menus.FirstOrDefault(m => m.gameObject.activeInHierarchy);


		// The first menu active in the hierarchy is taken as the current one; it gets OnExit
		// before being hidden, and with no active menu this step is skipped.
		if(nowMenu != null)
		{
			nowMenu.OnExit();
			nowMenu.gameObject.SetActive(false);
		}

		// 破棄処理
		var deleteList = new List<BaseMenu>(s_Menus);
		// deleteList is copied before DestroyAllMenu clears s_Menus; Unity destroys objects at the
		// end of the frame, so the loop waits until each menu compares equal to null.
		if(destroyAllMenu)
		{
			DestroyAllMenu();

			// 破棄終了待機
			for(int i = 0; i < deleteList.Count; i++)
			{
				yield return new WaitUntil(() => deleteList[i] == null);
			}
		}

		// When nothing is waited on there is no yield, so StartCoroutine runs this to the end and
		// onFinish executes before LoadMenu or LoadScene returns; otherwise it runs one or more
		// frames later.
		if(onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>シーン名取得</summary>
	/// <param name="scene"></param>
	/// <returns></returns>
	public static string GetSceneNamge(eScene scene)
	{
		// eScene.None has no name and returns null; other values index s_SceneNames, giving null
		// for any scene the static constructor did not name.
		if(scene == eScene.None)
		{
			SBDebugManager.LogError("none scene");
			return null;
		}
		return s_SceneNames[(int)scene];
	}

	/// <summary>メニューリスト取得</summary>
	/// <returns></returns>
	public static List<BaseMenu> GetMenuList()
	{
		// Returns a copy, so callers can change the list without altering s_Menus, though the menu
		// objects are shared.
		return new List<BaseMenu>(s_Menus);
	}

	/// <summary>メニューログ取得</summary>
	/// <param name="index">添え字（父）</param>
	/// <returns></returns>
	public static eMenu GetMenuLog(int index)
	{
		// Index 0 is the most recently loaded menu; an index outside the log returns eMenu.None
		// instead of throwing.
		if(index >= s_MenuLogs.Count || index < 0)
		{
			return eMenu.None;
		}
		return s_MenuLogs[index];
	}

	/// <summary>シーンログ取得</summary>
	/// <param name="index">添え字（父）</param>
	/// <returns></returns>
	public static eScene GetSceneLog(int index)
	{
		// Index 0 is the newest scene entry, and an out-of-range index gives eScene.None.
		if(index >= s_SceneLogs.Count || index < 0)
		{
			return eScene.None;
		}
		return s_SceneLogs[index];
	}

	/// <summary>指定した種類のメニューを破棄する</summary>
	public static void DestroyMenu(eMenu menuType)
	{
		// Only the first menu of that type is removed and destroyed; when there is none, nothing
		// happens.
		var findMenu = s_Menus.FirstOrDefault(m => menuType == m.menuType);
		if(findMenu != null)
		{
			s_Menus.Remove(findMenu);
			Destroy(findMenu.gameObject);
		}
	}

	/// <summary>指定した複数のメニューを破棄する</summary>
	public static void DestroyMenus(params eMenu[] menuTypes)
	{
		// Each type goes through DestroyMenu, so types with no loaded menu are skipped.
		foreach(var id in menuTypes)
		{
			DestroyMenu(id);
		}
	}

	/// <summary>すべてのメニューを破棄する</summary>
	public static void DestroyAllMenu()
	{
		// Unity defers Destroy to the end of the frame, but the list is cleared at once, so
		// s_Menus stops holding the menus while their objects still exist.
		s_Menus.ForEach(m => Destroy(m.gameObject));
		s_Menus.Clear();
	}

	/// <summary>メニューロード処理</summary>
	/// <param name="menuType"></param>
	/// <param name="hash"></param>
	/// <param name="destroyAllMenu"></param>
	public static void LoadMenu(eMenu menuType, Dictionary<string, object> hash = null, bool destroyAllMenu = false)
	{
		// Without a live instance no coroutine can run, so the request is dropped.
		UnitySceneManager ins = Access();

		if(ins == null){ return; }

		// Scrolling is turned off for MainMenu and MenuEmpty and on for every other menu, before
		// the exit step runs.
		ScreenManager.ScrollEnable(menuType != eMenu.MainMenu && menuType != eMenu.MenuEmpty);


		ins.StartCoroutine(MenuExitCoroutine(destroyAllMenu, () =>
		{
			// The log is updated in the callback, after the previous menu has exited.
			AddMenuLog(menuType);

			// An existing menu of this type is reactivated rather than re-created; with
			// destroyAllMenu none is left, so a new one is instantiated.
			BaseMenu menu = s_Menus.FirstOrDefault(m => m.menuType == menuType);
			if(menu != null)
			{
				menu.gameObject.SetActive(true);
			}
			else
			{
				menu = CreateMenu(s_MenuPrefabNames[(int)menuType]);
			}

			// Same hash rule as for scenes: a passed dictionary gains "menu_type", and Add throws
			// if the key is already there.
			hash = hash ?? new Dictionary<string, object>();
			hash.Add("menu_type", menuType);
			menu.Init(hash);
		}));
	}

	/// <summary>シーンロード処理</summary>
	/// <param name="scene"></param>
	/// <param name="hash"></param>
	/// <param name="destroyAllMenu"></param>
	public static void LoadScene(eScene scene, Dictionary<string, object> hash = null, bool destroyAllMenu = false)
	{
		UnitySceneManager ins = Access();

		if(ins == null){ return; }

		// Scrolling is turned off for every scene except MainMenu, where it is left as it was.
		if(scene != eScene.MainMenu)
		{
			ScreenManager.ScrollEnable(false);
		}

		// シーンが読み込まれるまではボタン入力を切る処理
		InputManager.BackKeyEventClear ();
		InputManager.BackKeyEventLock (true);

		ins.StartCoroutine(MenuExitCoroutine(destroyAllMenu, () =>
		{
			// The old scene gets OnExit only after the menus have exited.
			if(s_NowScene != null)
			{
				s_NowScene.OnExit();
			}

			// An unfinished load is stopped first so that the older coroutine cannot later
			// overwrite s_NowScene.
			if(ins.s_LoadSceneCorou != null)
			{
				StopLoadScene();
			}


			// シーン読み込み
			ins.s_LoadSceneCorou = ins.StartCoroutine(LoadSceneCoroutine(scene, hash));
		}));
	}


    /// <summary>現在のシーン判定</summary>
    public static bool CheckSceneNo(eScene checkScene)
    {
        // s_NowSceneNo changes only when LoadSceneCoroutine finishes, so during a load this still
        // matches the previous scene, and before any load it is eScene.None.
        if (s_NowSceneNo == checkScene)
        {
            return true;
        }

        return false;
    }

	/// <summary>シーン読み込みを中止する</summary>
	private static void StopLoadScene()
	{
		UnitySceneManager ins = Access();
		// Both the outer coroutine and the BaseScene one are stopped; the handles stay set, and
		// LoadScene replaces s_LoadSceneCorou right after.
		if(ins.s_LoadSceneCorou != null)
		{
			ins.StopCoroutine(ins.s_LoadSceneCorou);
		}
		if(ins.s_BaseSceneCorou != null)
		{
			ins.StopCoroutine(ins.s_BaseSceneCorou);
		}
	}

	/// <summary>
    /// 共通大元オブジェクトにゲームオブジェクトを格納する
	/// </summary>
    public static void SetObjParentRoot(GameObject obj)
    {
		UnitySceneManager ins = Access();
        // Uses the same m_Root that CreateMenu parents ordinary menus to, with the attaching done
        // by Util.Attach.
        Util.Attach(ins.m_Root, obj.transform);
    }
}
