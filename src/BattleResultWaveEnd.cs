/*
 * Shows the rewards earned at the end of a wave in a window that fades in. Initialize stores a
 * callback and creates a hidden reward effect. Disp replaces that callback, hides the window
 * through alpha and loads every reward's name, sprite and key in parallel coroutines, counting
 * down until all have finished. LoadEndDisp then creates a RewardItem for each reward that got a
 * sprite and starts TimeLine. TimeLine fades in the background, shows the effect, fades in the
 * contents and, in the first tutorial, starts a tutorial step. OnOK stops the coroutines, destroys
 * the created items, unloads the loaded keys and calls the stored callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Class:BattleResultWaveEnd.
/// バトル:ウェーブエンドリザルト
/// </summary>
public class BattleResultWaveEnd : MonoBehaviour
{
    /// <summary>
    /// One entry per reward, in input order; the key stays 0 until a load sets it.
    /// </summary>
    struct RewardData
    {
        public ulong m_UKey;
        public string m_ItemName;
        public Sprite m_ItemSpr;
        public Data_RewardData m_RewardData;

        public RewardData(ulong ukey, string itemName, Sprite itemSpr, Data_RewardData rewardData)
        {
            m_UKey = ukey;
            m_ItemName = itemName;
            m_ItemSpr = itemSpr;
            m_RewardData = rewardData;
        }

        /// <summary>
        /// Because this is a struct, the call has to be made on the array element itself, as
        /// LoadResource does, so that the change lands in the array; calling it on a copy would
        /// leave the array unchanged.
        /// </summary>
        public void SetData(ulong key, string itemName, Sprite itemSpr)
        {
            m_UKey = key;
            m_ItemName = itemName;
            m_ItemSpr = itemSpr;
        }
    }

    //-------------------------------------------------------.
    // Value

    // 全体のCavansGroup.
	[SerializeField]
	private CanvasGroup m_CnvsGrp;
    // Textや画像のCavansGroup.
    [SerializeField]
    private CanvasGroup m_BackgroundGrp;
    [Header("--獎勵道具")]
    [SerializeField]
    private GameObject m_Item;
    [Header("--獎勵道具的父項")]
    [SerializeField]
	private GameObject m_ItemParent = null;

    /// <summary>
    /// Overwritten by both Initialize and Disp, so Disp called without a callback clears one given
    /// to Initialize.
    /// </summary>
    private System.Action m_EndCallBack = null;
    // コルーチンハンドラ.
    private Coroutine m_Corou;

	//ウェーブエンドの報酬エフェクト
	private GameObject m_RewardEff = null;
    // 報酬アイテム
    private RewardData[] m_RewardDatas;
    // 報酬アイテムリスト
    private List<GameObject> m_RewardItemList;

    //-------------------------------------------------------.
    // Method

    /// <summary>
    /// 初期化.
	/// リザルトのコールバック.
    /// </summary>
    public virtual void Initialize(System.Action endCallback = null)
    {
        // Initialize must run before Disp, because LoadEndDisp and OnOK use the list and TimeLine
        // uses the effect created here.
        m_EndCallBack = endCallback;

		//アイテム取得のエフェクト生成と非表示
		m_RewardEff = BattleDataFactory.Instance.CreateWaveEndRewardEff(transform, Vector3.zero);
		m_RewardEff.SetActive(false);

        //リワードアイテムを格納
        m_RewardItemList = new List<GameObject>();
    }

    /// <summary>
    /// 結果画面に表示する表示情報をセットしwindowを開きます.
    /// </summary>
    /// <param name="reward_data_list">リワード情報...reward_item_count の配列を期待されます.</param>
    /// <param name="endCallback">リザルトのコールバック.</param>
    public void Disp(List<Data_RewardData> reward_data_list, System.Action endCallback = null)
    {
        // コールバック保存.
        m_EndCallBack = endCallback;

        // このリザルトを非表示にしておく.
        m_CnvsGrp.alpha = 0.0f;
        // このリザルトを非表示にしておく.
        m_BackgroundGrp.alpha = 0.0f;
        
        // The object is activated before the coroutines start, since Unity cannot start a
        // coroutine on an inactive GameObject.
        base.gameObject.SetActive(true);

        // リワードアイテム格納先の作成.
        m_RewardDatas = new RewardData[reward_data_list.Count];

        // ロードが終わるまでは、ローディングの表示を行いたいので、ロードの間だけ表示しないようにしておく.
        StartCoroutine(this.GetRewadResource(reward_data_list, () =>
        {
            // 全リソースがロードされたタイミングで呼ばれる.
            this.LoadEndDisp();
        }));
    }

    /// <summary>
    /// 全リソースのロード後に表示するもの.
    /// 全リソースのロードがわかるだけで、各リソースがロードされたかどうか知っている人が呼びたいタイミングで
    /// 呼ばれるわけではないから注意.
    /// </summary>
    private void LoadEndDisp()
    {
        // 各リワードアイテムを格納し表示.
        for (int i = 0; i < m_RewardDatas.Length; i++)
        {
            // A reward whose sprite did not arrive gets no item.
            if (m_RewardDatas[i].m_ItemSpr != null)
            {
                // オブジェクト化
                GameObject _rewardItem = Instantiate(m_Item);

                // 親オブジェクトにリワードアイテムを紐つけ
                Util.Attach(m_ItemParent, _rewardItem);

                // スクリプトの呼び出し
                _rewardItem.GetComponent<RewardItem>().Init(
                    m_RewardDatas[i].m_ItemSpr,
                    m_RewardDatas[i].m_RewardData.reward_count,
                    (Configuration.eRewardType)m_RewardDatas[i].m_RewardData.reward_type,
                    m_RewardDatas[i].m_RewardData.reward_type_value);

                //アイテムを管理リストに格納
                m_RewardItemList.Add(_rewardItem);
            }
        }

        // コルーチン管理.
        if (m_Corou == null)
        {
            // The guard keeps a second timeline from starting while one runs; TimeLine and OnOK
            // both reset the handle.
            m_Corou = StartCoroutine(this.TimeLine());
        }
    }

    /// <summary>
    /// 結果画面を非表示にします.
    /// </summary>
    public void Hide()
    {
        base.gameObject.SetActive(false);
    }



    /// <summary>
    /// 結果表示時のタイムライン.
    /// </summary>
    protected virtual IEnumerator TimeLine()
    {
        // アニメーション開始.
		SoundManager.PlaySE(24, false);
        // Fades the background from 0 to 1 with a duration of 0.2 passed to ChangeValue; the
        // content fade waits until this finishes.
        yield return StartCoroutine(
            UtilBattle.ChangeValue(0.0f, 1.0f, 0.2f,
                (float val) =>
                {
                    m_BackgroundGrp.alpha = val;
                }
            )
        );


		//エフェクト発生
		m_RewardEff.SetActive(true);

		// アニメーション開始.
		yield return StartCoroutine(
            UtilBattle.ChangeValue(0.0f, 1.0f, 0.2f,
                (float val) =>
                {
                    m_CnvsGrp.alpha = val;
                }
            )
        );

        // チュートリアル.
        if (TutorialManager.IsFirstTutorial)
        {
            // Waits briefly after the fade before the tutorial step.
            yield return new WaitForSeconds(1.0f);
            TutorialManager.Instance.TutorialBattleDesc(TutorialManager.eBattleProgress.AreaReward);
        }

        // コルーチン管理.
        m_Corou = null;
    }

    /// <summary>
    /// リワードアイテムデータの用意
    /// </summary>
    /// <returns>The rewad resource.</returns>
    /// <param name="reward_data_list">Reward_list.</param>
    /// <param name="loadEndCallback">Load end callback.</param>
    private IEnumerator GetRewadResource(List<Data_RewardData> reward_data_list, System.Action loadEndCallback)
    {
        // Each LoadResource callback lowers this count; with an empty list the wait loop is
        // skipped and the callback runs at once.
        int loadCount = reward_data_list.Count; // ロード待ち数.
        for (int i = 0; i < reward_data_list.Count; i++)
        {
            // StartCoroutine runs LoadResource up to its first yield, so the array entry for index
            // i exists before this loop moves on.
            StartCoroutine(this.LoadResource(i, reward_data_list[i], () =>
            {
                loadCount--;
            }));
        }

        while (loadCount > 0)
        {
            yield return null;
        }

        loadEndCallback();
    }

    /// <summary>
    /// リワードアイテムのデータ作成
    /// </summary>
    /// <returns>The resource.</returns>
    /// <param name="index">Index.</param>
    /// <param name="reward_data">Reward_data.</param>
    /// <param name="loadEndCallback">Load end callback.</param>
    private IEnumerator LoadResource(int index, Data_RewardData reward_data, System.Action loadEndCallback)
    {
        // 格納先を作っておく.
        m_RewardDatas[index] = new RewardData(0, string.Empty, null, reward_data);

        // Waits on the reward load; its callback writes the key, name and sprite into the entry at
        // this index.
        yield return Global.GetRewardData
        (
              (Configuration.eRewardType)reward_data.reward_type,
              reward_data.reward_type_value,
              (name, key, img) =>
              {
                  // 格納.
                  m_RewardDatas[index].SetData(key, name, img);
              }
        );

        // Called after the load's yield, including when no sprite was delivered, so the count in
        // GetRewadResource still reaches zero.
        loadEndCallback();
    }

    /// <summary>
    /// ポップアップメニューの選択ボタン操作.
    /// </summary>
    public void OnOK()
    {
        // Stops the coroutines started on this component, so the loads and timeline end before the
        // items are destroyed.
        this.StopAllCoroutines();

        // コルーチンハンドラ初期化.
        m_Corou = null;

        // アイテム達の破棄.
        for (int i = 0; i < m_RewardItemList.Count; i++)
        {
            Destroy(m_RewardItemList[i]);
        }

        // Clears the list so that a later Disp starts with no leftover items.
        m_RewardItemList.Clear();

        // ロード済み画像をアンロード.
        for (int i = 0; i < m_RewardDatas.Length; i++)
        {
            // Entries whose key was never set are skipped.
            if (m_RewardDatas[i].m_UKey != 0)
            {
                ResourceLoad.Unload(m_RewardDatas[i].m_UKey);
            }
        }

        // コールバックが設定されていればコールバックを呼ぶ.
        if (m_EndCallBack != null)
        {
            // The callback runs last, after every item and loaded resource has been released.
            m_EndCallBack();
        }
    }
}
