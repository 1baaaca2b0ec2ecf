/*
 * Base for menu screens. Init reads menu_type from the hash, binds the shared Back and Top buttons
 * to the overridable OnBack and OnMoveTop, and, outside the first tutorial, makes OnBack the only
 * back-key handler. It then marks the menu initialized.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メニュー画面クラス
/// </summary>
public abstract class BaseMenu : MonoBehaviour
{
	//--------------------  プロパティ  --------------------//

	//----------初期化終了フラグ
	public bool isInitialized { get; private set; }

	//----------menu_type
	public eMenu menuType { get; private set; }

	//--------------------  デリゲート  --------------------//

	/// <summary>
	/// バックボタンが押された時のコールバック
	/// </summary>
	protected virtual void OnBack()
	{
		// Locks back-key events; an override that skips this base call leaves them unlocked.
		InputManager.BackKeyEventLock(true);
	}

	/// <summary>
	/// メニュートップが押された時のコールバック
	/// </summary>
	protected virtual void OnMoveTop()
	{
		InputManager.BackKeyEventLock(true);

		// The main menu is loaded inside the fade-out callback.
		ScreenManager.FadeOut(() => {
			UnitySceneManager.LoadMenu(eMenu.MainMenu, null, true);
		});
	}

	//--------------------  メソッド  --------------------//

	public virtual void Init(Dictionary<string, object> hash)
	{
		//ここに来る前にシーンは初期化されてるから
		//CommonUIだけ
		if (hash != null)
		{
			// With a null hash, menuType keeps its current value; a missing key gives eMenu.None.
			menuType = DataGetter.GetDicValue(hash, "menu_type", eMenu.None);
		}
		CommonUI.SetDefaultButtonLayout();
		CommonUI.SetButtonCallback(CommonUI.eButton.Back, OnBack);
		CommonUI.SetButtonCallback(CommonUI.eButton.Top, OnMoveTop);
		CommonUI.HideFooter();

		//----------バックキーイベント管理クラスに自身を登録
		//チュートリアルの時は特別 最初にチュートリアルを挟む
		//　チュートリアルの門番だけ例外的にバックキーイベント管理を使用する
		if (false == TutorialManager.IsFirstTutorial)
		{
			// Outside the first tutorial, the back-key stack is unlocked, cleared and left holding
			// only this menu's OnBack.
			InputManager.BackKeyEventLock(false);
			InputManager.BackKeyEventClear();
			InputManager.BackKeyEventPush(OnBack);
		}

		isInitialized = true;
	}
	/// <summary>
	/// メニューを抜けた時のコールバック
	/// </summary>
	public virtual void OnExit()
	{

	}
}
