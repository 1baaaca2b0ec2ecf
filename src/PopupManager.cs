/*
 * Creates, places and tracks UI popups. Each Show method loads a prefab by name from Resources
 * under PopupPrefabs and instantiates it through InstantiatePopup, under either the ordinary root
 * or the front root of the PopupManager instance that Access supplies. It then hands the caller's
 * data to the popup's own Open or Init and adds the popup to the static s_ShowList.
 * InstantiatePopup subscribes OnPopupClosed to every popup's end-of-close event, so a finished
 * close removes the popup from the list and switches the touch screen of the last remaining entry
 * back on. Overloads that take a size call the plain overload first and then resize the window it
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The public entry points are all static. Access, inherited from
/// CommonBehaviour&lt;PopupManager&gt;, is what gives them the scene instance that holds the two
/// serialized parent transforms.
/// </summary>
public class PopupManager : CommonBehaviour<PopupManager>
{
	#region 定数
	/// <summary>
	/// Resources path pattern. A name such as "PopupNews" becomes "PopupPrefabs/PopupNews", so
	/// every prefab used here has to sit under that subfolder of a Resources folder.
	/// </summary>
	private const string PREFAB_PATH_FORMAT = "PopupPrefabs/{0}";

	// テキスト呼び出し
	private const string TXT_KEY_OK = "common_ok";
	/// <summary>
	/// Looked up through GlobalText and used as a format string in ShowPopupLackStamina, with the
	/// point type filling {0}.
	/// </summary>
	private const string TXT_KEY_STAMINA_LACK_TITLE = "common_stamina_lack_title";

	#endregion

	#region インスタンス変数

	/// <summary>
	/// Parent for ordinary popups. InstantiatePopup uses it whenever isFront is false, which is the
	/// default for most Show methods.
	/// </summary>
	[UnityEngine.SerializeField,UnityEngine.Header("--父物件")]
	private UnityEngine.Transform m_Root;

	/// <summary>
	/// Parent for popups that must draw above the ordinary ones. InstantiatePopup uses it when
	/// isFront is true, and SetFrontHierarchy moves an existing popup under it.
	/// </summary>
	[UnityEngine.SerializeField,UnityEngine.Header("--描繪順序最高的父物件")]
	private UnityEngine.Transform m_FrontRoot;

	// ポップアップを持つためのリスト
	private static List<PopupBase> s_ShowList = new List<PopupBase>();
	#endregion

	#region プロパティ
	/// <summary>
	/// 表示しているポップアップの数.
	/// </summary>
	public static int showingCount
	{
		// Counts every tracked entry, including popups whose GameObject is currently inactive;
		// activeCount filters those out.
		get { return s_ShowList.Count; }
	}

	/// <summary>
	/// アクティブになっているポップアップの数.
	/// </summary>
	public static int activeCount
	{
		// Walks the whole list on every read, so the cost grows with the number of open popups. An
		// entry counts only when its GameObject is active in the hierarchy, meaning it and all of
		// its parents are active.
		get { return s_ShowList.Count( p => p.gameObject.activeInHierarchy ); }
	}
	#endregion

	#region インスタンス関数
	/// <summary>
	/// プレハブのロード処理。
	/// </summary>
	/// <param name="name">ポップアップの名前</param>
	/// <returns>ロードされたプレハブ</returns>
	private static T LoadPrefab<T>(string name) where T : PopupBase
	{
		// With a component type, Resources.Load<T> returns the T component on the prefab's root
		// object. It returns null when nothing exists at the path or the root has no T component,
		// so the prefab name and the T chosen by the caller must match.
		return UnityEngine.Resources.Load<T>(string.Format(
			PREFAB_PATH_FORMAT,
			name
		));
	}

	/// <summary>
	/// プレハブのインスタンス化。
	/// </summary>
	/// <param name="name">プレハブ名</param>
	/// <param name="instance">ポップアップのインスタンス</param>
	/// <param name="isFront">前面ポップアップなら true、背面ポップアップなら false</param>
	/// <returns></returns>
	private static T InstantiatePopup<T>(string name, PopupManager instance, bool isFront = false) where T : PopupBase
	{
		// プレハブをロード
		T popupPrefab = LoadPrefab<T>(name);

		// プレハブをコピー
		T popup = UnityEngine.Object.Instantiate(popupPrefab);

		// 置き場所の決定
		popup.transform.SetParent(isFront ? instance.m_FrontRoot : instance.m_Root, false);

		// 初期化
		popup.Init();

		// The new popup is not in s_ShowList yet, because callers add it only after Open, so this
		// looks at the oldest tracked entry. With a list [A, B], opening C hides A's touch screen.
		// On an empty list FirstOrDefault returns null and the first test stops the block.
		if (s_ShowList.FirstOrDefault() != null && s_ShowList.FirstOrDefault().m_TouchScreenObject != null)
		{
			// 追加されたタッチスクリーンを非アクティブに
			s_ShowList.FirstOrDefault().m_TouchScreenObject.SetActive(false);
		}

		// 閉じられた時に代行処理
		popup.onEndCloseEvent += OnPopupClosed;

		// ポップアップの描画順変更
		popup.transform.SetAsLastSibling();

		// The caller still has to call Open or Init and then add the popup to s_ShowList. The
		// close handler is already attached, so removal happens on its own when the popup finishes
		// closing.
		return popup;
	}

	/// <summary>
	/// ポップアップの終了時に行う処理
	/// 一番最後のタッチスクリーンを表示
	/// </summary>
	/// <param name="popup"></param>
	private static void OnPopupClosed(PopupBase popup)
	{
		// Runs from each popup's onEndCloseEvent. List.Remove deletes only the first matching
		// entry; when the popup is not in the list, for example one that was never added, it
		// returns false and nothing changes.
		s_ShowList.Remove(popup);

		// After the removal, the last entry is the most recently added popup that is still open.
		// With [A, B, C] and C closing, B's touch screen is switched back on. An empty list leaves
		// nothing to re-enable.
		if (s_ShowList.Count > 0 && s_ShowList[s_ShowList.Count - 1].m_TouchScreenObject != null)
		{
			s_ShowList[s_ShowList.Count - 1].m_TouchScreenObject.SetActive(true);
		}
	}

	/// <summary>
	/// 親子関係変化（Wrapperから描画優先度の高いポップアップに親とを変更する場合などに使用）
	/// </summary>
	/// <param name="popup">対象のポップアップ（親変更しか実行しないので注意）</param>
	public static void SetFrontHierarchy(PopupBase popup)
	{
		// Changes only the parent and the draw order. The popup keeps its s_ShowList entry and its
		// close subscription, and no touch screen is toggled.
		Access(ins =>
		{
			// This SetParent overload keeps the popup's world position, unlike InstantiatePopup,
			// which passes false. Local position and scale are therefore recomputed relative to
			// the front root.
			popup.transform.SetParent(ins.m_FrontRoot);
			// The last sibling is rendered after the other children of the front root, so the
			// moved popup draws on top of them.
			popup.transform.SetAsLastSibling();
		});
	}

	/// <summary>
	/// 開いてるだけのポップアップを全て強制的に閉じる処理
	/// </summary>
	public static void OnPopupAllClose()
	{
		// Only asks each popup to close itself. This loop never removes entries; that is left to
		// OnPopupClosed when a popup finishes closing.
		for (int i = 0; i < s_ShowList.Count; ++i)
		{
			// Null slots are passed over instead of being called into.
			if (null != s_ShowList[i])
			{
				s_ShowList[i].OnForcedClose();
			}
		}
	}


	/// <summary>
	/// Shows a one-button message on the front root. A null onClose becomes a no-op, and a null
	/// buttonName falls back to the common_ok text, requested with "OK" as the second argument. The
	/// button index from Open is dropped, and only the Action the popup supplies goes to onClose,
	/// so the caller decides when to invoke it, as PopupDLStart does after playing a sound.
	/// </summary>
	public static PopupMultiSelect ShowMessage(string title, string text, Action<Action> onClose, string buttonName = null)
	{
		// Assigned only inside the Access callback. If Access does not run that callback, the
		// method returns null.
		PopupMultiSelect popup = null;

		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupMultiSelect>("PopupMultiSelect", ins, true);

			//閉じるアニメーション情報設定
			popup.Open(title, text, (n, a) => { (onClose ?? (__ => { }))(a); }, new string[] { buttonName ?? GlobalText.GetText(TXT_KEY_OK, "OK") });

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		// Returned so callers can attach further handlers, as PopupDLStart does with
		// onStartCloseEvent.
		return popup;
	}

	/// <summary>
	/// ポップアップ（メッセージ）
	/// ウィンドウのサイズ変更可能
	/// </summary>
	/// <param name="vecSizeDelta">サイズ</param>
	/// <param name="title">メッセージのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onClose">表示終了時に実行するデリゲート</param>
	/// <returns></returns>
	public static PopupMultiSelect ShowMessage(UnityEngine.Vector2 vecSizeDelta, string title, string text, Action<Action> onClose)
	{
		// Passes no button name, so the label falls back to the common_ok text. The resize is then
		// applied to the popup that overload has already opened and tracked.
		var popup = ShowMessage(title, text, onClose);

		popup.SetWindowSize(vecSizeDelta);

		return popup;
	}

	/// <summary>
	/// ポップアップ（YES・NO選択）
	/// </summary>
	/// <param name="title">選択肢ウィンドウのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onClick">クリック時に実行するデリゲート</param>
	/// <param name="noText">いいえ部分のテキスト</param>
	/// <param name="yesText">はい部分のテキスト</param>
	/// <returns></returns>
	public static PopupMultiSelect ShowTwoSelect(string title, string text, Action<bool, Action> onClick, string noText, string yesText)
	{
		// Filled in by Access below; the same pattern holds for every Show method in this class.
		PopupMultiSelect popup = null;

		// Turns the popup's button index into a bool: index 1 is true and any other index is
		// false. With buttons {noText, yesText}, pressing yesText reports true. A null onClick
		// makes clicks do nothing here.
		Action<int, Action> _onclick = (n, a) =>
		{
			if (onClick != null) onClick((n == 1), a);
		};

		// Front root, like the other message and select popups.
		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupMultiSelect>("PopupMultiSelect", ins, true);

			//閉じるアニメーション情報設定
			popup.Open(title, text, _onclick, new string[] { noText, yesText });

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（YES・NO選択）
	/// ウィンドウのサイズ可変
	/// </summary>
	/// <param name="vecSizeDelta">サイズ</param>
	/// <param name="title">選択肢ウィンドウのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onClick">クリック時に実行するデリゲート</param>
	/// <param name="noText">いいえ部分のテキスト</param>
	/// <param name="yesText">はい部分のテキスト</param>
	/// <returns></returns>
	public static PopupMultiSelect ShowTwoSelect(UnityEngine.Vector2 vecSizeDelta, string title, string text, Action<bool, Action> onClick, string yesText, string noText)
	{
		// The noText and yesText parameters are passed into the matching slots of the base
		// overload. noText therefore becomes button 0, which reports false.
		var popup = ShowTwoSelect(title, text, onClick, noText, yesText);

		// Resizes the popup that the overload above has already opened and added to the list.
		popup.SetWindowSize(vecSizeDelta);

		return popup;
	}

	/// <summary>
	/// ポップアップ（YES・NO選択）
	/// </summary>
	/// <param name="title">選択肢ウィンドウのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onClick">クリック時に実行するデリゲート</param>
	/// <returns></returns>
	public static PopupMultiSelect ShowTwoSelect(string title, string text, Action<bool, Action> onClick)
	{
		PopupMultiSelect popup = null;

		// Same index mapping as the overload that takes button texts: only index 1 reports true.
		Action<int, Action> _onclick = (n, a) =>
		{
			if (onClick != null) onClick((n == 1), a);
		};

		// OpenYesNo gets no labels from this method, only the title, text and mapped callback.
		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupMultiSelect>("PopupMultiSelect", ins, true);

			//閉じるアニメーション情報設定
			popup.OpenYesNo(title, text, _onclick);

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（YES・NO選択）
	/// </summary>
	/// <param name="vecSizeDelta">サイズ</param>
	/// <param name="title">選択肢ウィンドウのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onClick">クリック時に実行するデリゲート</param>
	/// <returns></returns>
	public static PopupMultiSelect ShowTwoSelect(UnityEngine.Vector2 vecSizeDelta, string title, string text, Action<bool, Action> onClick)
	{
		// Delegates to the three-argument overload, then applies the size to the popup it
		// returned.
		var popup = ShowTwoSelect(title, text, onClick);

		popup.SetWindowSize(vecSizeDelta);

		return popup;
	}

	/// <summary>
	/// ポップアップ（YES・NO選択）.
	/// </summary>
	/// <param name="title">選択肢ウィンドウのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onSelect">クリック時に実行するデリゲート</param>
	/// <returns></returns>
	public static PopupMultiSelect ShowTwoSelect(string title, string text, Action<bool, PopupBase> onSelect)
	{
		PopupMultiSelect popup = null;

		// Variant whose callback receives the popup itself instead of a finishing Action. Index 1
		// still maps to true.
		Action<int, PopupBase> _onSelect = (n, p) =>
		{
			if (onSelect != null) onSelect((n == 1), p);
		};

		// Front root, opened through the OpenYesNo overload that takes the popup-passing callback.
		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupMultiSelect>("PopupMultiSelect", ins, true);

			//閉じるアニメーション情報設定
			popup.OpenYesNo(title, text, _onSelect);

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（YES・NO選択）
	/// </summary>
	/// <param name="vecSizeDelta">サイズ</param>
	/// <param name="title">選択肢ウィンドウのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onSelect">クリック時に実行するデリゲート</param>
	/// <returns></returns>
	public static PopupMultiSelect ShowTwoSelect(UnityEngine.Vector2 vecSizeDelta, string title, string text, Action<bool, PopupBase> onSelect)
	{
		// Delegates to the popup-passing overload before resizing.
		var popup = ShowTwoSelect(title, text, onSelect);

		popup.SetWindowSize(vecSizeDelta);

		return popup;
	}

	/// <summary>
	/// ポップアップ（選択肢複数）
	/// </summary>
	/// <param name="title"></param>
	/// <param name="text"></param>
	/// <param name="onClick"></param>
	/// <param name="buttonTexsts"></param>
	/// <returns></returns>
	public static PopupMultiSelect ShowMultiSelect(string title, string text, Action<int, Action> onClick, params string[] buttonTexsts)
	{
		// Unlike ShowTwoSelect, onClick and the labels reach Open unchanged, with no index-to-bool
		// mapping in between.
		PopupMultiSelect popup = null;

		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupMultiSelect>("PopupMultiSelect", ins, true);

			//閉じるアニメーション情報設定
			popup.Open(title, text, onClick, buttonTexsts);

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（選択肢複数）
	/// </summary>
	/// <param name="vecSizeDelta">サイズ</param>
	/// <param name="title">選択肢ウィンドウのタイトル</param>
	/// <param name="text">表示テキスト</param>
	/// <param name="onClick">クリック時に実行するデリゲート</param>
	/// <param name="buttonTexsts"></param>
	/// <returns></returns>
	public static PopupMultiSelect ShowMultiSelect(UnityEngine.Vector2 vecSizeDelta, string title, string text, Action<int, Action> onClick, params string[] buttonTexsts)
	{
		// Passes the params array on as an array, so the labels are not wrapped a second time.
		var popup = ShowMultiSelect(title, text, onClick, buttonTexsts);

		popup.SetWindowSize(vecSizeDelta);

		return popup;
	}

	/// <summary>
	///  ポップアップを表示して、OKをタップするとコールバックにシーン移動処理を渡している
	/// </summary>
	/// <param name="_callback">クリック時のリアクション</param>
	/// <param name="dlType">ダウンロードタイプ</param>
	/// <returns>表示したTwoSelect</returns>
	public static PopupMultiSelect PopupDLStart(Action _callback, DownloadManager.DLType dlType = DownloadManager.DLType.Normal)
	{
		// 文章の設定
		string text = "開始下載。\n\n所需時間因網路環境而異，\n建議在有Wi-Fi的環境下執行。";

		// For the Short download type, the default text is replaced by a longer one that also
		// gives the total size and says the download comes in parts. Every other type keeps the
		// default.
		if (dlType == DownloadManager.DLType.Short)
		{
			text = "開始下載。\n\n（下載檔案總大小約1GB，並且會分段下載）\n遊戲下載時間會依手機裝置效能、頻寬有所差異，還請殿下耐心等候！\n建議在有Wi-Fi的環境下執行。";
		}

		// ダウンロード開始の確認メッセージ
		var twoSelect = ShowMessage(
			"開始下載",
			text,
			(end) =>
			{
				// Runs when the button hands over its finishing Action. The sound effect plays
				// first, then end() is invoked.
				SoundManager.PlaySE(2u);
				end();
			}, "OK");

		// ポップアップが閉じる処理が始まったタイミングでコールバックの処理を起動する
		twoSelect.onStartCloseEvent += (PopupBase obj) =>
		{
			// Fires when closing starts, before OnPopupClosed removes the popup at the end of
			// closing. It is subscribed to the returned popup, so any handler ShowMessage attached
			// runs alongside it.
			_callback();
		};

		// 表示したTwoSelect
		return twoSelect;
	}

	/// <summary>
	/// Unlock-story popup on the ordinary root. Both costs and both click handlers go straight to
	/// Open.
	/// </summary>
	public static PopupUnlockStory ShowUnlockStory(int useStoneNum, int useKeyNum, Action onClickStone, Action onClickKey)
	{
		PopupUnlockStory popup = null;

		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupUnlockStory>("PopupUnlockStory", ins);

			popup.Open(useStoneNum, useKeyNum, onClickStone, onClickKey);

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（スキン艦ステータス振り分けスライダ
	/// </summary>
	/// <param name="title">ポップアップのタイトル</param>
	/// <param name="categoryNum">パラメータ数値の数</param>
	/// <param name="usePefumeCount">合計ポイント</param>
	/// <param name="totalPerfumeCount">使用ポイント</param>
	/// <returns></returns>
	public static PopupTransferPerfumeSlider ShowSkinShipPerfumeSlider(string title, int categoryNum, int usePefumeCount, int totalPerfumeCount, UnityEngine.Sprite[] sprites, Action<int> onClickCallback)
	{
		// Ordinary root. The arguments reach Open in the order they arrive: title, category count,
		// used count, total count, sprites, callback.
		PopupTransferPerfumeSlider popup = null;

		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupTransferPerfumeSlider>("PopupTransferPerfumeSlider", ins);

			// 初期化
			popup.Open(title, categoryNum, usePefumeCount, totalPerfumeCount, sprites, onClickCallback);

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// onClickCallback can be left out, in which case Open receives null.
	/// </summary>
	public static PopupSkinShipParamUpResult ShowSkinShipParamUpResult(string title, string messageLbl, Action onClickCallback = null)
	{

		PopupSkinShipParamUpResult popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupSkinShipParamUpResult>("PopupSkinShipParamUpResult", ins);

			popup.Open(title, messageLbl, onClickCallback);

			s_ShowList.Add(popup);

		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（スキン艦　離脱開始確認）
	/// </summary>
	/// <param name="title"></param>
	/// <returns></returns>
	public static PopupSkinShipBreakAwayConfirm ShowSkinShipBreakAwayConfirm(string title, string message, Action onClickCallback)
	{
		// The prefab name equals the type name, so the resource path is
		// PopupPrefabs/PopupSkinShipBreakAwayConfirm.
		PopupSkinShipBreakAwayConfirm popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupSkinShipBreakAwayConfirm>("PopupSkinShipBreakAwayConfirm", ins);

			popup.Open(title, message, onClickCallback);

			s_ShowList.Add(popup);

		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（進化素材変更確認）
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="onClickCallback">OKボタンを押したときの挙動</param>
	/// <returns>PopupEvolutionConfirmation</returns>
	public static PopupEvolutionConfirmation ShowEvolutionConfirmation(string title, string content, Action onClickCallback)
	{
		// Ordinary root; title, content and callback pass to Open unchanged.
		PopupEvolutionConfirmation popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupEvolutionConfirmation>("PopupEvolutionConfirmation", ins);

			popup.Open(title, content, onClickCallback);

			s_ShowList.Add(popup);

		});

		return popup;
	}

	/// <summary>
	/// ポップアップスキン艦離脱リスト
	/// </summary>
	public static PopupSkinShipBreakAwayList ShowSkinShipBreakAwayList(string title, string cardName, Action endCallback)
	{
		// Ordinary root; the card name is handed to Open as a plain string.
		PopupSkinShipBreakAwayList popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupSkinShipBreakAwayList>("PopupSkinShipBreakAwayList", ins);

			popup.Open(title, cardName, endCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ（クエストクリア時の広告報酬）
	/// </summary>
	/// <param name="title"></param>
	/// <param name="text"></param>
	/// <param name="reward"></param>
	/// <param name="onClickCallback"></param>
	/// <returns></returns>
	public static PopupADVReward ShowPopupADVReward(string title, string text, System.Collections.Generic.List<Data_RewardData> reward, Action onClickCallback)
	{
		// This method does not copy the reward list; Open receives the caller's reference.
		PopupADVReward popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupADVReward>("PopupADVReward", ins);

			popup.Open(title, text, reward, onClickCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ(バトルサポート指名リスト)
	/// </summary>
	/// <param name="questType"></param>
	/// <param name="listClickCallback"></param>
	/// <param name="backKeyCallback"></param>
	/// <returns></returns>
	public static PopupHelpSelect ShowPopupHelpSelect(int questType, Action<Data_BattleHelpUser> listClickCallback, Action backKeyCallback)
	{
		// The prefab is loaded as "PopupBattleHelpSelect" while the component type is
		// PopupHelpSelect. The parameterised Init takes the quest type and both callbacks, after
		// InstantiatePopup has already run the parameterless Init.
		PopupHelpSelect popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupHelpSelect>("PopupBattleHelpSelect", ins);

			popup.Init(questType, listClickCallback, backKeyCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ポップアップ　マップミッション履歴
	/// </summary>
	/// <param name="title"></param>
	/// <param name="data"></param>
	/// <returns></returns>
	public static PopupBattleMissionDic ShowPopupMissionDic(string title, Data_BattleArea data)
	{
		// Ordinary root; the battle area data goes to Open together with the title.
		PopupBattleMissionDic popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupBattleMissionDic>("PopupBattleMissionDic", ins);

			popup.Open(title, data);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ガチャの消費確認確認ポップアップ
	/// </summary>
	/// <param name="title"></param>
	/// <returns></returns>
	public static PopupGachaConsumeConfirm ShowPopupGachaConsumeConfirm(string title,
		PopupGachaConsumeConfirm.eGachaConsumePopupType popupType,
		uint itemId,
		int itemUseCount,
		int haveItemCount,
		int afterItemUseCount,
		string countName,
		int gachaType,
		Action callback,
		string gachaName = null,
		int gachaCount = 0,
		int priceType = 0,
		Data_GachaScoutListParam gachaScoutParam = null)
	{
		// All thirteen values pass to Open in the order received. When left out, the trailing ones
		// are a null name, a zero count, a zero price type and a null scout parameter.
		PopupGachaConsumeConfirm popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupGachaConsumeConfirm>("PopupGachaConsumeConfirm", ins);

			popup.Open(title, popupType, itemId, itemUseCount, haveItemCount, afterItemUseCount, countName, gachaType, callback, gachaName, gachaCount, priceType, gachaScoutParam);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	///	ユーザ登録ポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupUserRegist ShowPopupUserRegist(string title, Action<string, string, string> onClickCallback)
	{
		// The callback receives three strings from the popup; this method only forwards it.
		PopupUserRegist popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupUserRegist>("PopupUserRegist", ins);

			popup.Open(title, onClickCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ガチャの排出艦リスト
	/// </summary>
	/// <param name="title"></param>
	/// <param name="disChargeData"></param>
	/// <returns></returns>
	public static PopupGachaDisChargeList ShowPopupGachaDisChargeList(string title, Data_GachaDisCharge disChargeData)
	{
		// Ordinary root; the discharge data passes through unchanged.
		PopupGachaDisChargeList popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupGachaDisChargeList>("PopupGachaDisChargeList", ins);

			popup.Open(title, disChargeData);

			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// ガチャの排出艦詳細
	/// </summary>
	/// <param name="title"></param>
	/// <param name="mstCardId"></param>
	/// <param name="specialSkillInfo"></param>
	/// <param name="skillInfo"></param>
	/// <returns></returns>
	public static PopupGachaDisChargeDetail ShowPopupGachaDisChargeDetail(string title, uint mstCardId, string specialSkillInfo, string skillInfo)
	{
		// Ordinary root; the card id and both skill texts pass to Open.
		PopupGachaDisChargeDetail popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupGachaDisChargeDetail>("PopupGachaDisChargeDetail", ins);

			popup.Open(title, mstCardId, specialSkillInfo, skillInfo);

			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// ガチャのスカウトリスト
	/// </summary>
	/// <param name="title"></param>
	/// <param name="scoutListData"></param>
	/// <returns></returns>
	public static PopupGachaScoutList ShowPopupGachaScoutList(string title,
	 Data_GachaScoutList scoutListData,
	 Data_GachaListParam gachaListParam,
	 Data_GachaTypeParam gachaTypeParam,
	 Action gachaEndCallback)
	{
		// Ordinary root; the three gacha data objects and the end callback pass to Open in order.
		PopupGachaScoutList popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupGachaScoutList>("PopupGachaScoutList", ins);

			popup.Open(title, scoutListData, gachaListParam, gachaTypeParam, gachaEndCallback);

			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// 開発パネルから報酬を取得できるポップアップ
	/// </summary>
	/// <param name="title"></param>
	/// <param name="textFormat"></param>
	/// <param name="rewardData"></param>
	/// <returns></returns>
	public static PopupRewardItem ShowPopupRewardItem(string title, string textFormat, Data_RewardData rewardData)
	{
		// Called directly and by ShowPopupLoginReward, which prepares textFormat for it.
		PopupRewardItem popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupRewardItem>("PopupRewardItem", ins);

			popup.Open(title, textFormat, rewardData);

			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// ログインボーナス、ランキング報酬用処理
	/// </summary>
	/// <param name="title"></param>
	/// <param name="rewardData"></param>
	/// <param name="senderName"></param>
	/// <returns></returns>
	public static PopupRewardItem ShowPopupLoginReward(string title, Data_RewardData rewardData, string senderName)
	{
		// Starts empty and is replaced on both branches below.
		string text = string.Empty;

		if (!string.IsNullOrEmpty(senderName))
		{
			// With a sender, this entry is treated as a format string whose {0} is the sender's
			// name.
			string format = GlobalText.GetText("loginbonus_reward_from_chara");

			// 送り主がいる場合
			text = string.Format(format, senderName, "{0}", "{1}");
		}
		else
		{
			// 送り主がいない場合
			text = GlobalText.GetText("loginbonus_reward_received");
		}

		// Shares the PopupRewardItem prefab and tracking with ShowPopupRewardItem; only the text
		// comes from here.
		return ShowPopupRewardItem(
			title,
			text,
			rewardData
			);
	}

	/// <summary>
	/// ランキングのソートポップアップ
	/// </summary>
	/// <param name="_ranking"></param>
	/// <param name="_nowSelect"></param>
	/// <param name="_callback"></param>
	/// <returns></returns>
	public static PopupRankingSort ShowPopupRankingSort(Data_Ranking _ranking, int _nowSelect, Action<int> _callback)
	{
		// Ordinary root; the current selection index and the callback reach Open together with the
		// ranking data.
		PopupRankingSort popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupRankingSort>("PopupRankingSort", ins);
			popup.Open(_ranking, _nowSelect, _callback);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// キャンペーン用のスクロールビュー
	/// </summary>
	/// <param name="helpLilp"></param>
	/// <param name="cardDic"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	public static PopupRaidHelpSelect ShowPopupRaidHelpSelect(System.Collections.Generic.List<Data_BattleHelpUser> helpLilp
		, System.Collections.Generic.Dictionary<uint, UnityEngine.Sprite> cardDic, Action<int> callback)
	{
		// The helper list and the sprite dictionary are passed as references without being copied
		// here.
		PopupRaidHelpSelect popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupRaidHelpSelect>("PopupRaidHelpSelect", ins);
			popup.Open(helpLilp, cardDic, callback);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// お知らせポップアップ
	/// </summary>
	/// <param name="endCallback"></param>
	/// <returns></returns>
	public static PopupNews ShowPopupNews(Action endCallback = null)
	{
		// News popup on the ordinary root; Open takes no arguments.
		PopupNews popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupNews>("PopupNews", ins);
			popup.Open();
			// Wraps endCallback so it may be null. It runs when closing begins, the same timing
			// PopupDLStart uses.
			popup.onStartCloseEvent += (PopupBase obj) =>
				{
					if (endCallback != null) endCallback();
				};
			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// スタミナ回復ポップアップ
	/// </summary>
	/// <param name="type">ポイントの種類</param>
	/// <param name="callback">OKを押したときのアクション</param>
	/// <returns>生成したポップアップ</returns>
	public static PopupRecovery ShowPopupRecovery(Configuration.ePointType type, Action<int> callback = null)
	{
		// Recovery popup, with the point type formatted into the title.
		PopupRecovery popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupRecovery>("PopupRecovery", ins);

			// type.ToString() gives the enum member name. ShowPopupLackStamina passes the enum
			// itself, which string.Format also renders through ToString, so both produce the same
			// text for {0}.
			string text = string.Format(GlobalText.GetText("common_stamina_recovery_title"), type.ToString());

			// The third argument is false here and true in ShowPopupLackStamina. Together with the
			// title key, this flag is the only difference between the two methods.
			popup.Open(text, type, false, callback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// スタミナ不足ポップアップ
	/// </summary>
	/// <param name="type">ポイントの種類</param>
	/// <param name="callback">OKを押したときのアクション</param>
	/// <returns>生成したポップアップ</returns>
	public static PopupRecovery ShowPopupLackStamina(Configuration.ePointType type, Action<int> callback = null)
	{
		PopupRecovery popup = null;

		Access(ins =>
		{
			// Same prefab and component as ShowPopupRecovery.
			popup = InstantiatePopup<PopupRecovery>("PopupRecovery", ins);

			string text = string.Format(GlobalText.GetText(TXT_KEY_STAMINA_LACK_TITLE), type);

			// The third Open argument is true here, the counterpart of false in ShowPopupRecovery.
			popup.Open(text, type, true, callback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 複数提督喧嘩ガチャの期間選択ポップアップ
	/// </summary>
	/// <param name="title"></param>
	/// <param name="selectIndex"></param>
	/// <param name="dataGachaUnionParamList"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	public static PopupGachaUnionChange ShowPopupGachaUnionChange(string title, int selectIndex, System.Collections.Generic.List<Data_GachaUnionParam> dataGachaUnionParamList, Action<int> callback)
	{
		// Ordinary root; the selected index, the parameter list and the callback pass to Open.
		PopupGachaUnionChange popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupGachaUnionChange>("PopupGachaUnionChange", ins);

			popup.Open(title, selectIndex, dataGachaUnionParamList, callback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 母港で編成確認するためのポップアップ
	/// </summary>
	/// <param name="onEditChange"></param>
	/// <returns></returns>
	public static PopupAutoUnitEdit ShowPopupAutoUnitEdit(Action<System.Collections.Generic.List<Data_CardParam>> onEditChange)
	{
		// The callback receives a list of card parameters from the popup; this method only
		// forwards it.
		PopupAutoUnitEdit popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupAutoUnitEdit>("PopupAutoUnitEdit", ins);
			popup.Open(onEditChange);
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 母港のソート機能
	/// </summary>
	/// <param name="cardIDs"></param>
	/// <param name="onFiltered"></param>
	/// <returns></returns>
	public static PopupCardFilter ShowPopupCardFilter(System.Collections.Generic.List<uint> cardIDs, Action<System.Collections.Generic.List<uint>> onFiltered)
	{
		// The id list goes to Open as the caller's reference; the filtered result comes back
		// through onFiltered.
		PopupCardFilter popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupCardFilter>("PopupCardFilter", ins);
			popup.Open(cardIDs, onFiltered);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// 母港のソート機能
	/// </summary>
	/// <param name="onClose"></param>
	/// <returns></returns>
	public static PopupCharaFilter ShowPopupCharaFilter(Action<bool> onClose)
	{
		// Ordinary root; onClose takes a bool supplied by the popup.
		PopupCharaFilter popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupCharaFilter>("PopupCharaFilter", ins);
			popup.Open(onClose);
			s_ShowList.Add(popup);
		});
		return popup;
	}
	/// <summary>
	/// 母港のソート機能
	/// </summary>
	/// <param name="editCards"></param>
	/// <param name="onSorted"></param>
	/// <returns></returns>
	public static PopupCardSort ShowPopupCardSort(System.Collections.Generic.List<Data_CardParam> editCards, Action<System.Collections.Generic.List<Data_CardParam>> onSorted)
	{
		// The card list is passed by reference, and the sorted list comes back through onSorted.
		PopupCardSort popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupCardSort>("PopupCardSort", ins);
			popup.Open(editCards, onSorted);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// 選択中の艦娘離脱の確認・不可能メッセージ
	/// </summary>
	/// <param name="cardNames"></param>
	/// <returns></returns>
	public static PopupNameList ShowPopupLeaveMember(string cardNames, int price, Action<bool> onClick)
	{
		PopupNameList popup = null;

		Access(ins =>
		{
			// The price fills {0} of the unitedit_sell_popup_text entry. With a price of 500 and a
			// text "Sell for {0}?", the body becomes "Sell for 500?".
			string text = string.Format(GlobalText.GetText("unitedit_sell_popup_text"), price);
			popup = InstantiatePopup<PopupNameList>("PopupNameList", ins);
			// The last flag is false here and true in ShowPopupAddAlbum, which uses the same
			// PopupNameList prefab.
			popup.Open(GlobalText.GetText("unitedit_sell_popup_title"), text, cardNames, onClick, false);
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 図鑑登録の確認・不可能メッセージ
	/// </summary>
	/// <param name="cardNames"></param>
	/// <returns></returns>
	public static PopupNameList ShowPopupAddAlbum(string cardNames, Action<bool> onClick)
	{
		PopupNameList popup = null;
		Access(ins =>
		{
			// Fixed text with no format arguments, unlike the sell variant above.
			string text = GlobalText.GetText("unitedit_addalbum_popup_text");
			popup = InstantiatePopup<PopupNameList>("PopupNameList", ins);
			popup.Open(GlobalText.GetText("unitedit_addalbum_popup_title"), text, cardNames, onClick, true);
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 複数艦選択時にレア艦が含まれていた場合
	/// </summary>
	/// <param name="cardNames"></param>
	/// <returns></returns>
	public static PopupCheckList ShowPopupCheckRare(string title, string cardNames, Action<bool> onClick)
	{
		PopupCheckList popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupCheckList>("PopupCheckList", ins);
			// Both body texts come from fixed keys; only the title and the name list come from the
			// caller.
			popup.Open(title, GlobalText.GetText("unitedit_sell_rair_check_text_1"), GlobalText.GetText("unitedit_sell_rair_check_text_2"), cardNames, onClick);
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 艦娘改修確認ポップアップ
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	public static PopupCorrelationRead ShowPopupCorreiationRead(Data_CorrelationRead data, Action call)
	{
		// Ordinary root; the data and the callback pass to Open.
		PopupCorrelationRead popup = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupCorrelationRead>("PopupCorrelationRead", ins);
			popup.Open(data, call);
			s_ShowList.Add(popup);
		});
		return popup;
	}
	/// <summary>
	/// 年齢確認ポップアップ
	/// 年齢確認を行わない為、引数に3（18歳以上）を自動的に返す
	/// </summary>
	/// <param name="title"></param>
	/// <param name="onClickCallback"></param>
	/// <param name="onCloseCallback"></param>
	/// <returns></returns>
	public static PopupShopAgeCheck ShowPopupShopAgeCheck(string title, Action<int> onClickCallback, Action onCloseCallback = null)
	{
		// The close callback is optional and reaches Open as null when left out.
		PopupShopAgeCheck popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupShopAgeCheck>("PopupShopAgeCheck", ins);

			popup.Open(title, onClickCallback, onCloseCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ショップポップアップ
	/// </summary>
	/// <param name="title"></param>
	/// <param name="shopListParam"></param>
	/// <param name="itemBuyCallback"></param>
	/// <param name="onCloseCallback"></param>
	/// <returns></returns>
	public static PopupShopList ShowPopupShopList(string title, System.Collections.Generic.List<Data_ShopListParam> shopListParam, Action<uint, int, string> itemBuyCallback, System.Collections.Generic.List<Data_ShopBanner> bannerList, Action onCloseCallback = null)
	{
		// Five arguments, including the banner list, reach Open in the order received.
		PopupShopList popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupShopList>("PopupShopList", ins);

			popup.Open(title, shopListParam, itemBuyCallback, bannerList, onCloseCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 同意済み有料石確認ポップアップ
	/// </summary>
	/// <param name="title"></param>
	/// <param name="onCloseCallback"></param>
	/// <returns></returns>
	public static PopupShopStoneBreakDown ShowPopupShopStoneBreakDown(string title, int totalCount, int payCount, int notPayCount, Action onCloseCallback = null)
	{
		// The three counts pass through as given; this method does not check that they add up to
		// each other.
		PopupShopStoneBreakDown popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupShopStoneBreakDown>("PopupShopStoneBreakDown", ins);

			popup.Open(title, totalCount, payCount, notPayCount, onCloseCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 確認ポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupCommonConfirmMessage ShowPopupCommonCustomeMessage(string title, string message, string message2 = null, int buttonType = (int)PopupCommonConfirmMessage.eButtonType.NONE, Action onCloseCallback = null, Action onYesCallback = null, int yesBtnType = (int)PopupCommonConfirmMessage.eYesBtnType.RED)
	{
		PopupCommonConfirmMessage popup = null;

		Access(ins =>
		{
			// Loads the PopupCommonCustomeMessage prefab as a PopupCommonConfirmMessage, so that
			// prefab's root must carry that component.
			popup = InstantiatePopup<PopupCommonConfirmMessage>("PopupCommonCustomeMessage", ins);

			popup.Open(title, message, message2, buttonType, onCloseCallback, onYesCallback, yesBtnType);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 共通のポップアップ
	/// </summary>
	/// <param name="title">ウィンドウのタイトル</param>
	/// <param name="message">メッセージ文</param>
	/// <param name="onCloseCallback">ウィンドウを閉じるときのアクション</param>
	/// <returns></returns>
	public static PopupCommonConfirmMessage ShowPopupCommonConfirmMessage(string title, string message, Action onCloseCallback = null, bool isWindowsRayActive = true)
	{

		PopupCommonConfirmMessage popup = null;

		Access(ins =>
		{
			// Uses its own prefab, separate from the custom-message and app-exit variants that
			// share the same component type.
			popup = InstantiatePopup<PopupCommonConfirmMessage>("PopupCommonConfirmMessage", ins);

			// Both button types are Open's defaults (NONE and RED), and message2 and the yes callback
			// are left null.
			popup.Open(title, message, null, (int)PopupCommonConfirmMessage.eButtonType.NONE, onCloseCallback, null, (int)PopupCommonConfirmMessage.eYesBtnType.RED);

			s_ShowList.Add(popup);

			// Applied after Open and after the popup is tracked; it is on by default.
			popup.SetWindowsRaycast(isWindowsRayActive);
		});

		return popup;
	}

	/// <summary>
	/// アプリ終了確認ポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupCommonConfirmMessage ShowPopupAppExit(string title, string message, string message2 = null, int buttonType = (int)PopupCommonConfirmMessage.eButtonType.NONE, Action onCloseCallback = null, Action onYesCallback = null, int yesBtnType = (int)PopupCommonConfirmMessage.eYesBtnType.RED)
	{
		PopupCommonConfirmMessage popup = null;

		Access(ins =>
		{
			// Same component type and Open arguments as ShowPopupCommonCustomeMessage; only the
			// prefab differs.
			popup = InstantiatePopup<PopupCommonConfirmMessage>("PopupAppExit", ins);
			popup.Open(title, message, message2, buttonType, onCloseCallback, onYesCallback, yesBtnType);
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 並び替えポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupFriendListSort ShowPopupFriendListSort(string title, int nowType, Action<int> onClickCallback)
	{
		PopupFriendListSort popup = null;

		Access(ins =>
		{
			// Ordinary root; the current sort type and the callback pass to Open.
			popup = InstantiatePopup<PopupFriendListSort>("PopupFriendListSort", ins);

			popup.Open(title, nowType, onClickCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 提督検索結果ポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupFriendSearchResult ShowPopupFriendSearchResult(string title, Data_FriendSearch dataFriendSearch, UnityEngine.Sprite thumanil, Action<uint, string> onClickCallback, Action onCloaseCallback = null)
	{
		PopupFriendSearchResult popup = null;

		Access(ins =>
		{
			// The thumbnail sprite and both callbacks pass to Open, and the close callback may be
			// null.
			popup = InstantiatePopup<PopupFriendSearchResult>("PopupFriendSearchResult", ins);

			popup.Open(title, dataFriendSearch, thumanil, onClickCallback, onCloaseCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// オプションポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupOptionMain ShowPopupOption(Action mainMenuAPI)
	{
		PopupOptionMain popup = null;

		Access(ins =>
		{
			// Ordinary root; the single callback goes to Open.
			popup = InstantiatePopup<PopupOptionMain>("PopupOptionMain", ins);

			popup.Open(mainMenuAPI);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 引き継ぎコードポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupTakeOver ShowPopupTakeOver(string title, string message, Action dataSetCallback, Action dataConnectCallback, Action onCloseCallback = null)
	{
		PopupTakeOver popup = null;

		Access(ins =>
		{
			// Two action callbacks and an optional close callback pass to Open in order.
			popup = InstantiatePopup<PopupTakeOver>("PopupTakeOver", ins);

			popup.Open(title, message, dataSetCallback, dataConnectCallback, onCloseCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ユーザー連携結果ポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupTakeOverUserlink ShowPopupTakeOverUserlink(Action onCloseCallback = null)
	{
		PopupTakeOverUserlink popup = null;

		Access(ins =>
		{
			// Only an optional close callback is passed.
			popup = InstantiatePopup<PopupTakeOverUserlink>("PopupTakeOverUserlink", ins);

			popup.Open(onCloseCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// データ引き継ぎ認証ポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupTakeOverDatalink ShowPopupTakeOverDatalink(Action<string, string> dataConnectCallback, Action onCloseCallback = null)
	{
		PopupTakeOverDatalink popup = null;

		Access(ins =>
		{
			// The connect callback receives two strings from the popup.
			popup = InstantiatePopup<PopupTakeOverDatalink>("PopupTakeOverDatalink", ins);

			popup.Open(dataConnectCallback, onCloseCallback);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// オプションのsnsポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupOptionSns ShowPopupOptionSns(Action mainMenuAPI)
	{
		PopupOptionSns popup = null;

		Access(ins =>
		{
			// Same shape as ShowPopupOption with a different prefab.
			popup = InstantiatePopup<PopupOptionSns>("PopupOptionSns", ins);

			popup.Open(mainMenuAPI);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// オプションのsnsリスト受け取りポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupOptionSnsRecieved ShowPopupOptionSnsRecieved()
	{
		PopupOptionSnsRecieved popup = null;

		Access(ins =>
		{
			// Takes no arguments; Open is called without data.
			popup = InstantiatePopup<PopupOptionSnsRecieved>("PopupOptionSnsRecieved", ins);

			popup.Open();

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ギャラリー期間表示ポップアップ
	/// </summary>
	/// <param name="title"></param>
	/// <param name="dataList"></param>
	/// <param name="callback"></param>
	/// <param name="_switchStatus"></param>
	/// <returns></returns>
	public static PopupSelectPeriod ShowPopupSelectPeriod(string title, System.Collections.Generic.List<Data_EventFilter> dataList, Action callback, bool[] _switchStatus)
	{
		PopupSelectPeriod popup = null;

		Access(ins =>
		{
			// The bool array goes to Open as the caller's reference, together with the filter
			// list.
			popup = InstantiatePopup<PopupSelectPeriod>("PopupSelectPeriod", ins);

			popup.Open(title, dataList, callback, _switchStatus);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ギャラリー静止画フィルターポップアップ
	/// </summary>
	/// <param name="_list"></param>
	/// <param name="_endCall"></param>
	/// <returns></returns>
	public static PopupStillFilter ShowPopupStillFilter(System.Collections.Generic.List<Data_StillStory> _list, Action<System.Collections.Generic.List<Data_StillStory>> _endCall)
	{
		PopupStillFilter popup = null;

		Access(ins =>
		{
			// The list goes in, and the filtered list comes back through _endCall.
			popup = InstantiatePopup<PopupStillFilter>("PopupStillFilter", ins);

			popup.Open(_list, _endCall);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// 汎用解説ポップアップ
	/// </summary>
	/// <param name="_message"></param>
	/// <param name="_title"></param>
	/// <returns></returns>
	public static PopupDescription ShowDescription(string _title, Action _callback, params string[] _message)
	{
		PopupDescription popup = null;

		Access(ins =>
		{
			// Placed on the front root, like the message, select and alert popups.
			popup = InstantiatePopup<PopupDescription>("PopupDescription", ins, true);

			popup.Open(_title, _callback, _message);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// ヘルプメニューポップアップ
	/// </summary>
	/// <returns></returns>
	public static PopupOptionHelp ShowPopupOptionHelp()
	{
		PopupOptionHelp popup = null;

		Access(ins =>
		{
			// Ordinary root; Open takes no data.
			popup = InstantiatePopup<PopupOptionHelp>("PopupOptionHelp", ins);

			popup.Open();

			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// FTwebview
	/// </summary>
	/// <param name="title"></param>
	/// <param name="url"></param>
	/// <returns></returns>
	public static FTWebview ShowFTWebview(string title, string url)
	{
		FTWebview popup = null;

		Access(ins =>
		{
			// Loaded from PopupPrefabs/FTWebview on the ordinary root, with the title and url
			// passed to Open.
			popup = InstantiatePopup<FTWebview>("FTWebview", ins);

			popup.Open(title, url);

			s_ShowList.Add(popup);
		});

		return popup;
	}

	public static PopupAreaDetail ShowPopupAreaDetail(Data_BattleArea data)
	{
		PopupAreaDetail popup = null;

		// Stays null, so Open receives no click handler.
		Action _onClickCallback = null;
		Access(ins =>
		{
			popup = InstantiatePopup<PopupAreaDetail>("PopupAreaDetail", ins);
			// Init runs again here, after the call inside InstantiatePopup and before Open, which
			// gets an empty title.
			popup.Init();
			popup.Open(string.Empty, data, _onClickCallback);

			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupGameOption ShowPopupGameOption(Action call)
	{
		PopupGameOption popup = null;

		Access(ins =>
		{
			// Ordinary root; the single callback goes to Open.
			popup = InstantiatePopup<PopupGameOption>("PopupGameOption", ins);
			popup.Open(call);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupDataConfirm ShowPopupData(string title, string message, int btnType, int yesBtnType, Action yesCallback, Action noCallback = null)
	{
		PopupDataConfirm popup = null;

		Access(ins =>
		{
			// Both button types are plain ints passed through, and noCallback defaults to null.
			popup = InstantiatePopup<PopupDataConfirm>("PopupDataConfirm", ins);
			popup.Open(title, message, btnType, yesBtnType, yesCallback, noCallback);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupBattleMenu ShowPopupBattleMenu(BattleManager.eBattleType battleType, Action closeCallback, Action speedUpBackKeyCallback)
	{
		PopupBattleMenu popup = null;

		Access(ins =>
		{
			// The battle type and both callbacks pass to Open.
			popup = InstantiatePopup<PopupBattleMenu>("PopupBattleMenu", ins);
			popup.Open(battleType, closeCallback, speedUpBackKeyCallback);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupBattleRetireConf ShowPopupBattleRetireConf(Action yesCallback, Action noCallback, Action closeCallback)
	{
		PopupBattleRetireConf popup = null;

		Access(ins =>
		{
			// Three callbacks reach Open in yes, no, close order.
			popup = InstantiatePopup<PopupBattleRetireConf>("PopupBattleRetireConf", ins);
			popup.Open(yesCallback, noCallback, closeCallback);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupBattleContinue ShowPopupBattleContinue(Action yesCallback, Action noCallback, Action closeCallback)
	{
		PopupBattleContinue popup = null;

		Access(ins =>
		{
			// Same three-callback shape as the retire confirmation, with its own prefab.
			popup = InstantiatePopup<PopupBattleContinue>("PopupBattleContinue", ins);
			popup.Open(yesCallback, noCallback, closeCallback);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupLackCube ShowPopupLackCube(string title, int lackNum)
	{
		PopupLackCube popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupLackCube>("PopupLackCube", ins);
			// The parameterised Init, not Open, receives the title and the shortfall count.
			popup.Init(title, lackNum);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupEventRule ShowPopupEventRule(System.Collections.Generic.List<string> _dataList)
	{
		PopupEventRule popup = null;

		Access(ins =>
		{
			popup = InstantiatePopup<PopupEventRule>("PopupEventRule", ins);
			// The string list goes to the parameterised Init by reference.
			popup.Init(_dataList);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	public static PopupUnionSelect ShowPopupUnionSelect(string _unionName, string _message, Action _okCallback, int eventType = 0)
	{
		PopupUnionSelect popup = null;

		//内容を切り分けるためのフラグ
		//0 : 艦隊決戦
		//それ以外 : ユニオンバトル
		string popupName = "PopupUnionSelect";
		// Event type 0 keeps PopupUnionSelect, and any other value, for example 2, loads
		// PopupUnionBattleUnionSelect. Both prefabs are loaded as the PopupUnionSelect component.
		if (eventType != 0)
			popupName = "PopupUnionBattleUnionSelect";

		Access(ins =>
		{
			popup = InstantiatePopup<PopupUnionSelect>(popupName, ins);

			// 初期化
			popup.Open(_unionName, _message, _okCallback);

			//ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	public static PopupSkinShipReleaseStoryList ShowPopupSkinShipReleaseStoryList(string title, string storyName, Action yesCallback, Action closeCallback)
	{
		PopupSkinShipReleaseStoryList popup = null;

		Access(ins =>
		{
			// The title, story name and two callbacks pass to Open.
			popup = InstantiatePopup<PopupSkinShipReleaseStoryList>("PopupSkinShipReleaseStoryList", ins);
			popup.Open(title, storyName, yesCallback, closeCallback);
			s_ShowList.Add(popup);
		});

		return popup;
	}

	public static PopupTermsOfService ShowPopupTermsOfService(Action onYesCallback)
	{
		PopupTermsOfService popup = null;

		Access(ins =>
		{
			// Only the acceptance callback is passed.
			popup = InstantiatePopup<PopupTermsOfService>("PopupTermsOfService", ins);
			popup.Open(onYesCallback);
			s_ShowList.Add(popup);
		});

		return popup;
	}

	public static PopupAlert ShowPopupAlert(string title, string text, Action<int> onClick, params string[] buttonTexsts)
	{
		PopupAlert popup = null;

		Access(ins =>
		{
			// プレハブをインスタンス化
			popup = InstantiatePopup<PopupAlert>("PopupAlert", ins, true);

			//閉じるアニメーション情報設定
			popup.Open(title, text, onClick, buttonTexsts);

			// ポップアップのリスト追加
			s_ShowList.Add(popup);
		});

		return popup;
	}

	/// <summary>
	/// プレゼントボックスフィルターポップアップ
	/// </summary>
	public static PopupPresentFilter ShowPopupPresentFilter(Action<System.Collections.Generic.List<PresentBoxList.E_PRESENTTYPE>> _endCall)
	{
		PopupPresentFilter popup = null;

		Access(ins =>
		{
			// The callback receives the chosen present types as a list.
			popup = InstantiatePopup<PopupPresentFilter>("PopupPresentFilter", ins);

			popup.Open(_endCall);

			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// ユニオン時間延長確認ポップアップ
	/// </summary>
	public static PopupUnionBattleTimeExtension ShowPopupUnionBattleTimeExtension(Data_ExtensionData data, Action positiveCallback, Action negativeCallback)
	{
		PopupUnionBattleTimeExtension popup = null;

		Access(ins =>
		{
			// The data and the positive and negative callbacks pass to Open in order.
			popup = InstantiatePopup<PopupUnionBattleTimeExtension>("PopupUnionBattleTimeExtension", ins);
			popup.Open(data, positiveCallback, negativeCallback);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	///  アイテムパック購入ポップアップ
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	public static PopupBuyItemPack ShowPopupBuyItemPack(Data_ItemPack data)
	{
		PopupBuyItemPack popup = null;

		Access(instance =>
		{
			// isFront is given as false explicitly, which matches the default.
			popup = InstantiatePopup<PopupBuyItemPack>("PopupBuyItemPack", instance, false);
			popup.Open(data);
			s_ShowList.Add(popup);
		});
		return popup;
	}

	/// <summary>
	/// 共通使用最終確認
	/// </summary>
	/// <param name="title"></param>
	/// <param name="content"></param>
	/// <param name="itemId"></param>
	/// <param name="consumeCount"></param>
	/// <param name="consumeCallback"></param>
	/// <param name="closeCallback"></param>
	/// <returns></returns>
	public static PopupCommonConsumeConfirm ShowPopupCommonConsumeConfirm(string title, string content, uint itemId, int consumeCount, Action consumeCallback, Action closeCallback = null)
	{
		PopupCommonConsumeConfirm popup = null;

		Access(instance =>
		{
			// Ordinary root; the item id, the count and both callbacks pass to Open, and
			// closeCallback may be null.
			popup = InstantiatePopup<PopupCommonConsumeConfirm>("PopupCommonConsumeConfirm", instance, false);
			popup.Open(title, content, itemId, consumeCount, consumeCallback, closeCallback);
			s_ShowList.Add(popup);
		});
		return popup;
	}
	#endregion
}
