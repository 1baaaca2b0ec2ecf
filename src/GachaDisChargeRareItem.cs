using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one rarity row: its name, one active marker per rarity level and its rate formatted into a
/// localized text.
/// </summary>
public class GachaDisChargeRareItem : MonoBehaviour
{
    //Inspector
    [SerializeField]
    private Text m_RareLbl;
    [SerializeField]
    private Transform m_RareRoot;
    [SerializeField]
    private GameObject[] m_RareObjs;
    [SerializeField]
    private Text m_RareRateLbl;
    [SerializeField]
    private Image m_BackGroundImg;

    //----------------------------------------------------------------------
    // 初期化.
    //----------------------------------------------------------------------
    public void Init(string rareName, int rareCount, string rareRate)
    {
        m_RareLbl.text = rareName;
        for(int i=0; i<m_RareObjs.Length; ++i)
        {
            // Activates the first rareCount markers. For example, rareCount 3 with five objects
            // turns on indices 0 to 2, and rareCount 0 turns all of them off.
            m_RareObjs[i].SetActive(rareCount - 1 >= i);
        }
        m_RareRateLbl.text = string.Format(GlobalText.GetText(GlobalTextID.GACHA_DISCHARGE_RARE_ITEM), rareRate);
    }
}
