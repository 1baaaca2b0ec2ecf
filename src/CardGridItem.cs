/*
 * Displays one card cell in a grid list and passes taps on it to handlers. Callers usually run
 * Init first to hide the optional overlays, then fill each label, image and icon through the Set
 * methods. SetCallback keeps a DataBase payload that tap handlers read back through callbackData.
 * StatusTypeChange picks which detail panel of m_DispObjList is visible. ShowNormalMode,
 * ShowEmptyMode and the mask setters switch the card-level state that isEditing, isSelecting and
 * isLocking later read from the scene hierarchy. The OnItemTap and OnItemLongTap overrides play a
 * sound effect and pass this item to the registered callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardGridItem : BaseGridItem
{
    /// <summary>
    /// Values run from Level = 0 to Personal = 3, which is the same range as MIN_DISP_INDEX and
    /// MAX_DISP_INDEX.
    /// </summary>
    public enum eDispObjType
    {
        Level,
        Status,
        Skill,
        Personal
    }

    public const int MIN_DISP_INDEX = 0;	// Index最小値
    public const int MAX_DISP_INDEX = 3;    // Index最大値

    //ロングタップ用
    [SerializeField]
    private GameObject      m_LongObj;			// 最小・最大表示対象

    #region SerializeField
    /// <summary>
    /// StatusTypeChange indexes this array by its int argument and leaves only the entry at that
    /// index active.
    /// </summary>
    [SerializeField]
    private GameObject[]	m_DispObjList;      // 各パネル

    // PART_00
    [SerializeField]
    private Text            m_ShortTypeCardNameLbl;     // カード名
    [SerializeField]
    private Text            m_ShortTypeSubCardNameLbl;  // サブタイトル
    [SerializeField]
    private Text			m_LongTypeCardNameLbl;		// カード名
    [SerializeField]
    private Text			m_LongTypeSubCardNameLbl;	// サブタイトル
    [SerializeField]
    private Text			m_LevelLbl;					// レベル
    [SerializeField]
    private Text			m_TotalScoreLbl;			// スコア

    // PART_01
    [SerializeField]
    private Text            m_Hplbl;                    // HP
    [SerializeField]
    private Text            m_AtkLbl;                   // 攻撃
    [SerializeField]
    private Text            m_DefLbl;                   // 防御
    [SerializeField]
    private Text            m_SpeedLbl;                 // 速度
    [SerializeField]
    private RarityDisplayer m_RarityDisplayer;          // レア度
    [SerializeField]
    private Image           m_CardTypeIcon;             // タイプアイコン

    [SerializeField]
    private GameObject      m_EvolvedFlameObj;          // 進化時状態異常背景

    [SerializeField]
    private GameObject      m_BreakAwayCover;           // 生別れ心カバー

    [SerializeField]
    private Image	        m_TypeColorIcon;            // タイプ毎の背景
    [SerializeField]
    private Image           m_EvolvedTypeColorIcon;     // 進化時タイプ色アイコン

    [SerializeField]
    private Image           m_TypeColorCover;           // タイプ毎のカバー
    [SerializeField]
    private Image           m_FlameImage;               // 状態異常フレーム
    [SerializeField]
    private Image           m_ShortTypeBorderline;      // タイプ毎の外枠(小アイコン状態)
    [SerializeField]
    private Image           m_LongTypeBorderline;       // タイプ毎の外枠(大アイコン状態)

    [SerializeField]
    private GameObject      m_BreakAwayReleaseIconObj;  // 生別れ心開放済みアイコン
    [SerializeField]
    private Image           m_SpecialSkillIcon;         // 固有スキル所持アイコン

    // PART_02
    [SerializeField]
    private Image           m_SkillCover;               // スキルカバー
    [SerializeField]
    private Text            m_SkillNameLbl;             // スキル名
    [SerializeField]
    private CircleOutline   m_SkillNameOutline;         // スキル名アウトライン
    [SerializeField]
    private Text            m_SkillDescLbl;             // スキル説明

    // PART_03
    [SerializeField]
    private Text            m_PersonalTotalMapValue;    // パーソナルマップ値
    [SerializeField]
    private GameObject      m_LimitBreakObj;            // 解放済み限界突破オブジェクト
    [SerializeField]
    private Text            m_LimitBreakCountLbl;       // 解放済み限界突破数
    [SerializeField]
    private GameObject      m_MaxLimitBreakPerfumeItem; // 最大突破出来る時のアイテム
    [SerializeField]
    private Image           m_MaxLimitBreakItemImg;     // 最大突破出来る時のアイコン
    [SerializeField]
    private Text            m_MaxLimitBreakCardCountLbl;// 最大突破出来る時に必要なカードの枚数
    [SerializeField]
    private Text            m_MaxLimitBreakItemCountLbl;// 最大突破出来る時に必要なアイテムの数

    [SerializeField]
    private DeformationalImage	m_PersonalMap;          // パーソナルマップ

    // PART_04
    [SerializeField]
    private Text			m_StoryReleaseLbl;			// ストーリー開放済み
    [SerializeField]
    private GameObject		m_StoryFrame;				// ストーリー開放用フレーム

    // Atlas
    [SerializeField]
    private UnityUIAtlas    m_CardListAtlas;            // カードリスト用Atlas

    // 表示切替用オブジェクト
    [SerializeField]
    private GameObject m_NormalObj;
    [SerializeField]
    private GameObject m_EmptyObj;
    [SerializeField]
    private GameObject m_RemoveMaskObj;
    [SerializeField]
    private GameObject m_EditingMaskObj;
    [SerializeField]
    private GameObject m_SelectingMaskObj;
    [SerializeField]
    private GameObject m_LockIcon;
    [SerializeField]
    private Image m_ColorBaseImg;   //最後方のカード背景(バックグラウンドカラーを外側から見えるように表示するため。)
    #endregion SerializeField

    /// <summary>
    /// Written only by SetMaxLimitBreakItem and read back through GetMaxLimitBreakCount; Init hides
    /// the item but leaves this value as it is.
    /// </summary>
    private int m_CardMaxLimitBreakCount;       //最大突破が可能な場合の必要カード枚数。未使用時は0。
    /// <summary>
    /// Null means a tap plays the sound effect (if enabled) but notifies no one.
    /// </summary>
    private System.Action<CardGridItem> m_OnClickCallback;
    /// <summary>
    /// Null means a long tap does nothing at all, not even the sound effect.
    /// </summary>
    private System.Action<CardGridItem> m_OnLongClickCallback;
    /// <summary>
    /// Payload stored by SetCallback and exposed through callbackData; SetUpdateThumnailCallback
    /// expects it to be a Data_CardParam.
    /// </summary>
    private DataBase m_CallbackData;
    /// <summary>
    /// Becomes true once SetThumnailImg has applied a non-null sprite, after which later sprites
    /// are ignored until Init clears it.
    /// </summary>
    private bool isDoneReadImg;
    /// <summary>
    /// Gates only the sound played in OnItemTap; OnItemLongTap does not read it.
    /// </summary>
    private bool m_IsSe = true;

    public DataBase	callbackData { get { return this.m_CallbackData; } }

#region プロパティ
    /// <summary>
    /// 編集中か(編集用マスクが展開されているか)
    /// </summary>
    public bool isEditing
    {
        get
        {
            // Either mask counts as editing; activeInHierarchy is false whenever a parent is
            // inactive, so a mask under a hidden parent reads as not editing.
            return this.m_EditingMaskObj.activeInHierarchy || this.m_RemoveMaskObj.activeInHierarchy;
        }
    }
    /// <summary>
    /// 選択中か(選択用マスクが展開されているか)
    /// </summary>
    public bool isSelecting
    {
        get
        {
            return this.m_SelectingMaskObj.activeInHierarchy;
        }
    }
    /// <summary>
    /// ロック中か(ロックアイコンが表示されているか)
    /// </summary>
    public bool isLocking
    {
        get
        {
            return this.m_LockIcon.activeInHierarchy;
        }
    }
    public GameObject normalObj
    {
        get
        {
            return this.m_NormalObj;
        }
    }
    const string PLUS_FORMAT = "+";

    const string LEVEL_FORMAT = "{0}/{1}";
    const string LIMIT_MAX_LEVEL_FORMAT = "{0}/<color=#FFD800FF>{1}</color>";
    public int GetMaxLimitBreakCount { get { return m_CardMaxLimitBreakCount; } }
#endregion

#region SetUp method
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Clearing the latch lets the next SetThumnailImg call take effect, and every optional
        // overlay is hidden so nothing from earlier data stays visible; the Set methods that show
        // these overlays must run after Init.
        this.isDoneReadImg = false;
        this.m_LimitBreakObj.SetActive(false);
        this.m_MaxLimitBreakPerfumeItem.gameObject.SetActive(false);
        this.m_CardTypeIcon.gameObject.SetActive(false);
        this.m_BreakAwayCover.SetActive(false);
        this.m_BreakAwayReleaseIconObj.SetActive(false);
        this.m_EvolvedFlameObj.SetActive(false);
        this.m_EvolvedTypeColorIcon.gameObject.SetActive(false);
        this.m_SpecialSkillIcon.gameObject.SetActive(false);
    }

    public void SetUpdateThumnailCallback(System.Func<uint, Sprite> _callback)
    {
        // Requires SetCallback to have stored a Data_CardParam; the callback turns its MstCardId
        // into a sprite, which still goes through the SetThumnailImg latch.
        var cardData = this.m_CallbackData as Data_CardParam;
        var resultSet = _callback.Invoke(cardData.MstCardId);
        this.SetThumnailImg(resultSet);
    }


    /// <summary>
    /// InFoで流した際に自分の位置を把握する
    /// </summary>
    /// <param name="index"></param>
    public void SetIndex(int index)
    {
        // Writes the inherited index field.
        this.index = index;
    }

    /// <summary>
    /// SE用フラグ
    /// </summary>
    /// <param name="isEnable"></param>
    public void SetSeEnable(bool isEnable)
    {
        this.m_IsSe = isEnable;
    }

    /// <summary>
    /// カード名設定
    /// </summary>
    public void SetCardNameLbl(string cardName)
    {
        // Both the small and the large layout labels get the same text, so they agree whichever
        // layout StatusTypeChange shows.
        this.m_ShortTypeCardNameLbl.text = cardName;
        this.m_LongTypeCardNameLbl.text = cardName;
    }

    /// <summary>
    /// サブカード名
    /// </summary>
    /// <param name="subCardName"></param>
    public void SetSubCardNameLbl(string subCardName)
    {
        // Same pairing as the card name: small and large layout labels are kept identical.
        this.m_ShortTypeSubCardNameLbl.text = subCardName;
        this.m_LongTypeSubCardNameLbl.text = subCardName;
    }

    // <summary>
    /// レベル設定
    /// </summary>
    public void SetLevelLbl(int level, int maxLevel, bool isMaxLimitBreak)
    {
        // Example: level 50 and maxLevel 80 give "50/80"; with isMaxLimitBreak the 80 is wrapped
        // in a rich-text color tag instead.
        this.m_LevelLbl.text = isMaxLimitBreak ? string.Format(LIMIT_MAX_LEVEL_FORMAT, level, maxLevel) : string.Format(LEVEL_FORMAT, level, maxLevel);
    }

    /// <summary>
    /// スコア設定
    /// </summary>
    public void SetTotalScoreLbl(int totalScore)
    {
        this.m_TotalScoreLbl.text = totalScore.ToString();
    }

    /// <summary>
    /// Hp設定
    /// </summary>
    /// <param name="hp"></param>
    public void SetHpLbl(int hp)
    {
        this.m_Hplbl.text = hp.ToString();
    }

    /// <summary>
    /// Atk設定
    /// </summary>
    public void SetAtkLbl(int atk)
    {
        this.m_AtkLbl.text = atk.ToString();
    }

    /// <summary>
    /// Spd設定
    /// </summary>
    /// <param name="spd"></param>
    public void SetSpdLbl(int spd)
    {
        this.m_SpeedLbl.text = spd.ToString();
    }

    /// <summary>
    /// Def設定
    /// </summary>
    /// <param name="def"></param>
    public void SetDefLbl(int def)
    {
        this.m_DefLbl.text = def.ToString();
    }

    /// <summary>
    /// 画像設定
    /// </summary>
    public void SetThumnailImg(Sprite sprite)
    {
        // Once a non-null sprite has been applied, this returns early and ignores the new one.
        if (this.isDoneReadImg) return;
        m_Icon.SetSprite(sprite, false);
        // A null sprite is still passed to the icon but leaves the flag false, so a later call can
        // still supply the real image.
        this.isDoneReadImg = sprite != null;
    }

    /// <summary>
    /// タイプアイコンをセット
    /// </summary>
    public void SetTypeIcon(string spriteName)
    {
        // Made visible here because Init hides it; the sprite name is looked up in the card-list
        // atlas.
        this.m_CardTypeIcon.gameObject.SetActive(true);
        this.m_CardTypeIcon.SetSprite(this.m_CardListAtlas.GetSprite(spriteName), false);
    }

    /// <summary>
    /// 状態異常フレームセット
    /// </summary>
    public void SetFlameImg(string spriteName)
    {
        this.m_FlameImage.SetSprite(this.m_CardListAtlas.GetSprite(spriteName), false);
    }
    public void SetEvolvedFlame()
    {
        // Only switches the object on; Init is what hides it again.
        this.m_EvolvedFlameObj.SetActive(true);
    }
    /// <summary>
    /// 生別れ心カバー
    /// </summary>
    public void SetBreakAwayCover()
    {
        // Only switches the cover on; Init is what hides it again.
        this.m_BreakAwayCover.SetActive(true);
    }
    /// <summary>
    /// 生別れ心開放済みアイコン表示切替
    /// </summary>
    /// <param name="isEnable">trueなら生別れ心開放済みアイコン表示</param>
    public void SetBreakAwayReleseIcon(bool isEnable)
    {
        this.m_BreakAwayReleaseIconObj.SetActive(isEnable);
    }
    /// <summary>
    /// 固有スキル有りアイコン表示切替
    /// </summary>
    /// <param name="isEnable">trueなら固有スキル有りアイコン表示</param>
    public void SetSpecialSkillIcon(bool isEnable)
    {
        this.m_SpecialSkillIcon.gameObject.SetActive(isEnable);
    }


    /// <summary>
    /// スキルカバー
    /// </summary>
    public void SetSkillCover(string spriteName)
    {
        this.m_SkillCover.SetSprite(this.m_CardListAtlas.GetSprite(spriteName), false);
    }

    /// <summary>
    /// タイプ毎の背景
    /// </summary>
    public void SetTypeColorBaseImg(string spriteName)
    {
        this.m_ColorBaseImg.SetSprite(this.m_CardListAtlas.GetSprite(spriteName), false);
    }


    public void SetTypeColorIcon(string spriteName)
    {
        this.m_TypeColorIcon.SetSprite(this.m_CardListAtlas.GetSprite(spriteName), false);
    }
    public void SetEvolvedTypeColorIcon(string spriteName)
    {
        // Made visible here because Init hides it; the sprite comes from the card-list atlas by
        // name.
        this.m_EvolvedTypeColorIcon.gameObject.SetActive(true);
        this.m_EvolvedTypeColorIcon.SetSprite(this.m_CardListAtlas.GetSprite(spriteName), false);
    }

    /// <summary>
    /// タイプ毎のカバー
    /// </summary>
    public void SetTypeColorCover(Color32 color)
    {
        this.m_TypeColorCover.color = color;
    }

    /// <summary>
    /// タイプ毎の外枠(アイコン小、大に適応)
    /// </summary>
    public void SetTypeBoderLine(Color32 color)
    {
        // One color drives both the small and the large layout borders.
        this.m_ShortTypeBorderline.color = color;
        this.m_LongTypeBorderline.color = color;
    }

    /// <summary>
    /// スキル名
    /// </summary>
    public void SetSkillName(string skillName)
    {
        this.m_SkillNameLbl.text = skillName;
    }

    /// <summary>
    /// スキル名アウトライン
    /// </summary>
    public void SetSkillNameOutline(Color color)
    {
        this.m_SkillNameOutline.SetColor(color);
    }
    public void SetSkillDesc(string skillDesc)
    {
        this.m_SkillDescLbl.text = skillDesc;
    }

    /// <summary>
    /// パーソナルマップ値
    /// </summary>
    public void SetPersonalMapTotalValue(int mapTotalValue)
    {
        this.m_PersonalTotalMapValue.text = mapTotalValue.ToString();
    }

    /// <summary>
    /// パーソナルマップ
    /// </summary>
    public void SetPersonalMap(List<Vector2> mapList)
    {
        this.m_PersonalMap.SetVertices(mapList);
    }

    /// <summary>
    /// ストーリー解放済み表示
    /// </summary>
    public void SetStoryReleaseCount(int nowValue, int maxValue)
    {
        // When maxValue is 0, the label and the frame are hidden, though the text below is still
        // formatted. Example: nowValue 2 and maxValue 5 fill the two placeholders of the localized
        // format with 2 and 5.
        this.m_StoryReleaseLbl.enabled = maxValue > 0;
        this.m_StoryFrame.SetActive(maxValue > 0);
        this.m_StoryReleaseLbl.text = string.Format(GlobalText.GetText(GlobalTextID.STATUS_STORY_RELEASE), nowValue, maxValue); ;
    }

    /// <summary>
    /// 星の数設定
    /// </summary>
    public void SetRareIcon(int rareCount, RarityDisplayer.eRarityColor rarityColor)
    {
        this.m_RarityDisplayer.SetRarity(rareCount, rarityColor);
    }

    /// <summary>
    /// 限界突破解放済みオブジェクトとカードの所持数や解放に必要なカードの枚数など設定
    /// </summary>
    public void SetLimitBreak(int limitBreakCount)
    {
        // Made visible here because Init hides it; the count fills the single placeholder of the
        // localized format.
        this.m_LimitBreakObj.SetActive(true);
        this.m_LimitBreakCountLbl.text = string.Format(GlobalText.GetText(GlobalTextID.STATUS_GETCARD_COUNT), limitBreakCount);
    }
    /// <summary>
    /// LimitBreakアイテムのCanvasGroup取得
    /// </summary>
    public CanvasGroup GetLimitBreakItem()
    {
        // GetComponent returns null when the object carries no CanvasGroup.
        return this.m_LimitBreakObj.GetComponent<CanvasGroup>();
    }
    /// <summary>
    /// LimitBreakMaxアイテムのCanvasGroup取得
    /// </summary>
    public CanvasGroup GetMaxLimitBreakItem()
    {
        return this.m_MaxLimitBreakPerfumeItem.GetComponent<CanvasGroup>();
    }
    /// <summary>
    /// LimitBreakMaxアイテム表示
    /// </summary>
    /// <param name="itemSprite">カードパネル表示アイテム画像</param>
    /// <param name="cardCount">最大突破に必要なカードの枚数</param>
    /// <param name="itemCount">最大突破に必要な対象アイテム数</param>
    public void SetMaxLimitBreakItem(Sprite itemSprite, int cardCount, int itemCount)
    {
        // Made visible here because Init hides it.
        this.m_MaxLimitBreakPerfumeItem.gameObject.SetActive(true);
        this.m_MaxLimitBreakItemImg.SetSprite(itemSprite, false);
        this.m_MaxLimitBreakCardCountLbl.text = string.Format(GlobalText.GetText(GlobalTextID.STATUS_GETCARD_COUNT), cardCount);
        // Built by concatenation, so itemCount 3 gives "+3".
        this.m_MaxLimitBreakItemCountLbl.text = PLUS_FORMAT + itemCount;

        // Kept so the required card count can be read later through GetMaxLimitBreakCount.
        this.m_CardMaxLimitBreakCount = cardCount;
    }

    /// <summary>
    /// ロックの表示設定
    /// </summary>
    /// <param name="isLock"></param>
    public void SetLock(bool isLock)
    {
        this.m_LockIcon.SetActive(isLock);
    }

    /// <summary>
    /// コールバック内に渡すデータ
    /// </summary>
    public void SetCallback(DataBase data)
    {
        this.m_CallbackData = data;
    }

    public void SetOnClickCallback(System.Action<CardGridItem> onClickCallback = null)
    {
        this.m_OnClickCallback = onClickCallback;
    }

    public void SetOnLongClickCallback(System.Action<CardGridItem> onLongClickCallback = null)
    {
        this.m_OnLongClickCallback = onLongClickCallback;
    }
#endregion

#region Callback method
    /// <summary>
    /// カードをタップした際のコールバック
    /// </summary>
    public override void OnItemTap()
    {
        // The sound plays before the callback and only while m_IsSe is true; with no callback the
        // tap still plays the sound.
        if (this.m_IsSe) SoundManager.PlaySE(2);
        if (this.m_OnClickCallback != null) this.m_OnClickCallback(this);
    }
    /// <summary>
    /// カードをロングタップした際のコールバック
    /// </summary>
    /// 
    public override void OnItemLongTap()
    {
        // Unlike OnItemTap, the sound here depends only on a callback being set, not on m_IsSe.
        if (this.m_OnLongClickCallback != null)
        {
            SoundManager.PlaySE(2);
            this.m_OnLongClickCallback(this);
        }
    }
#endregion

#region Change Display
    /// <summary>
    /// キャラクターステータス表示状態の変更
    /// </summary>
    /// <param name="type">表示するタイプ</param>
    public void StatusTypeChange(int type)
    {
        // Trace: type 2 activates m_LongObj and panel 2 and hides the other panels. Type 0 shows
        // panel 0 and hides m_LongObj at the first non-matching index. A type outside 0 to
        // Length-1 hides every panel and leaves m_LongObj unchanged.
        for (int i = 0; i < m_DispObjList.Length; i++)
        {
            // チェック対象以外のObjを非表示とする
            if (i == type)
            {
                if(type > 0) this.m_LongObj.gameObject.SetActive(true);
                m_DispObjList[i].gameObject.SetActive(true);
                continue;
            }
            else
            {
                if (type == 0) this.m_LongObj.gameObject.SetActive(false);
                m_DispObjList[i].gameObject.SetActive(false);
            }
        }
    }

    public void ShowNormalMode()
    {
        // The normal and empty objects are switched as a pair, so after either call exactly one of
        // them is active.
        this.m_NormalObj.SetActive(true);
        this.m_EmptyObj.SetActive(false);
    }
    public void ShowEmptyMode()
    {
        this.m_NormalObj.SetActive(false);
        this.m_EmptyObj.SetActive(true);
    }
    public void SetRemoveMaskEnbale(bool enable)
    {
        // The remove mask and the editing mask both feed isEditing.
        this.m_RemoveMaskObj.SetActive(enable);
    }
    public void SetEditingMaskEnbale(bool enable)
    {
        this.m_EditingMaskObj.SetActive(enable);
    }
    public void SetSelectingMaskEnbale(bool enable)
    {
        // The selecting mask is what isSelecting reads.
        this.m_SelectingMaskObj.SetActive(enable);
    }
#endregion

}
