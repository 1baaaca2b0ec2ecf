/*
 * Fills one row of a union ranking with a rank icon, the union name and its point total.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnionBattleRankingItem : MonoBehaviour
{
    #region SerializeFields
    [Header("--Rank icon切換物件")]
    [SerializeField] private SwitchMultiObject m_RankIconMultiSwitch;

    [Header("--軍勢名稱標籤")]
    [SerializeField] private Text m_UnionNameLbl;

    [Header("--總共獲得點數標籤")]
    [SerializeField] private Text m_TotalPointLbl;
    #endregion

    public void Init(int rank, string unionName, string totalPoint)
    {
        // Rank is 1-based while the switch index is 0-based, so rank 1 shows icon 0.
        m_RankIconMultiSwitch.Switch(rank - 1);
        m_UnionNameLbl.text = unionName;
        // The point text is put into the localized format fetched by ID.
        m_TotalPointLbl.text = string.Format(GlobalText.GetText(GlobalTextID.COMMON_ITEM_COUNT_PT, string.Empty), totalPoint);
    }
}
