using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills two sets of rarity rate labels, a normal set and a decision set; the indices callers pass
/// are 1-based.
/// </summary>
public class GachaDecisionDisChargeRareTypeListItem : MonoBehaviour
{
    [SerializeField]
    private Text m_ExplinLbl;
    [SerializeField]
    private GachaDisChargeRareTypeLbl m_DecisionRareTypeLbls;
    [SerializeField]
    private GachaDisChargeRareTypeLbl m_RareTypeLbls;

    private const string PERCENT_FORMAT = "0%";

    /// <summary>
    /// Sets the explanation text shown with the rate lists.
    /// </summary>
    public void SetExplain(string explain)
    {
        m_ExplinLbl.text = explain;
    }

    /// <summary>
    /// index is 1-based: index 1 writes m_RareValueLbls[0].
    /// </summary>
    public void SetNormalRateLbl(int index, string rate)
    {
        m_RareTypeLbls.m_RareValueLbls[index - 1].text = rate;
    }

    /// <summary>
    /// Unlike the normal set, writing a decision rate also reveals that slot's name and value
    /// labels, which DecisionInit hides.
    /// </summary>
    public void SetDecisionRateLbl(int index, string rate)
    {
        m_DecisionRareTypeLbls.m_RareValueLbls[index - 1].text = rate;
        m_DecisionRareTypeLbls.m_RareNameLbls[index - 1].gameObject.SetActive(true);
        m_DecisionRareTypeLbls.m_RareValueLbls[index - 1].gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides every decision name/value pair. The loop runs over the name array's length and indexes
    /// the value array with the same index.
    /// </summary>
    public void DecisionInit()
    {
        for (int i = 0; i < m_DecisionRareTypeLbls.m_RareNameLbls.Length; ++i)
        {
            m_DecisionRareTypeLbls.m_RareNameLbls[i].gameObject.SetActive(false);
            m_DecisionRareTypeLbls.m_RareValueLbls[i].gameObject.SetActive(false);
        }        
    }

    /// <summary>
    /// Resets every normal rate label to the literal text "0%".
    /// </summary>
    public void Init()
    {
        for(int i=0; i<m_RareTypeLbls.m_RareValueLbls.Length; ++i)
        {
            m_RareTypeLbls.m_RareValueLbls[i].text = PERCENT_FORMAT;
        }
    }
}

//****************************************************
// ガシャ排出率用レアリティサブクラス
//****************************************************
[System.Serializable]
public class GachaDisChargeRareTypeLbl
{
    /// <summary>
    /// Parallel arrays of name and value labels, indexed by rarity slot.
    /// </summary>
    public Text[] m_RareNameLbls;
    public Text[] m_RareValueLbls;
}//class GachaDisChargeRareTypeLbl
