/*
 * Fills one reused row of the ranking list from a Data_Ranking_User: name, level, points, rank
 * text, a medal sprite for the top ranks, highlight colours for the player's own row and up to two
 * equipped honor images. The card thumbnail is created once per row and filled by ResourceInit
 * once the entry's icon has been loaded by the ranking menu. Honor textures load asynchronously,
 * and their keys are released in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MenuRankingItem : MonoBehaviour
{
    private const string DISP_IMAGE_NAME = "com_icon_rank_{0}";
    private const string POINT_FORMAT = "coop_point_28";
    private const string RANKING_FORMAT = "coop_ranking_title";
    private const string USER_RANK_LABEL = "coop_rank_dot_user_rank_format";
    private const string BASE_MY_COLOR = "#f0e6ffff";
    private const string BASE_OTHER_COLOR = "#ffe5bfff";
    private const string ARROW_MY_COLOR = "#ae78ffff";
    private const string DEFAULT_COLOR = "#ffffffff";
    /// <summary>
    /// Ranks up to this value use an atlas sprite named from DISP_IMAGE_NAME, for example
    /// com_icon_rank_2 for rank 2.
    /// </summary>
    private const int DISP_IMAGE_RANK = 3;

	[Header("--順位文字")]
	[SerializeField]
	private Text m_RankText;
	[Header("--順位圖像")]
	[SerializeField]
	private Image m_RankImage;
	[Header("--名稱")]
	[SerializeField]
	private Text m_NameText;
	[Header("--等級")]
	[SerializeField]
	private Text m_LvText;
	[Header("--等級文字")]
	[SerializeField]
	private Text m_LvLabelText;
	[Header("--點數")]
	[SerializeField]
	private Text m_PointText;
	[Header("--卡片縮圖")]
	[SerializeField]
	private BattleCardThum m_Card;
	[Header("--卡片縮圖父項")]
	[SerializeField]
	private GameObject m_CardPare;
	[Header("--顯示Rank的背景")]
	[SerializeField]
	private Image m_RankBackImage;
	[Header("--箭頭")]
	[SerializeField]
	private Image m_Arrow;
    [Header("--圖表的圖庫")]
    [SerializeField]
	private UnityUIAtlas m_Atlas;
    [Header("--點數寫法")]
    [SerializeField]
	private Text m_PointDispText;
    [Header("--稱號物件")]
    [SerializeField]
	private GameObject[] m_HonorObj;
    [Header("--稱號圖像")]
    [SerializeField]
	private Image[] m_HonorImg;

	private List<ulong> m_HonorResourceKeyList = new List<ulong>();   // 称号ユニークキーリスト
	/// <summary>
	/// Per-slot visibility decided in Init and read when each honor texture arrives.
	/// </summary>
	private List<bool>  m_IsHonorObjActitveList = new List<bool>();   // 称号表示フラグリスト

	/// <summary>
	/// Thumbnail instance made from m_Card on the first Init and reused afterwards.
	/// </summary>
	private BattleCardThum m_CardThum;
	private Data_Ranking_User m_Data;

	
	public void Init(Data_Ranking_User data, bool isUser, MenuRanking.eRankingType rankingType = MenuRanking.eRankingType.Coop)
	{
		if (data == null)
		{
			// 自分がランキング表に居ない場合のためにブランクでInit
			m_NameText.text = string.Empty;
			m_LvText.text = string.Empty;
			m_LvLabelText.text = string.Empty;
			m_PointText.text = string.Empty;
			m_RankText.text = string.Empty;

			if ( m_CardThum != null )
			{
				m_CardThum.gameObject.SetActive(false);
			}
			return;
		}

		m_Data = data;

		m_NameText.text = m_Data.user_name;
		m_LvText.text = m_Data.user_level.ToString();
		m_LvLabelText.text = GlobalText.GetText( USER_RANK_LABEL, string.Empty );
		m_PointText.text = string.Format(GlobalText.GetText(POINT_FORMAT, string.Empty), m_Data.point.ThousandsSep() );
        // Etc sets no label, so the previous text stays.
        switch (rankingType)
        {
            case MenuRanking.eRankingType.Coop:
                m_PointDispText.text = GlobalText.GetText(GlobalTextID.COOP_MAIN_RANKING_GETPOINT_TITLE, "獲得點數");
                break;
            case MenuRanking.eRankingType.UnionBattle:
                m_PointDispText.text = GlobalText.GetText(GlobalTextID.UNION_BATTLE_RANKING_GETPOINT_TITLE_COLON, "總計點數：");
                break;
        }

        m_RankText.gameObject.SetActive( true );
		m_RankText.text = string.Format( GlobalText.GetText( RANKING_FORMAT, string.Empty ), m_Data.rank.ThousandsSep() );
		if (m_Data.rank <= DISP_IMAGE_RANK)
		{
			m_RankImage.gameObject.SetActive(true);
			m_RankImage.sprite = m_Atlas.GetSprite( string.Format(DISP_IMAGE_NAME,m_Data.rank) );
		}
		else
		{
			m_RankImage.gameObject.SetActive(false);
		}
		
		Color tempColor = Color.white;
        // 背景色
		ColorUtility.TryParseHtmlString(isUser ? BASE_MY_COLOR : BASE_OTHER_COLOR , out tempColor);
		m_RankBackImage.color = tempColor;

		// 矢印色
		ColorUtility.TryParseHtmlString(isUser ? ARROW_MY_COLOR : DEFAULT_COLOR, out tempColor);
		m_Arrow.color = tempColor;

        // --- 称号
        m_IsHonorObjActitveList.Clear();
		// Every slot is hidden and its flag reset first, since the row may still show a previous
		// entry's honors.
		for (int i = 0; i < m_HonorObj.Length; i++)
		{
			if (m_HonorObj[i])
			{
				m_HonorObj[i].SetActive(false);
			}
			m_IsHonorObjActitveList.Add(false);
		}


		for (int i = 0; i < data.equippedHonorList.Count; i++)
		{
			// honorEquippedOrder is 1-based: order 1 goes to slot 0 and order 2 to slot 1; higher
			// orders are skipped.
			int honorIdx = (int)(data.equippedHonorList[i].honorEquippedOrder - 1);
			if (honorIdx < 2 && m_HonorObj[honorIdx] && m_HonorImg[honorIdx])
			{
				m_IsHonorObjActitveList[honorIdx] = true;
				this.StartCoroutine(ResourceLoad.LoadHonorTexture(data.equippedHonorList[i].masterHonorId, (uKey, obj, spr) =>
					{
						m_HonorResourceKeyList.Add(uKey);
						m_HonorImg[honorIdx].SetSprite(spr);
						m_HonorObj[honorIdx].SetActive(m_IsHonorObjActitveList[honorIdx]);	// リソースロードしたタイミングでOnEnableするのでこの場で設定
					}));
			}
		}


		if (m_CardThum == null)
		{
            m_CardThum = Instantiate(m_Card);
			Util.Attach(m_CardPare, m_CardThum.gameObject);
		}
        // A coroutine cannot start on an inactive object, so the thumbnail is only set up while
        // the row is active.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(this.ResourceInit(data));
        }
    }
    private IEnumerator ResourceInit(Data_Ranking_User data)
    {
        
        // The thumbnail stays hidden until the icon arrives from MenuRanking.CardResourceLoad.
        if (data.icon == null)
        {
            m_CardThum.gameObject.SetActive( false );
        }

        yield return new WaitUntil(() =>
        {
            return data.icon != null;
        });

        // The row may have been re-initialised with another entry while it waited, so only a
        // matching card id is applied.
        if ( data.mst_card_id == m_Data.mst_card_id )
        {
            m_CardThum.Init(data.icon, false, Global.GetCardType(data.mst_card_id),
            data.mst_card_id, data.user_id, 0, (mstCardId, cardUserId) =>
            {
                // 詳細に行ったときの戻り先はランキング
                Global.OnLongThumnailClick( mstCardId, cardUserId, eMenu.MenuRanking );
            }, 2);

			// 必殺技縮小化の考慮
			m_CardThum.ShowSpecialSkillIcon(data.iconType);
            m_CardThum.gameObject.SetActive( true );
        }
    }

	/// <summary>
	/// Releases only the honor textures; card icons are unloaded by MenuRanking.
	/// </summary>
	private void OnDestroy()
	{
		foreach (ulong key in m_HonorResourceKeyList)
		{
			ResourceLoad.Unload(key);
		}
	}
}
