/*
 * Drives one army page of the story selection screen: the army name, crest, underline colour, and
 * a chapter background that cross-fades as chapters are picked. Load must run first. It starts one
 * background load per chapter of every union in the main story list and returns a wait that ends
 * once those loads and the chapter group have reported back. Init stores the page index and the
 * story-click callback, and SetPageState pushes them into the chapter group, whose chapter changes
 * come back through OnUpdateChapter. ScrollPage fades the page out, reparents and refills it for a
 * new index, then fades it back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArmyPageItem : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Used when a chapter names no background or no chapter is selected. It must be among the
    /// loaded names, because OnUpdateChapter reads it with the dictionary indexer, which throws on
    /// a missing key.
    /// </summary>
    const string DEFAULT_BG_NAME = "st_a_00001";

    #endregion


    #region Fields/SerializeFields

    [Header("--CanvasGroup")]
    [SerializeField]
    CanvasGroup m_CanvasGroup = null;
    [Header("--章節選擇群組")]
    [SerializeField]
    ChapterSelectGroup m_ChapterGroup = null;
    [Header("--軍勢名稱")]
    [SerializeField]
    Text m_ArmyName;
    [Header("--家紋圖像")]
    [SerializeField]
    Image m_FamilyCrest;
    [Header("--軍勢名稱line圖像")]
    [SerializeField]
    Image m_NameUnderLine;
    [Header("--章節背景圖像")]
    [SerializeField]
    UICrossFade m_ChapterImage = null;
    [Header("--章節概要文字")]
    [SerializeField]
    Text m_ChapterSummary;

    [Header("--家紋圖表")]
    [SerializeField]
    UnityUIAtlas m_CrestAtlas;
    #endregion Fields/SerializeFields


    #region Properties

    /// <summary> ページのインデックス </summary>
    public int pageIndex { get; private set; }

    /// <summary> 章節選択グループ </summary>
    public ChapterSelectGroup chapterGroup
    {
        get { return m_ChapterGroup; }
    }

    float alpha
    {
        get { return m_CanvasGroup.alpha; }
        set { m_CanvasGroup.alpha = value; }
    }

    /// <summary> スクロールエフェクト中か </summary>
    public bool isScrollEffecting
    {
        // True from ScrollPage until the final step of ScrollEffectCoroutine clears the handle.
        get { return m_ScrollEffectCoroutine != null; }
    }
    #endregion Properties


    #region Events

    /// <summary>
    /// ページのボタンが押された時のイベント
    /// </summary>
    System.Action<StorySelectItem> m_OnClickStory;
    #endregion Events


    #region Privates

    Coroutine m_ScrollEffectCoroutine; //!< スクロールエフェクトのコルーチン
    /// <summary>
    /// Filled by Load and keyed by background image name; a non-null value also tells Load it has
    /// already run.
    /// </summary>
    Dictionary<string, Sprite> m_BGSprites; //!< 遷移先の背景スプライト
    /// <summary>
    /// Unload keys per background name, released in OnDestroy.
    /// </summary>
    Dictionary<string, ulong> m_BGKeys; //!< 解放用ユニークキー

    #endregion Privates


    #region MonoBehaviour functions

    void OnDestroy()
    {
        foreach (ulong key in m_BGKeys.Values)
        {
            ResourceLoad.Unload(key);
        }
    }

    #endregion MonoBehaviour functions


    #region Public functions

    /// <summary>
    /// Runs two 0.1 second alpha ramps around the content swap, so the page is hidden while it is
    /// reparented and refilled. For example, 0.05 seconds into the first ramp alpha is 1 - 0.5 =
    /// 0.5.
    /// </summary>
    IEnumerator ScrollEffectCoroutine(Transform pageRoot)
    {
        float time = 0.1f;
        float count = 0f;
        while (count < time)
        {
            count += Time.deltaTime;
            float rate = 1f - Mathf.Clamp(count / time, 0f, 1f);
            alpha = rate;
            yield return null;
        }
        //エピソード詳細画面を隠す
        m_ChapterGroup.HideStory();
        // worldPositionStays is false, so the page keeps its local layout under the new root.
        transform.SetParent(pageRoot, false);
        //ページの状態を設定
        SetPageState(pageIndex);
        count = 0f;
        while (count < time)
        {
            count += Time.deltaTime;
            float rate = Mathf.Clamp(count / time, 0f, 1f);
            alpha = rate;
            yield return null;
        }
        // Clearing the handle is what makes isScrollEffecting false again; a ScrollPage call that
        // stops this coroutine midway replaces the handle instead.
        m_ScrollEffectCoroutine = null;
    }
    void OnUpdateChapter(ChapterSelectItem item)
    {
        Sprite spr = null;
        if (item != null)
        {
            // Background and summary come from the master entry of the chapter's first story; an
            // empty image name falls back to the default background.
            uint id = item.chapterData.story[0].mstMainStoryID;
            MasterMainStory master = MasterBase<MasterMainStory>.Get(id.ToString());
            spr = string.IsNullOrEmpty(master.chapter_background_image) ? m_BGSprites[DEFAULT_BG_NAME] : m_BGSprites[master.chapter_background_image];
            m_ChapterSummary.text = master.chapter_desc;
        }
        else
        {
            // With no chapter selected, only the background resets and the summary keeps its
            // previous text.
            spr = m_BGSprites[DEFAULT_BG_NAME];
        }
        m_ChapterImage.CrossFade(spr, 0.15f);
    }
    void SetPageState(int _pageIndex)
    {
        m_ChapterGroup.Init(_pageIndex, OnUpdateChapter, m_OnClickStory);
        // Text keys are one-based, so page index 0 reads common_union_1; the army word is appended
        // inside a size 42 rich-text tag.
        string name = GlobalText.GetText(eTextFileId.Menu, string.Format("common_union_{0}",_pageIndex + 1));
        name += string.Format("<size=42>{0}</size>", GlobalText.GetText(eTextFileId.Menu, "common_army"));
        m_ArmyName.text = name;

        // Crest and underline colour use the same one-based union number, so index 2 maps to union
        // 3.
        m_FamilyCrest.sprite = Global.GetFamilyCrestSprite(m_CrestAtlas,(uint)_pageIndex + 1);
        m_NameUnderLine.color = Global.ArmyColor((uint)_pageIndex + 1);
    }
    /// <summary>
    /// ページの初期化
    /// </summary>
    public void Init(int _pageIndex, System.Action<StorySelectItem> onClickStory)
    {
        pageIndex = _pageIndex;
        m_OnClickStory = onClickStory;
        //ページの状態を設定
        SetPageState(pageIndex);
    }

    /// <summary>
    /// アセットの読み込み.
    /// </summary>
    public CustomYieldInstruction Load()
    {
        // A repeated call returns null, which a coroutine yield treats as a one-frame wait, so
        // callers can yield on the result either way.
        if (m_BGSprites != null)
        {
            return null;
        }

        m_BGSprites = new Dictionary<string, Sprite>();
        m_BGKeys = new Dictionary<string, ulong>();

        // Shared by every load callback and by the returned WaitWhile: it starts at the number of
        // chapter backgrounds, and each finished load lowers it by one.
        int waitCount = 0;
        for (int i = 0; i < Global.storyList.mainStory.Count; i++)
        {
            List<MasterMainStory> chapterList = MasterMainStory.GetArmyChapterList(Global.storyList.mainStory[i].mstUnionID);
            waitCount += chapterList.Count;
            for (int j = 0; j < chapterList.Count; j++)
            {
                // Declared inside the loop, so each callback stores its sprite and key under its
                // own chapter's name.
                string bgName = chapterList[j].chapter_background_image;
                StartCoroutine(ResourceLoad.LoadChapterBGSprite(bgName, (key, resObj, sprite) =>
                {
                    m_BGSprites[bgName] = sprite;
                    m_BGKeys[bgName] = key;
                    --waitCount;
                }));
            }
        }
        //章節選択グループ
        ++waitCount;
        // One extra count is held for the chapter group, so the wait cannot end before its Load
        // callback fires, even if every background has finished.
        chapterGroup.Load(() => { --waitCount; });
        return new WaitWhile(() => waitCount > 0);
    }

    /// <summary>
    /// ページのスクロールエフェクト
    /// </summary>
    public void ScrollPage(int _pageIndex, Transform pageRoot)
    {
        // Stored before the coroutine starts, because SetPageState reads pageIndex only after the
        // fade-out.
        pageIndex = _pageIndex;
        if (m_ScrollEffectCoroutine != null)
        {
            // A running effect is stopped midway; the new effect's first frame sets alpha back
            // near 1 before fading out again.
            StopCoroutine(m_ScrollEffectCoroutine);
        }
        m_ScrollEffectCoroutine = StartCoroutine(ScrollEffectCoroutine(pageRoot));
    }

    /// <summary>
    /// ページの状態を更新
    /// </summary>
    public void UpdatePage()
    {
        // Refreshes only the chapter group for the current index; the name, crest and colour stay
        // as SetPageState left them.
        m_ChapterGroup.Init(pageIndex, OnUpdateChapter, m_OnClickStory);
    }
    #endregion Public functions
}
