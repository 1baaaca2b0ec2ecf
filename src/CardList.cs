/*
 * Builds and refreshes a scrolling grid of card cells from a list of card parameters, and plays a
 * blink effect on cells that show a limit-break reward after a gacha. A create or update call
 * stores the list, loads the first thumbnails in order, then starts a background coroutine that
 * loads the rest and raises ThumnailUpdateEvent after each load. Cells set up before their
 * thumbnail exists subscribe to that event so they can pull the sprite later through
 * GetThumnailCallback. Loaded resource keys are collected so that CardThumResourceRelease, also
 * run from OnDestroy, can unload them. Update drives the shared blink alpha for every CanvasGroup
 * registered in m_BlinkCanvasDic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardList : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_CardGridItemRect = null;                // セルサイズにしている

    [SerializeField]
    private UtilScrollRectSe m_ScrollRectSe;

    private Action<DataBase> m_OnClickCallback;

    // 表示中のカードリストサムネの解放用Id
    private List<ulong> m_CardListThumResourceKeyList;

    /// <summary>
    /// Shared blink state: Update advances the time, and every registered cell gets the same alpha,
    /// so all blinking cells stay in step.
    /// </summary>
    private float m_BlinkAlphaValue;
    private float m_BlinkTime;

    /// <summary>
    /// Filled with the type name from SenkokuUtil.GetCardTypeName to build a type icon sprite name;
    /// it is used for both the normal and the evolved icon.
    /// </summary>
    private const string TYPE_COLOR_ICON_NAME = "cad_icon_type_{0}";

    private static readonly Color32 SPECIAL_SKILL_OUTLINE_COLOR = new Color32(0xDD, 0x00, 0x00, 0xFF);
    private static readonly Color32 NORMAL_SKILL_OUTLINE_COLOR = new Color32(0xDD, 0xB8, 0x00, 0xFF);

    private const string SUB_CARD_NAME_FORMAT = "[{0}]";
    private const string TYPE_ICON_NAME_FORMAT = "cad_ribbon_{0}";
    private const string TYPE_ICON_NAME_EVOLUTION = "evolution";
    private const string TYPE_ICON_BREAKAWAY = "betrayal";
    private const string SKILL_COVER_NORMAL = "cad_base_skill_yellow";
    private const string SKILL_COVER_SPECIAL = "cad_base_skill_red";
    private const string TYPE_ICON_NEW = "new";

    /// <summary>
    /// Wrap point for m_BlinkTime. It is a multiple of PingPong's period of 2, so subtracting it
    /// keeps the phase: 10000.3 becomes 0.3, and PingPong gives 0.3 both before and after the wrap.
    /// </summary>
    private const float BLINK_TIME_LIMIT = 10000f;

    private const string FRAME_FORMAT_NAME = "cad_flame_strip_{0}";
    private const string FRAME_EVOLUTION_NAME = "evilution";
    private const string FRAME_NORMAL_NAME = "normal";

    private static readonly Color32 COVER_COLOR_RED = new Color32(0xD4, 0x1F, 0x1F, 0x7F);
    private static readonly Color32 COVER_COLOR_GREEN = new Color32(0x1F, 0xD4, 0x56, 0x7F);
    private static readonly Color32 COVER_COLOR_BLUE = new Color32(0x1F, 0x4A, 0xD4, 0x7F);

    private static readonly Color32 LINE_COLOR_RED = new Color32(0x95, 0x07, 0x07, 0x7F);
    private static readonly Color32 LINE_COLOR_GREEN = new Color32(0x1E, 0x95, 0x07, 0x7F);
    private static readonly Color32 LINE_COLOR_BLUE = new Color32(0x07, 0x28, 0x94, 0x7F);

    private const string TYPE_COLOR_BASE_IMG_NAME = "cad_base_type";
    private const string TYPE_COLOR_BASE_2_IMG_NAME = "cad_base_type_2";

    /// <summary> 限界突破　非更新Hash／更新objHash </summary>
    private Dictionary<string, object> m_BlinkCanvasDic = new Dictionary<string, object>();

    /// <summary> サムネキャッシュ用Hash、スクロール用カードID </summary>
    private Dictionary<uint, Sprite> m_ThumnailDic = new Dictionary<uint, Sprite>();

    /// <summary>
    /// Indexed by card position in the list, not by card ID. Entries are filled only for
    /// MaxLimitBreak cards during gacha creation and stay null elsewhere.
    /// </summary>
    private Sprite[] m_MaxLimitBreakItemThumnails;
    /// <summary>
    /// Running count used for the MaxLimitBreak display. UserListItemInit resets it to the
    /// configured base for each cell, and SetGachaResultEffect then adds matches to it.
    /// </summary>
    private int m_MaxLimitBreakCardCount = Configuration.CARD_MAX_LIMITBREAK_COUNT;

    /// <summary>
    /// Current status-view index. It is applied to every cell by OnDispChange and cycled by
    /// OnDispAddChange.
    /// </summary>
    private int m_DispType;

    /// <summary>引いたカード情報リスト</summary>
    private List<Data_CardParam> m_CardParamList = new List<Data_CardParam>();

    /// <summary>ガチャから遷移した際にtrueになる</summary>
    private bool m_IsGacha;

    /// <summary> サムネイル更新用コルーチン </summary>
    IEnumerator m_ThumnailLoadUpdateCor;

    [SerializeField]
    private ItemListCreator m_ItemListCreator;

    public ItemListCreator GetItemListCreator
    {
        get { return m_ItemListCreator; }
    }

    public UtilScrollRectSe GetScrollRectSe
    {
        get { return m_ScrollRectSe; }
    }

    /// <summary>
    /// Raised by UpdateThumnailLoad after each background thumbnail load. Creation resets it to
    /// null so that cells from an earlier list drop their subscriptions.
    /// </summary>
    private event Action ThumnailUpdateEvent;

    /// <summary>
    /// The blink starts at 1 because PingPong(1, 1) is 1, so the first frame begins at the peak of
    /// the ping-pong curve rather than at 0.
    /// </summary>
    private void Start()
    {
        m_BlinkAlphaValue = 0f;
        m_BlinkTime = 1f;
    }

    /// <summary>
    /// Runs only while at least one cell is registered for blinking. Each stored value is cast to
    /// CanvasGroup, so anything added to m_BlinkCanvasDic must be one.
    /// </summary>
    private void Update()
    {
        // 限界突破カードの点滅演出処理
        if (m_BlinkCanvasDic.Count == 0)
        {
            return;
        }

        // Uses BattleManager's master delta time rather than Unity's Time.deltaTime, so the blink
        // speed follows that clock.
        m_BlinkTime += BattleManager.masterDeltaTime;

        // PingPong with length 1 goes 0 to 1 to 0 over every 2 seconds of blink time. The eased
        // value becomes the alpha for every registered cell.
        float t = Mathf.PingPong(m_BlinkTime, 1);
        m_BlinkAlphaValue = UtilBattle.Ease_Cubic_Out(t, 0, 1, 1);

        var list = new List<string>(m_BlinkCanvasDic.Keys);
        CanvasGroup canvas;
        for (int i = 0; i < list.Count; i++)
        {
            canvas = (CanvasGroup)m_BlinkCanvasDic[list[i]];
            canvas.alpha = m_BlinkAlphaValue;
        }

        if (m_BlinkTime >= BLINK_TIME_LIMIT)
        {
            m_BlinkTime = m_BlinkTime - BLINK_TIME_LIMIT;
        }
    }

    /// <summary>
    /// ユーザーのカードリスト生成
    /// </summary>
    /// <param name="userCardParamList"> ユーザーカードリスト </param>
    /// <param name="onClickCallbackList"> アイテムのON CLICK イベントコールバック </param>
    /// <param name="initThumnailLoadCount"> 最初にロードしておくサムネイルの枚数 </param>
    /// <param name="onLongClickCallbackList"> アイテムの長押しイベント </param>
    /// <param name="createEndCallback"> 生成終了通知のコールバック </param>
    /// <param name="isGacha"> ガチャ演出時用のフラグ </param>
    public void UserListCreate(List<Data_CardParam> userCardParamList, List<Action<CardGridItem>> onClickCallbackList, int initThumnailLoadCount, List<Action<CardGridItem>> onLongClickCallbackList, Action createEndCallback = null, bool isGacha = false)
    {
        // Set before the coroutine starts because UserListItemInit reads it for each cell. The
        // optional-init overload leaves it as the last call of this overload set it.
        m_IsGacha = isGacha;

        StartCoroutine(UserListCreateCoroutine(userCardParamList, onClickCallbackList, initThumnailLoadCount, onLongClickCallbackList, createEndCallback));
    }

    /// <summary>
    /// ユーザーのカードリスト生成・コルーチン
    /// </summary>
    private IEnumerator UserListCreateCoroutine(List<Data_CardParam> userCardParamList, List<Action<CardGridItem>> onClickCallbackList, int initThumnailLoadCount, List<Action<CardGridItem>> onLongClickCallbackList, Action createEndCallback = null)
    {
        // The thumbnail loaders read m_CardParamList rather than the parameter, so it must be
        // stored before they run. A background loader from an earlier list is stopped first, so it
        // cannot keep reading the replaced list.
        m_CardParamList = userCardParamList;
        if (m_ThumnailLoadUpdateCor != null) StopCoroutine(m_ThumnailLoadUpdateCor);
        ThumnailUpdateEvent = null;

        // リリース用Idリストの初期化
        m_CardListThumResourceKeyList = new List<ulong>();

        // Gacha item thumbnails are loaded one at a time, and each yield waits for that load. The
        // array therefore holds every MaxLimitBreak sprite before any cell is set up, and
        // SetGachaResultEffect reads it by cell index.
        if (m_IsGacha)
        {
            // 上限解放枠用のサムネリスト初期化
            m_MaxLimitBreakItemThumnails = new Sprite[userCardParamList.Count];

            // ガチャ演出表示時にフラグチェックしてから、限界解放用の本数でチェックするので、
            // ここで初期化してしまうとロードできないので、ガチャのときだけ初期化
            for (int i = 0; i < userCardParamList.Count; i++)
            {
                // A per-iteration copy of the index, so the load callback writes to the slot of
                // the card that started the load.
                int id = i;

                if (userCardParamList[id].GetCardType == (int)Data_GachaList.eGachaResultType.MaxLimitBreak)
                {
                    // 上限解放カードのときは上限開放枠をつける
                    yield return StartCoroutine(ResourceLoad.LoadItemTexture(
                        userCardParamList[id].SaleItemList[0].MstItemId, delegate(ulong key, ResourceObj resObj, Sprite obj)
                    {
                        m_MaxLimitBreakItemThumnails[id] = obj;

                        m_CardListThumResourceKeyList.Add(key);
                    }
                    ));
                }
            }
        }

        // 初期サムネイル読み込み
        yield return InitThumnailLoad(initThumnailLoadCount);

        // 残りを徐々に読み込むコルーチンを開始
        m_ThumnailLoadUpdateCor = UpdateThumnailLoad(initThumnailLoadCount);
        if (m_ThumnailLoadUpdateCor != null)
        {
            StopCoroutine(m_ThumnailLoadUpdateCor);
            StartCoroutine(m_ThumnailLoadUpdateCor);
        }

        // Yielding the IEnumerator runs InitThumnailLoad as a nested coroutine, so the first
        // thumbnails are cached before any cell is set up and cells within that count receive a
        // sprite directly.
        m_ItemListCreator.Init(userCardParamList.Count, m_CardGridItemRect, 
        delegate(int count, GameObject obj) 
        {
            // The setup delegate gets a cell index. Indices outside the card list hide the cell,
            // and the rest are filled from the card at that index. When a callback list is given,
            // it must have an entry for every card index.
            if (count < 0 || userCardParamList.Count <= count)
            {
                //作製個数を超えたリソースはセットアップされないので、ここで格納
                obj.SetActive(false);
                return;
            }

            obj.SetActive(true);
            CardGridItem cardGridItem = obj.GetComponent<CardGridItem>();
            // A cached thumbnail is passed when one exists. Otherwise null is passed, and
            // UserListItemInit makes the cell wait for ThumnailUpdateEvent.
            UserListItemInit(cardGridItem, count, userCardParamList[count],
                m_ThumnailDic.ContainsKey(userCardParamList[count].MstCardId) ? m_ThumnailDic[userCardParamList[count].MstCardId] : null,
                onClickCallbackList != null ? onClickCallbackList[count] : null,
                onLongClickCallbackList != null ? onLongClickCallbackList[count] : null);
        },
        null
        , true);

        //表示の更新
        OnDispChange(false);

        // Runs after the grid is set up and the first thumbnails are loaded. The background loader
        // may still be running at this point.
        if (createEndCallback != null) createEndCallback();

		yield break;
	}

	/// <summary>
	/// ユーザーのカードリスト生成（オプション付）
	/// </summary>
	/// <param name="userCardParamList"></param>
	/// <param name="onClickCallbackList"></param>
	/// <param name="onCustomInit"></param>
	/// <param name="initThumnailLoadCount"></param>
	/// <param name="onLongClickCallbackList"></param>
	/// <param name="createEndCallback"></param>
	public void UserListCreate(List<Data_CardParam> userCardParamList, List<Action<CardGridItem>> onClickCallbackList, Action<int, CardGridItem> onCustomInit, int initThumnailLoadCount, List<Action<CardGridItem>> onLongClickCallbackList, Action createEndCallback = null)
	{
		// Same flow as the other overload, but calls onCustomInit for each shown cell after the
		// standard setup. It has no gacha flag and does not preload gacha item thumbnails.
		StartCoroutine(UserListCreateCoroutine(userCardParamList, onClickCallbackList, onCustomInit, initThumnailLoadCount, onLongClickCallbackList, createEndCallback));
	}

	/// <summary>
	/// ユーザーのカードリスト生成・コルーチン（オプション付）
	/// </summary>
	private IEnumerator UserListCreateCoroutine(List<Data_CardParam> userCardParamList, List<Action<CardGridItem>> onClickCallbackList, Action<int, CardGridItem> onCustomInit, int initThumnailLoadCount, List<Action<CardGridItem>> onLongClickCallbackList, Action createEndCallback = null)
	{
		m_CardParamList = userCardParamList;
		if (m_ThumnailLoadUpdateCor != null) StopCoroutine(m_ThumnailLoadUpdateCor);
		ThumnailUpdateEvent = null;

		// リリース用Idリストの初期化
		m_CardListThumResourceKeyList = new List<ulong>();

		// 初期サムネイル読み込み
		yield return InitThumnailLoad(initThumnailLoadCount);

		// 残りを徐々に読み込むコルーチンを開始
		m_ThumnailLoadUpdateCor = UpdateThumnailLoad(initThumnailLoadCount);
		if (m_ThumnailLoadUpdateCor != null)
		{
			StopCoroutine(m_ThumnailLoadUpdateCor);
			StartCoroutine(m_ThumnailLoadUpdateCor);
		}

		m_ItemListCreator.Init(userCardParamList.Count, m_CardGridItemRect,
		delegate (int count, GameObject obj) {
			if (count < 0 || userCardParamList.Count <= count)
			{
				//作製個数を超えたリソースはセットアップされないので、ここで格納
				obj.SetActive(false);
				return;
			}

			obj.SetActive(true);
			CardGridItem cardGridItem = obj.GetComponent<CardGridItem>();
			UserListItemInit(cardGridItem, count, userCardParamList[count],
				m_ThumnailDic.ContainsKey(userCardParamList[count].MstCardId) ? m_ThumnailDic[userCardParamList[count].MstCardId] : null,
				onClickCallbackList != null ? onClickCallbackList[count] : null,
				onLongClickCallbackList != null ? onLongClickCallbackList[count] : null);

			// Runs after UserListItemInit, so anything the custom init sets on the cell takes
			// effect over the standard values.
			if (onCustomInit != null)
			{
				onCustomInit(count, cardGridItem);
			}
		},
        null
		, true);

		//表示の更新
		OnDispChange(false);

		if (createEndCallback != null) createEndCallback();

		yield break;
	}

	/// <summary>
	/// 初期サムネイル読み込み
	/// </summary>
	IEnumerator InitThumnailLoad(int max)
    {
        // listCount is the smaller of max and the card count. With 30 cards and max 12, 12 are
        // loaded; with 5 cards, 5 are loaded; a max of 0 or less loads none.
        int listCount = 0;
        if (m_CardParamList.Count > max)
        {
            listCount = max;
        }
        else
        {
            listCount = m_CardParamList.Count;
        }

        for (int i = 0; i < listCount; i++)
        {
            int id = i;
            // The callback may run after the list is replaced, so it keeps the ID it loaded.
            uint mstCardId = m_CardParamList[id].MstCardId;

            // Cards that share an ID, or whose ID was cached by an earlier list, are not loaded
            // again. The cache is keyed by card ID, not by position.
            if (!m_ThumnailDic.ContainsKey(m_CardParamList[id].MstCardId))
            {
                yield return StartCoroutine(ResourceLoad.LoadCardListThumTextrure(
                    m_CardParamList[id].MstCardId, delegate (ulong key, ResourceObj resObj, Sprite obj)
                {
                    // Checked again inside the callback because Dictionary.Add throws on a
                    // duplicate key. The sprite and key are stored only if no other load has added
                    // this ID first.
                    if (!m_ThumnailDic.ContainsKey(mstCardId))
                    {
                        m_ThumnailDic.Add(mstCardId, obj);

                        m_CardListThumResourceKeyList.Add(key);
                    }
                }
                ));
            }
        }
    }

    /// <summary>
    /// 残りを徐々に読み込む
    /// </summary>
    IEnumerator UpdateThumnailLoad(int count)
    {
        // Continues from the index where InitThumnailLoad stopped. When count is at or past the
        // end of the list, nothing is loaded.
        for (int i = count; i < m_CardParamList.Count; i++)
        {
            int id = i;
            uint mstCardId = m_CardParamList[id].MstCardId;

            if (!m_ThumnailDic.ContainsKey(m_CardParamList[id].MstCardId))
            {
                yield return StartCoroutine(ResourceLoad.LoadCardListThumTextrure(
                    m_CardParamList[id].MstCardId, delegate (ulong key, ResourceObj resObj, Sprite obj)
                {
                    if (!m_ThumnailDic.ContainsKey(mstCardId))
                    {
                        m_ThumnailDic.Add(mstCardId, obj);

                        m_CardListThumResourceKeyList.Add(key);
                    }
                }
                ));

                // Fired only after a real load, not for IDs that were already cached. Every
                // subscribed cell is notified each time, and each looks up its own ID through
                // GetThumnailCallback.
                if (ThumnailUpdateEvent != null)
                {
                    ThumnailUpdateEvent();
                }
            }
        }
    }

    /// <summary>
    /// Handed to cells as a lookup. It returns null while the ID is not cached yet, so a cell can
    /// be asked again after a later load.
    /// </summary>
    Sprite GetThumnailCallback(uint mstCardId)
    {
        return m_ThumnailDic.ContainsKey(mstCardId) ? m_ThumnailDic[mstCardId] : null;
    }

    /// <summary>
    /// ユーザーリスト更新
    /// </summary>
    public void UserListUpdate(List<Data_CardParam> userCardParamList, List<Action<CardGridItem>> onClickCallbackList, int initThumnailLoadCount, List<Action<CardGridItem>> onLongClickCallbackList, Action createEndCallback = null)
    {
        StartCoroutine(UserListUpdateCoroutine(userCardParamList, onClickCallbackList, initThumnailLoadCount, onLongClickCallbackList, createEndCallback));
    }

    /// <summary>
    /// Reuses the cells that already exist instead of building the grid again. Unlike creation, it
    /// keeps ThumnailUpdateEvent and the release key list, so new keys are added to those already
    /// held. It also does not call OnDispChange.
    /// </summary>
    private IEnumerator UserListUpdateCoroutine(List<Data_CardParam> userCardParamList, List<Action<CardGridItem>> onClickCallbackList, int initThumnailLoadCount, List<Action<CardGridItem>> onLongClickCallbackList, Action createEndCallback = null)
    {
        m_CardParamList = userCardParamList;
        if (m_ThumnailLoadUpdateCor != null) StopCoroutine(m_ThumnailLoadUpdateCor);

        // 初期サムネイル読み込み
        yield return InitThumnailLoad(initThumnailLoadCount);

        // 残りを徐々に読み込むコルーチンを開始
        m_ThumnailLoadUpdateCor = UpdateThumnailLoad(initThumnailLoadCount);
        if (m_ThumnailLoadUpdateCor != null)
        {
            StopCoroutine(m_ThumnailLoadUpdateCor);
            StartCoroutine(m_ThumnailLoadUpdateCor);
        }

        //作製済みアイテム（ItemListCreatorのcreatedItemsを取得）
        List<CardGridItem> cardGridItems = GetItemList();

        // Loops over existing cells, so cells beyond the card count are hidden. If there are fewer
        // cells than cards, the extra cards get no cell in this pass.
        for (int i = 0; i < cardGridItems.Count; i++)
        {
            if (i >= userCardParamList.Count)
            {
                //リストの個数がカード数を上回っていたら
                cardGridItems[i].gameObject.SetActive(false);
                continue;
            }

            //アクティブにして
            cardGridItems[i].gameObject.SetActive(true);

            UserListItemInit(cardGridItems[i], i, userCardParamList[i],
                m_ThumnailDic.ContainsKey(userCardParamList[i].MstCardId) ? m_ThumnailDic[userCardParamList[i].MstCardId] : null,
                onClickCallbackList != null ? onClickCallbackList[i] : null,
                onLongClickCallbackList != null ? onLongClickCallbackList[i] : null);
        }

        if (createEndCallback != null)
        {
            createEndCallback();
        }

        yield break;
    }

    /// <summary>
    /// Fills one cell from one card. The same cell can be filled again with another card, so each
    /// call starts by resetting the cell with Init.
    /// </summary>
    private void UserListItemInit(CardGridItem cardGridItem, int index, Data_CardParam userCardParam, Sprite cardImg, Action<CardGridItem> onClickCallback, Action<CardGridItem> onLongClickCallback)
    {
        // Reset for each cell so the MaxLimitBreak count in SetGachaResultEffect starts from the
        // configured base each time, not from the total of earlier cells.
        m_MaxLimitBreakCardCount = Configuration.CARD_MAX_LIMITBREAK_COUNT;

        cardGridItem.Init();
        cardGridItem.SetIndex(index);
        cardGridItem.SetCallback(userCardParam);
        cardGridItem.SetOnClickCallback(onClickCallback);

        // An ID of 0 marks an empty slot: the cell shows its empty mode, has no long-press action,
        // and skips all card data lookup. Clicks are still wired above.
        if (userCardParam.MstCardId == 0)
        {
            cardGridItem.SetOnLongClickCallback(null);
            cardGridItem.ShowEmptyMode();
            return;
        }

        // 空以外のとき、長押し登録　変更はないので、ここで登録
        cardGridItem.SetOnLongClickCallback(onLongClickCallback);

        // 通常時
        cardGridItem.ShowNormalMode();

        var mstCardData = MasterBase<MasterCardData>.Get(userCardParam.MstCardId.ToString());
        cardGridItem.SetCardNameLbl(mstCardData.CardName);
        if (!string.IsNullOrEmpty(mstCardData.CardNickName))
        {
            cardGridItem.SetSubCardNameLbl(string.Format(SUB_CARD_NAME_FORMAT, mstCardData.CardNickName));
        }
        else
        {
            cardGridItem.SetSubCardNameLbl(string.Empty);
        }
        // The third argument is true once the limit-break count has reached its maximum, for
        // example 4 of 4.
        cardGridItem.SetLevelLbl(userCardParam.Level, userCardParam.MaxLevel, userCardParam.LimitBreakNum >= userCardParam.MaxLimitBreakNum);
        cardGridItem.SetTotalScoreLbl(userCardParam.TotalScore);
        cardGridItem.SetHpLbl(userCardParam.Hp);
        cardGridItem.SetAtkLbl(userCardParam.Atk);
        cardGridItem.SetDefLbl(userCardParam.Def);
        cardGridItem.SetSpdLbl(userCardParam.Spd);
        cardGridItem.SetThumnailImg(cardImg);
        // Rarity 3 and above use cad_base_type, and lower rarities use cad_base_type_2. For
        // example, rarity 3 gives the first and rarity 2 the second.
        cardGridItem.SetTypeColorBaseImg(mstCardData.CardRare >= 3 ? TYPE_COLOR_BASE_IMG_NAME : TYPE_COLOR_BASE_2_IMG_NAME);

        // A cell with no thumbnail yet subscribes to ThumnailUpdateEvent. Each time the event
        // fires, the cell is handed GetThumnailCallback so it can fetch its sprite once the sprite
        // is cached.
        if (cardImg == null)
        {
            ThumnailUpdateEvent += delegate ()
            {
                cardGridItem.SetUpdateThumnailCallback(GetThumnailCallback);
            };
        }
        cardGridItem.SetTypeColorIcon(string.Format(TYPE_COLOR_ICON_NAME, SenkokuUtil.GetCardTypeName(mstCardData.CardType)));

        SetEvolveUISet(mstCardData, cardGridItem, userCardParam);

        // The special skill icon is shown for any non-zero iconType. ChangeSkillLayoutSet splits
        // on the same test.
        cardGridItem.SetSpecialSkillIcon((userCardParam.iconType == 0) == false);

        ChangeSkillLayoutSet(cardGridItem, userCardParam);
        SetCoverAndLineColor(mstCardData, cardGridItem, userCardParam);
        SetPersonalMap(cardGridItem, userCardParam);
        cardGridItem.SetStoryReleaseCount(userCardParam.open_story_count, userCardParam.max_story_count);

        // ガチャから表示の場合に、NEWマークの表示と限界突破用Mapの生成を行う
        if (m_IsGacha)
        {
            SetGachaResultEffect(cardGridItem, index, userCardParam);
        }
    }

    private void SetCoverAndLineColor(MasterCardData _mstData, CardGridItem _gridItem, Data_CardParam _userCardParam)
    {
        // The cover and border line colours follow the master card type, while the frame follows
        // the player card's evolution state.
        _gridItem.SetTypeColorCover(GetCoverColor(_mstData.CardType));
        _gridItem.SetFlameImg(GetFlameImg(_userCardParam.EvolutionState));
        _gridItem.SetTypeBoderLine(GetLineColor(_mstData.CardType));
        _gridItem.SetSkillName(_mstData.CardSkillName);
        _gridItem.SetSkillDesc(_userCardParam.SkillInfo);
    }

    private void SetPersonalMap(CardGridItem _gridItem, Data_CardParam _userCardParam)
    {
        // The total is divided by 100 and multiplied by 100 again as float, and then floored, so
        // any fractional part is dropped before display.
        int total = Mathf.FloorToInt(_userCardParam.PersonalValueTotal / 100f * 100f);
        _gridItem.SetPersonalMapTotalValue(total);
        _gridItem.SetPersonalMap(GetPersonalMapValue(_userCardParam.PersonalValueList));
    }

    private void ChangeSkillLayoutSet(CardGridItem _gridItem, Data_CardParam _userCardParam)
    {
        // A non-zero iconType gets the red outline and red skill cover, and 0 gets the yellow
        // pair.
        if (_userCardParam.iconType != 0)
        {
            _gridItem.SetSkillNameOutline(SPECIAL_SKILL_OUTLINE_COLOR);
            _gridItem.SetSkillCover(SKILL_COVER_SPECIAL);
        }
        else
        {
            _gridItem.SetSkillNameOutline(NORMAL_SKILL_OUTLINE_COLOR);
            _gridItem.SetSkillCover(SKILL_COVER_NORMAL);
        }
    }

    private void SetEvolveUISet(MasterCardData _mstData, CardGridItem _gridItem, Data_CardParam _userCardParam)
    {
        // 2：進化後表示
        if (_userCardParam.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLVED)
        {
            _gridItem.SetEvolvedTypeColorIcon(string.Format(TYPE_COLOR_ICON_NAME, SenkokuUtil.GetCardTypeName(_mstData.CardType)));
            _gridItem.SetEvolvedFlame();
        }

        // レアリティアイコンのセット
        _gridItem.SetRareIcon(_mstData.CardRare, RarityDisplayer.ConvertToRarityColorFromCardRareColor(_mstData.CardRareColor));
        // 1：進化チェックする
        if (_userCardParam.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLUTION_POSSIBLE)
        {
            _gridItem.SetTypeIcon(string.Format(TYPE_ICON_NAME_FORMAT, TYPE_ICON_NAME_EVOLUTION));
        }

        // 1:カードの覚醒チェックを行う
        // 2:完全体チェックを行う
        if (_userCardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY ||
            _userCardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY_RELEASE)
        {
            _gridItem.SetTypeIcon(string.Format(TYPE_ICON_NAME_FORMAT, TYPE_ICON_BREAKAWAY));
            _gridItem.SetBreakAwayCover();
        }
    }

    private void SetGachaResultEffect(CardGridItem _gridItem, int _index, Data_CardParam _userCardParam)
    {
        switch (_userCardParam.GetCardType)
        {
            // The cell's blink target is registered under its index as a string. The ContainsKey
            // check keeps Add from throwing when the same index is set up again.
            case (int)Data_GachaList.eGachaResultType.LimitBreak:
                // 限界突破用Mapの生成
                _gridItem.SetLimitBreak(_userCardParam.LimitBreakNum);

                // 点滅演出があるので、点滅用のhashを格納する
                if (!m_BlinkCanvasDic.ContainsKey(_index.ToString()))
                {
                    m_BlinkCanvasDic.Add(_index.ToString(), _gridItem.GetLimitBreakItem());
                }
                break;

            // Counts the entries from position 0 up to and including this cell that have the same
            // card ID and are also MaxLimitBreak, and adds them to the base. For example, with
            // such cards at positions 1 and 4, the cell at 4 shows base+2 and the cell at 1 shows
            // base+1.
            case (int)Data_GachaList.eGachaResultType.MaxLimitBreak:
                // 持っている数を検索して、創った本数をつける
                uint mstItemId = _userCardParam.SaleItemList[0].MstItemId;
                int needCount = _userCardParam.SaleItemList[0].ItemCount;
                List<Data_CardParam> listcp = m_CardParamList;
                for (int i = 0; i < listcp.Count; i++)
                {
                    // 現在表示のindex以降はMax貼付の必要はないので抜ける
                    if (i > _index) break;

                    // 同じカードで、上限解放有りのカード有り
                    if (listcp[i].MstCardId == _userCardParam.MstCardId && listcp[i].GetCardType == (int)Data_GachaList.eGachaResultType.MaxLimitBreak)
                    {
                        m_MaxLimitBreakCardCount++;
                    }
                }
                // The array is null until a gacha creation has run, so the item display is skipped
                // in that case. Registration for blinking below still happens.
                if (m_MaxLimitBreakItemThumnails != null)
                {
                    // もっている数、必要な数を引いて、上限解放したカードの総数を表示する。
                    _gridItem.SetMaxLimitBreakItem(m_MaxLimitBreakItemThumnails[_index], m_MaxLimitBreakCardCount, needCount);
                }

                // 点滅演出があるので、点滅用のhashを格納する
                if (!m_BlinkCanvasDic.ContainsKey(_index.ToString()))
                {
                    m_BlinkCanvasDic.Add(_index.ToString(), _gridItem.GetMaxLimitBreakItem());
                }
                break;

            case (int)Data_GachaList.eGachaResultType.New:
                // NEWマークの生成
                _gridItem.SetTypeIcon(string.Format(TYPE_ICON_NAME_FORMAT, TYPE_ICON_NEW));
                break;

            case (int)Data_GachaList.eGachaResultType.None:
                break;
        }
    }

    /// <summary>
    /// EVOLVED gives cad_flame_strip_evilution, and every other state gives cad_flame_strip_normal.
    /// </summary>
    private string GetFlameImg(int evolutionState)
    {
        if (evolutionState == (int)Configuration.eCardEvolutionState.EVOLVED)
        {
            return string.Format(FRAME_FORMAT_NAME, FRAME_EVOLUTION_NAME);
        }
        else
        {
            return string.Format(FRAME_FORMAT_NAME, FRAME_NORMAL_NAME);
        }
    }

    // 背景カラー情報を取得
    private Color32 GetCoverColor(int cardType)
    {
        // Card types other than RED, GREEN and BLUE fall back to opaque white. The three listed
        // types use colours with an alpha of 0x7F.
        Color32 colorInfo = Color.white;
        switch ((Configuration.eCardType)cardType)
        {
            case Configuration.eCardType.RED:
                colorInfo = COVER_COLOR_RED;
                break;
            case Configuration.eCardType.GREEN:
                colorInfo = COVER_COLOR_GREEN;
                break;
            case Configuration.eCardType.BLUE:
                colorInfo = COVER_COLOR_BLUE;
                break;
        }

        return colorInfo;
    }

    // ラインの色を取得
    private Color32 GetLineColor(int cardType)
    {
        // Same rule as GetCoverColor: any type outside the three listed colours gets white.
        Color32 colorInfo = Color.white;
        switch ((Configuration.eCardType)cardType)
        {
            case Configuration.eCardType.RED:
                colorInfo = LINE_COLOR_RED;
                break;
            case Configuration.eCardType.GREEN:
                colorInfo = LINE_COLOR_GREEN;
                break;
            case Configuration.eCardType.BLUE:
                colorInfo = LINE_COLOR_BLUE;
                break;
        }

        return colorInfo;
    }

    /// <summary>
    /// 全アイテム取得
    /// </summary>
    public List<CardGridItem> GetItemList()
    {
        // Returns one CardGridItem for each created object, in the creator's order, including
        // hidden cells. An object without the component adds null.
        List<GameObject> items = m_ItemListCreator.GetContents();
        List<CardGridItem> cardGridItems = new List<CardGridItem>();
        for (int i = 0; i < items.Count; i++)
        {
            cardGridItems.Add(items[i].GetComponent<CardGridItem>());
        }
        return cardGridItems;
    }

    /// <summary>
    /// Unloads every key collected by the load callbacks of the current list. The list itself is
    /// not emptied here.
    /// </summary>
    public void CardThumResourceRelease()
    {
        if (m_CardListThumResourceKeyList != null)
        {
            for (int i = 0; i < m_CardListThumResourceKeyList.Count; i++)
            {
                ResourceLoad.Unload(m_CardListThumResourceKeyList[i]);
            }
        }
    }

    public List<Vector2> GetPersonalMapValue(List<int> mapValueList)
    {
        // The values are copied so that whatever MapAdjustmenValue does to its list does not reach
        // the card's PersonalValueList.
        List<int> mapValue = new List<int>(mapValueList);
        PersonalMapConverter.MapAdjustmenValue(mapValue);
        return PersonalMapConverter.ConvertCoordinateList(mapValue, 355);
    }

    /// <summary>
    /// Applies the current view index to every created cell, hidden ones included. Create calls
    /// pass false, so no sound plays on setup.
    /// </summary>
    public void OnDispChange(bool isSE = true)
    {
        if (isSE)
        {
            SoundManager.PlaySE(8, false);
        }

        var list = m_ItemListCreator.GetContents();
        for (int i = 0; i < list.Count; i++)
        {
            list[i].GetComponent<CardGridItem>().StatusTypeChange(m_DispType);
        }
    }

    public void OnDispAddChange(bool isSE = true)
    {
        // Cycles forward through the views, wrapping from MAX_DISP_INDEX back to MIN_DISP_INDEX.
        // For example, at the maximum, the next call shows the minimum.
        m_DispType++;
        if (m_DispType > CardGridItem.MAX_DISP_INDEX)
        {
            m_DispType = CardGridItem.MIN_DISP_INDEX;
        }

        OnDispChange(isSE);
    }

    public void SetDispChange(int dispType)
    {
        // Only the upper bound is checked here. A rejected value leaves both the view index and
        // the cells unchanged.
        if(dispType > CardGridItem.MAX_DISP_INDEX)
        {
            return;
        }

        m_DispType = dispType;
        OnDispChange(false);
    }

    /// <summary>
    /// Hands each created cell to onUpdate together with the index stored on the cell by SetIndex.
    /// onUpdate must not be null.
    /// </summary>
    public void UpdataDispItem(Action<int, CardGridItem> onUpdate)
    {
        var list = m_ItemListCreator.GetContents();
        for (int i = 0; i < list.Count; i++)
        {
            var cardGridItem = list[i].GetComponent<CardGridItem>();
            onUpdate(cardGridItem.index, cardGridItem);
        }
    }

    /// <summary>
    /// Unloads the collected thumbnail resources when the component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        CardThumResourceRelease();
    }
}
