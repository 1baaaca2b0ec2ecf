/*
 * Routes slash-separated command strings, from a parsed web mediator message or a raw banner
 * string, to game actions. The first path segment picks the action. Some commands act at once and
 * return: closing or retitling the web view, playing a sound, opening a URL, or requesting an item
 * pack and showing its purchase popup. The others only collect a target scene, a menu and an
 * argument dictionary. That transition runs only if a UnitySceneManager instance exists, after the
 * loading transition is reset and the screen has faded out, and the web view is deleted
 * afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ApplicationLayerManager
{
	static Dictionary<string, int> _ResultQuestIDInfo;

	#region WebMediator
	/// <summary>
	/// Static entry point that passes an already parsed message's path and args straight to the
	/// dispatcher.
	/// </summary>
	public static void WebMediatorTransMessage(WebMediatorMessage message)
	{
		CatchTransMessageSB(
			message.path,
			message.args);
	}
	#endregion

	#region Banner
	/// <summary>
	/// Instance entry point that first parses the raw string into a WebMediatorMessage, then
	/// dispatches its path and args in the same way.
	/// </summary>
	public void BannerTransMessage(string rawMessage)
	{
		WebMediatorMessage message = new WebMediatorMessage(rawMessage);

		CatchTransMessageSB(
			message.path,
			message.args);
	}				
	#endregion

	public static void CatchTransMessageSB(string message, Hashtable data = null)
	{
		if (string.IsNullOrEmpty(message))
			return;

		// Only the scene or menu cases set this; every other command finishes inside the switch
		// and the method returns before any transition.
		bool doTransMessage = false;
		eMenu changeMenu = eMenu.None;
		eScene changeScene = eScene.None;
		Dictionary<string, object> hash = new Dictionary<string, object>();

		// Leading slashes are stripped so that segment 0 is the command: "/menu_coopmain/12"
		// becomes "menu_coopmain/12", which splits into "menu_coopmain" and "12".
		message = message.TrimStart('/');
		string[] split = message.Split('/');

		// Passed to LoadMenu only when the target scene is already the current one.
		bool bDestroyAllMenu = false;

		if (0 < split.Length && !string.IsNullOrEmpty(split[0]))
		{
			switch (split[0])
			{
				case "wevbiew_close":
					// WebView閉じる
					SingletonMonoBehaviour<WebviewManager>.Instance.Delete();
					break;
				case "se_play":
					// se再生
					uint se_id = uint.Parse(split[2]);
					SoundManager.PlaySE(se_id, false);
					break;
				case "set_title":
					SingletonMonoBehaviour<WebviewManager>.Instance.UpdateTitle(split[2]);
					break;
				case "story":
					doTransMessage = true;
					changeScene = eScene.MainMenu;
					changeMenu = eMenu.StoryMenuSelect;

					break;
				case "load_scene":
					doTransMessage = true;
					// Segment 1 is the numeric scene value. For example,
					// "load_scene/3/load_menu/7" selects scene 3, menu 7, and clears all menus.
					changeScene = (eScene)System.Int32.Parse(split[1]);
				
					if( 3 <= split.Length && !string.IsNullOrEmpty(split[2]) && split[2] == "load_menu" ) {
						changeMenu = (eMenu)System.Int32.Parse(split[3]);
					}
				
					bDestroyAllMenu = true;
					break;
				case "menu_pvpbattleselect":
					// PVP
					doTransMessage = true;
					changeScene = eScene.MainMenu;
					changeMenu = eMenu.MenuPvPBattleSelect;
					bDestroyAllMenu = true;
					break;
				case "menu_gacha":
					doTransMessage = true;
					changeScene = eScene.MainMenu;
					changeMenu = eMenu.GachaMenu;
                    
                    // The gacha display id is optional; without a second segment the menu opens
                    // with no id argument.
                    if (2 <= split.Length) {
                        hash["gachaDisplayId"] = uint.Parse(split[1]);
                    }

					bDestroyAllMenu = true;
					break;
				case "skinshipcardstatus":
					doTransMessage = true;
					changeScene = eScene.MainMenu;
					changeMenu = eMenu.CardSelectBase;
					hash["type"] = CardSelectBase.eType.SkinShip;
					break;
				case "open_URL":	// 通常URL
				{
					// The URL is everything after the first slash, kept whole, so slashes inside
					// it survive even though split breaks it apart: "open_URL/a/b" opens "a/b".
					var prefixIndex = message.IndexOf("/") + 1;
					string URL = message.Substring(prefixIndex);
					Application.OpenURL(URL);
					break;
				}
				case "open_URL_Question":	// 問題報告URLを開く場合
				{
					var prefixIndex = message.IndexOf("/") + 1;
					string URL = message.Substring(prefixIndex);
					Hashtable questHash = new Hashtable();
					questHash["id_token"] = Global.GetPlayerConfigData().AppIdToken;
					questHash["access_token"] = Global.GetPlayerConfigData().AppAccessToken;
					// The player's id and access tokens are added to the URL as parameters before
					// it is opened.
					string directURL = Server.DirectParameterAdd(URL, questHash);
					Application.OpenURL(directURL);
					break;
				}
				case "return_title":
					// タイトルに戻る
					doTransMessage = true;
					changeScene = eScene.Title;
					// The object named "Main Camera" is destroyed before the title scene is
					// loaded.
					UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("Main Camera"));
					break;

				case "menu_coopmain":
						doTransMessage = true;
						// Segment 1 must parse as an unsigned integer id; otherwise an exception
						// is thrown before any transition is queued.
						hash.Add("id",UInt32.Parse(split[1]));
						changeScene = eScene.MainMenu;
						changeMenu = eMenu.MenuCoopMain;
						bDestroyAllMenu = true;
						break;

				case "menu_unionbattle":
						doTransMessage = true;
						hash.Add("id",UInt32.Parse(split[1]));
						changeScene = eScene.MainMenu;
						changeMenu = eMenu.UnionBattleMainMenu;
						bDestroyAllMenu = true;
						break;

				case "popup_buy_itempack":
					int itemPackID = int.Parse(split[1]);
					// The request is asynchronous, and the popup appears only in its callback;
					// doTransMessage stays false, so this call returns without a transition.
					ItemShopRequest.ItemPackRequest( itemPackID, dataItemPack =>
					{
						PopupManager.ShowPopupBuyItemPack( (Data_ItemPack)dataItemPack );
					}, null );
					break;
			}
		}

		// シーン遷移以外はここで終わり
		if (!doTransMessage)
			return;

		// UnitySceneManagerが生きていないと、シーン遷移できない
		if (!CommonBehaviour<UnitySceneManager>.IsHaveInstance())
			return;

		// トランジションのリセット
		ScreenManager.Loading.Reset();

		// Loading後に呼ばれるアクション
		LoadNext(() =>
		{
			// メニューシーンで、遷移しようとしているシーンと同じの場合
			if (UnitySceneManager.CheckSceneNo(changeScene))
			{
				// If the current scene already matches the target, only the menu is swapped inside
				// it, using the collected arguments.
				UnitySceneManager.LoadMenu(changeMenu, hash, bDestroyAllMenu);
			}
			else
			{
				// When a new scene is loaded instead, the menu travels in the arguments under
				// "open_menu"; eMenu.None adds nothing.
				if (changeMenu != eMenu.None)
					hash.Add("open_menu", changeMenu);

				UnitySceneManager.LoadScene(changeScene, hash, true);
			}

			// 遷移後に削除する
			SingletonMonoBehaviour<WebviewManager>.Instance.Delete();
		});
	}

	/// <summary>
	/// Runs the callback once the screen is faded out, waiting for the fade if it is still visible,
	/// so scene or menu changes happen behind the fade.
	/// </summary>
	static void LoadNext(Action callback)
	{
		if (!ScreenManager.IsFadeout())
		{
			// FadeOut終了後CallBack
			ScreenManager.FadeOut(() =>
			{
				callback.Invoke();
			});
		}
		else
		{
			// 既にFadeOutの場合はすぐにコールバック
			callback.Invoke();
		}
	}

}
