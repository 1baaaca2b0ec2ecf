/*
 * Lets the player pick how many of each perfume-stone category to spend on a card, sends those
 * counts to the server, then plays a transfer effect and moves to a story scene. The menu loads
 * ten digit sprites once and gives each item a cap, the shared sprites and two callbacks. Each
 * item opens a slider popup. When the popup reports a count, the item redraws its three digits and
 * calls back, so the menu can re-sort particles and enable or disable the mix button from the
 * total. Pressing mix posts the counts, and a non-null reply runs the effect coroutine, stores the
 * result for the card status menu and loads the story.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One selectable category that holds the chosen count and shows it as three digit images. Init
/// must run before any other member, because it supplies the sprite array that CountReset reads.
/// </summary>
public class SkinShipTransferPerfumeItem : MonoBehaviour {

	/* --- フィールド --- */

	/* インスペクタから */
	[SerializeField] private int m_CategoryNum;		// 香水のカテゴリ
	[SerializeField] private Image m_OneDigitImg;	// １の位のイメージ
	[SerializeField] private Image m_TwoDigitImg;	// 10の位のイメージ
	[SerializeField] private Image m_ThreeDigitImg;	// 100の位のイメージ
	[SerializeField] private ParticleSystem m_Particle;		// 消費可能時に出すパーティクル
	[SerializeField] private GameObject m_StoneObj;			// 香水用の石のオブジェクト
	[SerializeField] private GameObject m_AnimStoneObj;		// アニメーション開始直後の石の欠片集合体のオブジェクト
	[SerializeField] private Transform m_BreakParticleRoot;	// アニメーション用の石の欠片のオブジェクトの親オブジェクト
    [SerializeField] private Animator m_Anim;

	/* 外部 */
	private Sprite[] m_DigitSprites;	// 数字のスプライトクラス配列
	/// <summary>
	/// Upper limit passed to the slider popup; the menu sets it to the owned amount, capped at 999.
	/// </summary>
	private int m_UseCount;				// 香水の最大数

	private System.Action m_SkinShipBtnCheckCallback;	// SkinShain決定ボタンの使用可能チェックコールバック
	private System.Action<bool> m_ParticleOrderChangeCallback;	// チェック使用可能でパーティクルのオーダー変更コールバック

	/* ゲッター/セッター */
	public GameObject GetStoneObj { get { return m_StoneObj; } }
	public GameObject GetAnimStoneObj { get { return m_AnimStoneObj; } }

	// 利用数のゲッター/セッター
	public int Count { get; private set; }

	/* --- 定数 --- */
	private const int PARTICLE_SORT_ORDER = 200;
	/// <summary>
	/// Sort orders for m_Particle: 1 while a popup is open so it draws behind the popup, 200
	/// otherwise.
	/// </summary>
	private const int PARTICLE_SORT_ORDER_BACK = 1;

	/// <summary>
	/// Digit positions passed to Global.GetDigitValue for the ones, tens and hundreds images.
	/// </summary>
	private const int ZERO_DIGIT_VALUE = 0;
	private const int ONE_DIGIT_VALUE = 1;
	private const int TWO_DIGIT_VALUE = 2;

	/* --- メソッド --- */
	// 初期化
	public void Init(int useCount, System.Action SkinShipBtnCheckCallback, Sprite[] digitSprites, System.Action<bool> particleOrderChangeCallback)
	{
		// 最大利用数をセットする
		m_UseCount = useCount;

		// The callbacks are stored before CountReset runs, so a reset already notifies the menu.
		m_SkinShipBtnCheckCallback = SkinShipBtnCheckCallback;
		m_ParticleOrderChangeCallback = particleOrderChangeCallback;
		m_DigitSprites = digitSprites;

		// 利用数をリセットしておく
		CountReset();
	}

	/// <summary>
	/// Called by the menu's transfer effect only for items with a non-zero count, to start this
	/// item's break animation.
	/// </summary>
	public void AnimEnabled()
	{
		m_Anim.enabled = true;
	}

	// 利用数のリセット
	private void CountReset()
	{
		Count = 0;

		// All three places take the sprite at index 0, matching a Count of 0.
		m_OneDigitImg.SetSprite(m_DigitSprites[0]);
		m_TwoDigitImg.SetSprite(m_DigitSprites[0]);
		m_ThreeDigitImg.SetSprite(m_DigitSprites[0]);

		if(null != m_SkinShipBtnCheckCallback) {	// Nullチェック
			m_SkinShipBtnCheckCallback(); }			// コールバック
	}

	/* --- ボタン処理 --- */
	// 移転
	public void OnTransfer()
	{
		SoundManager.PlaySE(2);

		// パーティクルのオーダー変更コールバック
		if(null != m_ParticleOrderChangeCallback) {	// Nullチェック
			// Passing true pushes every item's particle back to order 1 so it does not draw over
			// the popup; CountUpdate restores it.
			m_ParticleOrderChangeCallback(true); }

		// スライダー項目の値カスタムポップアップ起動
		PopupTransferPerfumeSlider _popup
			= PopupManager.ShowSkinShipPerfumeSlider(
				GlobalText.GetText(GlobalTextID.SKINSHIP_TRANSFER_POPUP_TITLE),
				m_CategoryNum,
				m_UseCount,
				Count,
				m_DigitSprites,
				CountUpdate
			);


		// チュートリアル
		if(TutorialManager.IsFirstTutorial) {
			// During the first tutorial, the popup's cancel button is handed to the tutorial step.
			TutorialManager.TutorialProcessRun(this.gameObject, _popup.m_CancelButton); }
	}

	/* --- コールバック --- */
	// 利用数の更新
	private void CountUpdate(int countNum)
	{
		// Given to the popup as its callback. The count is stored before the callbacks run, so the
		// menu's total sees the new value.
		Count = countNum;

		// 各桁のデジットスプライト更新
		int _onedDigit = Global.GetDigitValue(ZERO_DIGIT_VALUE, countNum);
		// Each returned value indexes the ten-sprite array, so it must lie in 0 to 9; the 999 cap
		// keeps the count within three places.
		int _towDigit = Global.GetDigitValue(ONE_DIGIT_VALUE, countNum);
		int _threeDigit = Global.GetDigitValue(TWO_DIGIT_VALUE, countNum);

		m_OneDigitImg.SetSprite(m_DigitSprites[_onedDigit]);
		m_TwoDigitImg.SetSprite(m_DigitSprites[_towDigit]);
		m_ThreeDigitImg.SetSprite(m_DigitSprites[_threeDigit]);

		// パーティクルのオーダー変更コールバック
		if(null != m_ParticleOrderChangeCallback) {	// Nullチェック
			// Brings the particles back to order 200 once the popup has reported a count.
			m_ParticleOrderChangeCallback(false); }

		// 香水決定ボタンの使用状態のチェック
		if(null != m_SkinShipBtnCheckCallback) {	// Nullチェック
			m_SkinShipBtnCheckCallback(); }			// コールバック
	}
	#region レイヤー
	/// <summary>
	/// Sets the sort order on each direct child of the fragment root; each child is expected to
	/// carry a Renderer.
	/// </summary>
	public void BreakParticleOrderChenge(int order)
	{
		for(int i = 0; i < m_BreakParticleRoot.childCount; ++i) {
			m_BreakParticleRoot.GetChild(i).GetComponent<Renderer>().sortingOrder = order;
		}
	}

	/// <summary>
	/// true puts the particle behind at order 1, false in front at order 200.
	/// </summary>
	public void ParticleOraderLayerSet(bool isBack)
	{
		if (isBack) {
			m_Particle.GetComponent<Renderer>().sortingOrder = PARTICLE_SORT_ORDER_BACK;
		} else {
			m_Particle.GetComponent<Renderer>().sortingOrder = PARTICLE_SORT_ORDER;
		}
	}
	#endregion
}


/// <summary>
/// スキン衣装香水の移転ページ
/// </summary>
public class SkinShipTransferPerfumeMenu : BaseMenu {
    #region データ
    #region シリアライズ, 
    /* インスペクタから */
    [SerializeField] private Button m_MixButton;                    // 香水決定ボタン
	[SerializeField] private Image m_MixButtonImg;					// 香水決定ボタンのイメージ
	[SerializeField] private Image m_BottleImg;						// 香水瓶（名前）イメージ
	/// <summary>
	/// One entry per category. Index i maps to category key i+1 in the request, and the request
	/// reads keys 1 to 4, so at least four entries are needed.
	/// </summary>
	[SerializeField] private SkinShipTransferPerfumeItem[]			// 香水移転アイテム
		m_TransferPefumeItems;

	[SerializeField] private UnityUIAtlas m_SkinShipUIAtlas;		// スキン衣装用のUIAtlas
	[SerializeField] private UnityUIAtlas m_CommonUIAtlas;			// 共通UIのUIAtlas
	[SerializeField] private Animator m_MixAnim;					// 決定時のアニメーター

	[SerializeField] private Animator m_BottleAnim;					// 瓶を揺らすアニメーター

	[SerializeField] private GameObject m_AnimBottleObj;			// 揺れる瓶の画像
	[SerializeField] private GameObject m_AnimCoverObj;				// 反映演出用の画面の暗転
	[SerializeField] private ParticleSystem m_BottleParticleCross;	// 瓶用のパーティクル(横用)
	[SerializeField] private ParticleSystem m_BottleParticleRiple;	// 瓶用のパーティクル(魔法陣用)
    #endregion


    /* 外部 */		
    public GameObject m_SkinShipButton;	// スキン衣装ボタンのokジャッジ用オブジェクト

	/// <summary>
	/// Filled in Init with ten sprites, one per digit, and shared by reference with every item.
	/// </summary>
	private Sprite[] m_DigitSprites		                    // 桁の数値スプライト
        = new Sprite[DIGIT_SPRITE_CREATE_COUNT];
	/// <summary>
	/// Set only when the API replies; read by the effect and by the transition.
	/// </summary>
	private Data_SkinShipResult m_SkinShipResultData;		// スキン衣装処理結果
	private Data_CardParam m_UserCardParamData;				// ユーザーカードのパラメータデータ
	#endregion

	#region 定数
	// 各桁のスプライト参照用のスプライト名
	private static readonly int DIGIT_SPRITE_CREATE_COUNT = 10;
	/// <summary>
	/// Formatted with 0 to 9 to fetch each digit sprite from the skin-ship atlas.
	/// </summary>
	private const string DIGIT_LABEL_NAME = "skp_label_number_{0}";
	// 変換の最大値
	private const int TRANSFER_MAX_COUNT = 999;


	// 香水決定ボタンのスプライト名
	private const string MIX_BTN_BASE_NAME = "com_btn_l_special{0}";
	/// <summary>
	/// Appended to the mix button sprite name when nothing is selected; an empty suffix gives the
	/// enabled sprite.
	/// </summary>
	private const string MIX_BTN_BASE_OFF_NAME = "_off";

	// 瓶イメージのスプライト名
	private const string GLASS_BASE_NAME = "skp_glass_{0}";

	// パーティクルのオーダー
	private const int ITEM_BREAK_PARTICLE_ORADER = 102;
	/// <summary>
	/// Orders given to the fragment and bottle particle renderers when the transfer effect starts.
	/// </summary>
	private const int BOTTLE_PARTICLE_ORDER = 102;

	// 決定時アニメーションのハッシュ
	private static readonly int MIX_ANIM_HASH = Animator.StringToHash("Base Layer.Interact_02");

	#endregion

	/* --- メソッド --- */
	#region 初期化
	// 初期化
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);

		// UIの初期化
		CommonUIInit();

		// 各桁のスプライト生成
		for(int i = 0; i < m_DigitSprites.Length; ++i) {
			// Sprite i is named with digit i, so the array index equals the digit it shows.
			m_DigitSprites[i] = m_SkinShipUIAtlas.GetSprite(
					string.Format(DIGIT_LABEL_NAME, i));
		}


		// ユーザーカードのパラメータデータ取得
		if (hash.ContainsKey("userCardParamData")) {
			// Without this key m_UserCardParamData stays null, yet ApiSkinShipResult reads its
			// ids.
			m_UserCardParamData = (Data_CardParam)hash["userCardParamData"];
		}


		// 香水項目の初期化
		for(int i = 0; i < m_TransferPefumeItems.Length; ++i) {
			int _maxCount = 0;
			// Caps each item at the smaller of the owned amount for the same index and 999. For
			// example, 1200 owned gives 999 and 35 owned gives 35. The owned list is indexed by
			// item position, so it must be at least as long as the item array.
			if(TRANSFER_MAX_COUNT > Global.GetMagicQuartzCountList()[i]) {
				_maxCount = Global.GetMagicQuartzCountList()[i];
			}else{
				_maxCount = TRANSFER_MAX_COUNT;
			}
			// 所持数で初期化
			m_TransferPefumeItems[i].Init(
				_maxCount,
				MixButtonEnableCheck,
				m_DigitSprites,
				PerfumeItemOrderLayerChenge
			);

		}


		// フェードインセット
		ScreenManager.FadeIn(() => {
			// チュートリアルセット
			if(TutorialManager.IsFirstTutorial) {
				// The tutorial step starts only after the fade-in finishes, and it points at the
				// first item.
				TutorialManager.TutorialProcessRun(m_TransferPefumeItems[0].gameObject);
			}
		});
	}

	/// <summary>
	/// Given to every item as its order-change callback, so one item's popup moves all items'
	/// particles together.
	/// </summary>
	private void PerfumeItemOrderLayerChenge(bool isBack)
	{
		for(int i = 0; i < m_TransferPefumeItems.Length; ++i) {
			m_TransferPefumeItems[i].ParticleOraderLayerSet(isBack);
		}
	}
	#endregion

	#region UI初期化
	// 共通UIの初期化
	private void CommonUIInit()
	{
		CommonUI.ShowTitle(CommonUI.eMenuArea.Relation, GlobalText.GetText(GlobalTextID.SKINSHIP_WINDOW_TITLE));	// １段目タイトル
		CommonUI.HideFooter();																						// フッター
		CommonUI.ShowMagicQuartzItem();																				// 魔法石ポイント
		CommonUI.ShowHome();																						// ホームボタン
	}
	#endregion

	#region 決定ボタンのチェック
	/* --- 決定ボタンのチェック --- */
	// 決定ボタンの使用のチェック
	private void MixButtonEnableCheck()
	{
		// 香水の合計数が０の時は
		if(0 == CheckTotalPefumeCount()) {
			// Disabling the Button component blocks clicks, while the image switches to the off
			// sprite.
			m_MixButton.enabled = false;
			m_MixButtonImg.SetSprite(m_CommonUIAtlas, string.Format(MIX_BTN_BASE_NAME, MIX_BTN_BASE_OFF_NAME));
		}else{
			m_MixButton.enabled = true;
			m_MixButtonImg.SetSprite(m_CommonUIAtlas, string.Format(MIX_BTN_BASE_NAME, string.Empty));
		}

		// 初回チュートリアル時
		if(TutorialManager.IsFirstTutorial &&
			!TutorialManager.IsFirstProgress(TutorialManager.eFirstProgress.SkinshipItemTransfer)) {

			// The three slots stay null unless the tutorial is at the SkinshipItemTransferAft_4
			// stage. That stage gets the first item's count, its object and the skin-ship button.
			object[] _tutorialProcessArgs = new object[3];
			if(SingletonMonoBehaviour<TutorialManager>.Instance.FirstProgress ==
				TutorialManager.eFirstProgress.SkinshipItemTransferAft_4) {
				_tutorialProcessArgs[0] = m_TransferPefumeItems[0].Count;
				_tutorialProcessArgs[1] = m_TransferPefumeItems[0].gameObject;
				_tutorialProcessArgs[2] = m_SkinShipButton.gameObject;
			}
			TutorialManager.TutorialProcessRun(_tutorialProcessArgs);
		}
	}

	// 香水の合計数を数える
	private int CheckTotalPefumeCount()
	{
		// Sum of every item's Count; it is zero only when nothing is chosen in any category.
		int _total = 0;
		for(int i = 0; i < m_TransferPefumeItems.Length; ++i) {
			_total += m_TransferPefumeItems[i].Count;
		}
		return _total;
	}
	#endregion

	#region 香水の完成ボタン
	// 香水の作成、決定ボタンタップ時用
	public void OnMix()
	{
		// Touch is blocked before the request goes out, and the success path goes on to another
		// scene.
		ScreenManager.touchGuardEnable = true;	// タッチ操作出来ないようにする
		SoundManager.PlaySE(2);
		ApiSkinShipResult();
	}

    private void BottleParticleOrderChange()
    {
        m_BottleParticleCross.GetComponent<Renderer>().sortingOrder = BOTTLE_PARTICLE_ORDER;
        m_BottleParticleRiple.GetComponent<Renderer>().sortingOrder = BOTTLE_PARTICLE_ORDER;
    }

    // 移転演出
    private IEnumerator TransferAnimStart(System.Action endCallback)
	{
		// Half-second pause before the effect. The sound sequence then runs in its own coroutine
		// alongside the rest.
		yield return new WaitForSeconds(0.5f);

		StartCoroutine(SoundPlay());


		m_AnimCoverObj.SetActive(true);
		m_AnimBottleObj.SetActive(true);

        BottleParticleOrderChange();

		// スキン衣装香水項目のアニメーションの有効化
		for(int i = 0; i < m_TransferPefumeItems.Length; ++i) {
			// Items with a count swap their stone for the fragment object and play their break
			// animation at order 102. Empty items push their particle back to order 1.
			if(0 != m_TransferPefumeItems[i].Count) {
				// オブジェクト切り替え（石 ⇒ 破片）
				m_TransferPefumeItems[i].GetStoneObj.SetActive(false);
				m_TransferPefumeItems[i].GetAnimStoneObj.SetActive(true);
				m_TransferPefumeItems[i].BreakParticleOrderChenge(ITEM_BREAK_PARTICLE_ORADER);

				m_TransferPefumeItems[i].AnimEnabled();
			}else{
                m_TransferPefumeItems[i].ParticleOraderLayerSet(true);
            }
		}

		int _bottleType = m_SkinShipResultData.BottleType;
		// The bottle sprite comes from the server's BottleType, looked up through SenkokuUtil.
		m_BottleImg.SetSprite(m_SkinShipUIAtlas, string.Format(GLASS_BASE_NAME, SenkokuUtil.GetSkinShipGlassImageName(_bottleType)), true);

		m_MixAnim.enabled = true;
		m_BottleAnim.enabled = true;

		// Polls once per frame until Global.AnimatorCheck reports the Interact_02 state on the mix
		// animator, then hands control to the callback.
		bool animEndFlg = false;
		do {
			animEndFlg = Global.AnimatorCheck(m_MixAnim, MIX_ANIM_HASH, 1);
			yield return null;
		} while(!animEndFlg);

		// アニメーションエンドコールバック
		if(null != endCallback) {
			// Here the callback is TransitionSkinShipADV, given by ApiSkinShipResultSuccess.
			endCallback(); }

		yield break;
	}

	/// <summary>
	/// Plays three effects at 0, 1.1 and 1.9 seconds after it starts.
	/// </summary>
	private IEnumerator SoundPlay()
	{
		SoundManager.PlaySE(1025);
		yield return new WaitForSeconds(1.1f);
		SoundManager.PlaySE(1026);
		yield return new WaitForSeconds(0.8f);
		SoundManager.PlaySE(1027);
	}
	#endregion

	#region API
	// ＡＰＩ
	private void ApiSkinShipResult()
	{
		// Keys are category numbers as strings; key "1" holds item 0's count.
		Dictionary<string, int> _allCountList = GetAllCategoryCountList();

		Hashtable __postData = new Hashtable();
		__postData["userID"] = Global.UserId;
		__postData["userCardID"] = m_UserCardParamData.UserCardId;
		__postData["mstCardID"] = m_UserCardParamData.MstCardId;

		__postData["skinshipPoint1"] = _allCountList["1"];
		__postData["skinshipPoint2"] = _allCountList["2"];
		__postData["skinshipPoint3"] = _allCountList["3"];
		__postData["skinshipPoint4"] = _allCountList["4"];

		// チュートリアル初回時かどうか
		string url = TutorialManager.IsFirstTutorial ? "tutorial/skinshipProcess" : "skinship/process";

		Api.Request(
			url,
			__postData,
			(result) => {
				// API受け取り成功
				ApiSkinShipResultSuccess(result);

				// チュートリアルのセット
				if(TutorialManager.IsFirstTutorial) {
					TutorialManager.TutorialProcessRun(m_SkinShipButton);
				}
			},
			ApiSkinShipFaild
		);
	}

	// API受け取り成功
	private void ApiSkinShipResultSuccess(object result)
	{
		// A null reply leaves the menu as it is. Otherwise the BGM fades over two seconds while
		// the effect coroutine runs, and the coroutine then calls TransitionSkinShipADV.
		if(null != result) {
			m_SkinShipResultData = new Data_SkinShipResult(result);
			if(null != m_SkinShipResultData) {
				// 移転演出
				SoundManager.FadeOutVolumeBGM(2f);
				StartCoroutine(TransferAnimStart(TransitionSkinShipADV));
			}
		}
	}

	IEnumerator ApiSkinShipFaild()
	{
		yield return null;
	}
	#endregion

	#region 遷移
	/* --- 遷移 --- */
	// 衣装付与アドベンチャーページへ
	private void TransitionSkinShipADV()
	{
		// Hashテーブルセット
		var _hash = new Dictionary<string, object>();
		// These entries tell the story scene which script to play and which menu to return to.
		_hash.Add("story_name", m_SkinShipResultData.ScenarioScriptId);
		_hash.Add("type", StoryScene.eStory_Type.SKINSHIP);
		_hash.Add("back_menu", eMenu.SkinShipCardStatus);

		// 結果のスタティックセット
		SkinShipCardStatusMenu.SetSkinShipResultData(true, m_UserCardParamData, m_SkinShipResultData);

        #region Analytics
        if (m_SkinShipResultData.GetPersonalBonusIdList != null)
        {
            List<string> _flaNameList = new List<string>();
            List<int> _flaStatusList = new List<int>();

            List<uint> _perIdList = m_SkinShipResultData.GetPersonalBonusIdList;

            // Indexed by PersonalStatusKind; any kind beyond the table falls back to index 0.
            string[] _parameterNameTable = new string[] {
                "none", "hp", "atack", "deffence", "speed", "skill_up", "skill_add"
            };

            for (int i = 0; i < _perIdList.Count; i++)
            {
                MasterPersonalBonusData _bonusData = MasterBase<MasterPersonalBonusData>.Get(_perIdList[i].ToString());
                if (_bonusData == null)
                {
                    // Bonus ids with no master record, or with a missing status record, are
                    // skipped, so the lists can be shorter than the id list.
                    continue;
                }

                uint _pStatusId = _bonusData.PersonalStatusId;
                MasterPersonalStatusData _statusData = MasterBase<MasterPersonalStatusData>.Get(_pStatusId.ToString());
                if (_statusData == null)
                {
                    continue;
                }

                // For example, kind 3 gives "deffence" and kind 9 gives "none".
                _flaNameList.Add(_parameterNameTable[_statusData.PersonalStatusKind < _parameterNameTable.Length ? _statusData.PersonalStatusKind : 0]);
                _flaStatusList.Add(_statusData.PersonalStatusValue);
            }
            
            // Five fixed slots hold the card id at 0 and the four category counts at 1 to 4, then
            // one slot per status from index 5. Two statuses make seven parameters.
            Firebase.Analytics.Parameter[] _flaParameters = new Firebase.Analytics.Parameter[_flaNameList.Count + 5];
            _flaParameters[0] = new Firebase.Analytics.Parameter("mst_card_id", m_UserCardParamData.MstCardId.ToString());
            // Category 1 is logged as red, 2 as yellow, 3 as blue and 4 as green.
            string[] _sType = new string[] { "red", "yellow", "blue", "green" };

            Dictionary<string, int> _MagicCountDict = GetAllCategoryCountList();
            for (int i = 1; i <= 4; ++i)
            {
                _flaParameters[i] = new Firebase.Analytics.Parameter("skin_ship_point_" + _sType[i - 1], _MagicCountDict["" + i].ToString());
            }

            for (int i = 0; i < _flaNameList.Count; ++i)
            {
                _flaParameters[5 + i] = new Firebase.Analytics.Parameter("personal_status_" + _flaNameList[i], _flaStatusList[i].ToString());
            }

            Firebase.Analytics.FirebaseAnalytics.LogEvent("skin_ship", _flaParameters);
        }
        #endregion


        // Hashテーブルのセット
        StoryScene.Hash = _hash;

		// 設定した上でフェードアウトする
		ScreenManager.FadeOut(0.5f, Color.white, () => {
			UnitySceneManager.LoadScene(eScene.Story, null, true);
		});

	}
	#endregion

    #region 戻るボタン
    protected override void OnBack()
	{
		base.OnBack();

		// Touch stays blocked through the fade until the card status menu loads.
		ScreenManager.touchGuardEnable = true;	// タッチ操作出来ないようにする
		ScreenManager.FadeOut(() => {
			UnitySceneManager.LoadMenu(eMenu.SkinShipCardStatus, null, false);
		});
	}
	#endregion

	#region 石屋
	public void onStoneShop()
	{
	}
	#endregion

	#region メニュー終了
	public override void OnExit()
	{
		base.OnExit();
	}
	#endregion

	#region それぞれのカテゴリー数を辞書配列にして返す
	/// <summary>
	/// Builds a fresh dictionary from the current counts on each call, so the request and the
	/// analytics read the same values.
	/// </summary>
	Dictionary<string, int> GetAllCategoryCountList()
	{
		Dictionary<string, int> dic = new Dictionary<string, int>();
		for (int i = 0; i < m_TransferPefumeItems.Length; ++i) {
			dic.Add((i + 1).ToString(), m_TransferPefumeItems[i].Count);
		}
		return dic;
	}
	#endregion
}
