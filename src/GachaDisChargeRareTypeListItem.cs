using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the rarity rate labels of one list row; SetRateLabel writes a slot by a 1-based index and
/// Init resets all of them to "0%".
/// </summary>
public class GachaDisChargeRareTypeListItem : MonoBehaviour
{
    //Inspector
    [SerializeField]
    private Text[] m_RareRateLbl;

    private const string PERCENT_FORMAT = "0%";

    public void SetRateLabel(int index, string rate)
    {
        // Index 1 maps to the first label.
        m_RareRateLbl[index - 1].text = rate;
    }

    public void Init()
    {
        for(int i=0; i<m_RareRateLbl.Length; ++i)
        {
            m_RareRateLbl[i].text = PERCENT_FORMAT;
        }
    }
}
