/*
 * Puts a given explanation string into its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaDisChargeExplain : MonoBehaviour
{
    //Inspector
    [SerializeField]
    private Text m_ExplainLbl;

	//----------------------------------------------------------------------
    // 初期化.
    //----------------------------------------------------------------------
    public void Init(string explain)
    {
        m_ExplainLbl.text = explain;
    }
}
