using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a title string in its label.
/// </summary>
public class GachaDisChargeTitleItem : MonoBehaviour
{
    //Inspector
    [SerializeField]
    private Text m_TitleLbl;

	//----------------------------------------------------------------------
    // 初期化.
    //----------------------------------------------------------------------
    public void Init(string title)
    {
        m_TitleLbl.text = title;
    }
}
