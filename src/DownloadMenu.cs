/*
 * Runs the download screen: a progress gauge with a percentage, a looping loading label and a
 * two-item pager of tips with character pictures, while a DownloadManager does the work. Init
 * starts a coroutine that loads the tip master data, picks character or hint tips, loads the
 * needed sprites, builds the page items and starts the auto-scroll timer. StartDL must come after
 * that coroutine, since it uses the DownloadManager created there and the list stored by the
 * chosen Init overload. Progress from the manager drives the gauge; on finish, music, master data
 * and global text are reloaded before the onDLFinish passed to Init is called. A static instance
 * set in Awake and cleared in OnDestroy backs IsInstance and IsShowing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DownloadMenu : MonoBehaviour
{
    /// <summary>
    /// Chara is 1 and Hint 2; the value is passed to MasterTips.GetTipsList as the tips type, and
    /// Random becomes Chara or Hint through Random.Range(1, 3), whose int upper bound is excluded.
    /// </summary>
    public enum eTipsType
    {
        Chara = 1,
        Hint,

        Random,

        Length
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; IsInstance and IsShowing read it.
    /// </summary>
    private static DownloadMenu Instance = null;

    public const string BUSHO_INTRODUCTION_FORMAT = "busho_{0}_introduction";
    public const string HINT_FORMAT = "hint_{0}";
    /// <summary>
    /// Seconds between automatic page turns; any page update starts the countdown again.
    /// </summary>
    private const float AUTO_SCROLL_PACE = 15f;
    /// <summary>
    /// The stand sprite shown on every hint page.
    /// </summary>
    private const uint MASCOT_ID = 9001;

    [Header("--DL進度記述")]
    [SerializeField]
    private Text m_DLPercentage;
    [Header("--DL進度條")]
    [SerializeField]
    private UIGauge m_DLGauge;
    [Header("--DL時的文字")]
    [SerializeField]
    private Text m_LoadingText;
    [Header("--介紹角色的tips prefab")]
    [SerializeField]
    private TipsPageItem m_CharaTipsPrefab;
    [Header("--介紹提示的tips prefab")]
    [SerializeField]
    private TipsPageItem m_HintTipsPrefab;
    [Header("--tips page的父項")]
    [SerializeField]
    private PagingGrid m_TipsPage;
    [Header("--root物件")]
    [SerializeField]
    private GameObject m_Root;

    private List<MasterTips> m_MasterTips;
    private ItemObjectList<TipsPageItem> m_TipsItems;
    /// <summary>
    /// Index into m_MasterTips, kept apart from the pager's own page index, which selects one of
    /// the page items.
    /// </summary>
    private int m_TipsIndex;
    private Dictionary<uint, Sprite> m_CharaSprites = new Dictionary<uint, Sprite>();
    /// <summary>
    /// Load keys kept so OnDestroy can unload each sprite loaded into m_CharaSprites.
    /// </summary>
    private Dictionary<uint, ulong> m_CharaKeys = new Dictionary<uint, ulong>();
    private eTipsType m_TipsType;
    private DownloadManager m_DLManager;
    private bool isShow = true;
    private Data_DownloadList m_DLList;
    private System.Action m_OnDLFinish;

    /// <summary>
    /// Countdown in seconds; Update turns the page when it crosses zero.
    /// </summary>
    private float m_AutoScrollCount;

    /// <summary>
    /// これがロードされてるかのチェック
    /// </summary>
    public static bool IsInstance
    {
        get
        {
            return Instance != null;
        }
    }

    private void OnDestroy()
    {
        // Releases every sprite load made by LoadChataStandCoroutine.
        foreach (var ukey in m_CharaKeys.Values)
        {
            ResourceLoad.Unload(ukey);
        }
        Instance = null;
    }
    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (m_AutoScrollCount > 0f)
        {
            m_AutoScrollCount -= Time.deltaTime;

            // Once at or below zero the count stops, so only one automatic shift happens until
            // ResetAutoScroll runs again, as OnUpdatePage does; if the pager is mid-shift at that
            // moment, ShiftPage returns and no turn happens.
            if (m_AutoScrollCount <= 0f)
            {
                ShiftPage(1);
            }
        }
    }

    public void SetDispEnable(bool enable)
    {
        m_Root.SetActive(enable);
    }

    /// <summary>
    /// ダウンロードメニューの表示
    /// </summary>
    public void Show()
    {
        isShow = true;
        m_Root.transform.localPosition = new Vector3(0, 0, 0);
        SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
        // Keeps the screen awake while the download runs; DLFinishCoru restores the system
        // setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// ダウンロードメニューの表示(裏に隠しとく)
    /// </summary>
    public void Hide()
    {
        isShow = false;
        // Moves m_Root 5000 units up instead of deactivating it; Show puts it back at the origin,
        // and isShow stops the page-turn sound meanwhile.
        m_Root.transform.localPosition = new Vector3(0, 5000f, 0);
    }
    /// <summary>
    /// ページ設定
    /// </summary>
    /// <param name="index">序列</param>
    public void SetPage(int index)
    {
        // Ignored while a page animation runs, so the index and the displayed item stay in step.
        if (m_TipsPage.isShifting)
        {
            return;
        }

        m_TipsIndex = index;
        // Re-sets the pager on its current page and fills that item with the tip at index, which
        // must be inside m_MasterTips.
        m_TipsPage.SetPage(m_TipsPage.pageIndex);
        InitPage(m_TipsItems[m_TipsPage.pageIndex], m_MasterTips[m_TipsIndex]);
    }
    /// <summary>
    /// ページのシフト
    /// </summary>
    /// <param name="direction">方向</param>
    public void ShiftPage(int direction)
    {
        if (m_TipsPage.isShifting)
        {
            return;
        }

        direction = (int)Mathf.Sign(direction);
        // Wraps both ways: with 5 tips and index 0, direction -3 becomes -1 and Repeat(-1, 5)
        // gives 4. Mathf.Sign(0) is 1, so 0 moves forward.
        m_TipsIndex = (int)Mathf.Repeat(m_TipsIndex + direction, m_MasterTips.Count);
        m_TipsPage.ShiftPage(direction);
        InitPage(m_TipsItems[m_TipsPage.pageIndex], m_MasterTips[m_TipsIndex]);
    }
    /// <summary>
    /// 自動捲動的計數回確認
    /// </summary>
    public void ResetAutoScroll()
    {
        m_AutoScrollCount = AUTO_SCROLL_PACE;
    }
    /// <summary>
    /// 初期
    /// </summary>
    public YieldInstruction Init(System.Action onDLFinish, System.Action onInitFinish = null, eTipsType type = eTipsType.Random)
    {
        // A null list makes StartDL fetch the file list through the download/fileList API.
        return StartCoroutine(InitCoroutine(null, onDLFinish, onInitFinish, type));
    }
    public YieldInstruction Init(Data_DownloadList dlList, System.Action onDLFinish, System.Action onInitFinish = null, eTipsType type = eTipsType.Random)
    {
        return StartCoroutine(InitCoroutine(dlList, onDLFinish, onInitFinish, type));
    }
    /// <summary>
    /// 初期協程
    /// </summary>
    private IEnumerator InitCoroutine(Data_DownloadList dlList,  System.Action onDLFinish, System.Action onInitFinish, eTipsType type)
    {
        m_OnDLFinish = onDLFinish;
        m_DLList = dlList;

        if (!MasterTips.IsReadComplete())
        {
            MasterTips.Create(MasterLoadManager.eMasterType.eDlTxt, "mst_dl_txt");
        }
        // The master data is created only if not already read, then awaited either way.
        yield return new WaitUntil(MasterTips.IsReadComplete);

        // A new manager for each Init, so no download state carries over from an earlier Init.
        m_DLManager = new DownloadManager();
        m_DLGauge.amount = 1f;
        CommonUI.Hide();

        // 隨機時是角色或提示
        m_TipsType = type == eTipsType.Random ? (eTipsType)Random.Range(1, (int)eTipsType.Random) : type;

        m_MasterTips = MasterTips.GetTipsList((int)m_TipsType, true);
        // Sprites must be loaded before CreateTips and SetPage, because InitPage reads them from
        // m_CharaSprites.
        yield return StartCoroutine(LoadChataStandCoroutine());
        CreateTips();
        // Random.Range(0, 0) on ints returns 0, so the tip list must hold at least one tip for
        // this first page.
        SetPage(Random.Range(0, m_MasterTips.Count));
        m_TipsPage.onUpdatePageEvent += OnUpdatePage;
        SetProgress(0); // DL進度を0% 見栄えの問題上のハードコーディング
        ResetAutoScroll();
        // Short pause before onInitFinish is called.
        yield return new WaitForSeconds(0.5f);
        if (onInitFinish != null)
        {
            onInitFinish.Invoke();
        }
    }
    /// <summary>
    /// 開始下載流行
    /// </summary>
    public void StartDL(DownloadManager.DLType dlType = DownloadManager.DLType.Normal)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Chooses the server list or the list passed to Init, depending on which Init overload was
        // used.
        if (m_DLList == null)
        {
            m_DLManager.DownloadStartWithListApi(OnDLFinish, InDLProgress, dlType);
        }
        else
        {
            m_DLManager.DownloadStartWithFileList(m_DLList, OnDLFinish, InDLProgress, dlType);
        }

        // The label coroutine loops for as long as this object lives and is not stopped when the
        // download finishes.
        StartCoroutine(LoadingTextCoroutine());
    }
    private void InitPage(TipsPageItem item, MasterTips master)
    {
        item.Init(master);
        if (m_TipsType == eTipsType.Chara)
        {
            // Each Chara tip needs its character's sprite already in m_CharaSprites, or the lookup
            // throws.
            item.SetCharaImage(m_CharaSprites[master.mst_chara_id]);
        }
        else if (m_TipsType == eTipsType.Hint)
        {
            item.SetCharaImage(m_CharaSprites[MASCOT_ID]);
        }
    }
    private IEnumerator LoadChataStandCoroutine()
    {
        if (m_TipsType == eTipsType.Chara)
        {
            int waitCount = 0;

            // m_MasterTipsの数が多すぎると画像のロード数が膨大になるからシャッフルしたうえで最初の10個だけに削る
            {
                List<MasterTips> tips = new List<MasterTips>();
                int randam = 0;
                // This takes up to 10 tips and removes them from the source. With fewer than 10 Chara
                // tips it stops once the source is empty.
                for (int i = 0; i < 10 && m_MasterTips.Count > 0; i++)
                {
                    // Random picks without replacement: each chosen tip is removed from the
                    // source, so no tip is taken twice.
                    randam = Random.Range(0, m_MasterTips.Count);
                    tips.Add(m_MasterTips[randam]);
                    m_MasterTips.RemoveAt(randam);
                }
                m_MasterTips = tips;
                m_MasterTips.Sort
                (
                    delegate (MasterTips x, MasterTips y)
                    {
                        // Sorts by character id ascending through uint subtraction cast to int:
                        // 1003 - 1001 gives 2, and 1001 - 1003 wraps to 4294967294, which becomes
                        // -2.
                        return (int)(x.mst_chara_id - y.mst_chara_id);
                    }
                );
            }

            for (int i = 0; i < m_MasterTips.Count; i++)
            {
                var id = m_MasterTips[i].mst_chara_id;
                waitCount++;
                StartCoroutine(ResourceLoad.LoadCharaStandSprite(id,
                    (ukey, obj, sp) =>
                    {
                        m_CharaSprites[id] = sp;
                        m_CharaKeys[id] = ukey;
                        waitCount--;
                    }
                    ));
                // Loads are started in pairs; once two are outstanding, the coroutine waits for
                // all of them, frees unused assets and pauses 0.2 seconds before starting more.
                if (waitCount >= 2)
                {
                    yield return new WaitWhile(() => { return waitCount > 0; });
                    Resources.UnloadUnusedAssets();
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
        else if (m_TipsType == eTipsType.Hint)
        {
            // Hint tips need only the mascot sprite, and this load is awaited directly.
            yield return StartCoroutine(ResourceLoad.LoadCharaStandSprite(MASCOT_ID,
                (ukey, obj, sp) =>
                {
                    m_CharaSprites[MASCOT_ID] = sp;
                    m_CharaKeys[MASCOT_ID] = ukey;
                }
                ));
        }
    }
    private void CreateTips()
    {
        TipsPageItem prefab = null;
        // Only Chara and Hint choose a prefab; any other value leaves it null.
        switch (m_TipsType)
        {
            case eTipsType.Chara:
                prefab = m_CharaTipsPrefab;
                break;
            case eTipsType.Hint:
                prefab = m_HintTipsPrefab;
                break;
        }
        m_TipsItems = new ItemObjectList<TipsPageItem>(prefab, 2, m_TipsPage.transform, false);
    }
    private IEnumerator LoadingTextCoroutine()
    {
        while (true)
        {
            m_LoadingText.text = "資料下載中";
            for (int i = 0; i < 3; i++)
            {
                // Adds one dot per second up to three, then starts again from the bare label.
                m_LoadingText.text += ".";
                yield return new WaitForSeconds(1);
            }
        }
    }
    private void OnUpdatePage()
    {
        ResetAutoScroll();
        if (isShow)
        {
            // Page turns while hidden stay silent.
            SoundManager.PlaySE(4u);
        }
    }
    private void SetProgress(float progress)
    {
        // Truncates rather than rounds: progress 0.456 shows as 45%.
        int gague_per = (int)(progress * 100);
        m_DLPercentage.text = string.Format("{0}%", gague_per);
        m_DLGauge.amount = progress;
    }
    private void InDLProgress(float progress)
    {
        SetProgress(progress);
    }
    private void OnDLFinish(bool isSuccess)
    {
        // isSuccess is not read; the reload sequence runs in every case.
        StartCoroutine(DLFinishCoru());
    }
    private IEnumerator DLFinishCoru()
    {
        SetProgress(1f);
        isShow = false;
        // Screen睡眠設定を戻す
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        SoundManager.UninstallMusic();
        // Music, master data and global text are reloaded after the download, and each step is
        // awaited before the next.
        SoundManager.InstallMusic(false);

        MasterLoadManager.DataAllRelease();
        MasterLoadManager.DataAllLoad();
        yield return new WaitUntil(MasterLoadManager.IsDataLoadComplete);

        GlobalText.ClearAll();
        GlobalText.LoadAll();
        yield return new WaitUntil(GlobalText.IsLoadComplete);
        yield return new WaitForSeconds(1);

        if (m_OnDLFinish != null)
        {
            // The callback from Init comes last, after the reloads and a one-second pause.
            m_OnDLFinish();
        }
    }
    public static bool IsShowing()
    {
        if (!IsInstance)
        {
            // With no instance loaded, this reports true.
            return true;
        }
        return Instance.isShow;
    }
}
