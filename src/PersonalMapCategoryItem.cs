/*
 * Shows one bonus row. Obtained rows get fully opaque labels and the enabled icon, while others
 * get labels at alpha 127 and the disabled icon. In both cases the point text has the percent
 * format appended.
 */
using UnityEngine;

public class PersonalMapCategoryItem : MonoBehaviour
{
    [SerializeField] private GameObject m_EnableIcon;
    [SerializeField] private GameObject m_DisableIcon;
    [SerializeField] private UnityEngine.UI.Text m_PointLbl;
    [SerializeField] private UnityEngine.UI.Text m_ParamNameLbl;

    private static readonly Color32 GET_POINT_LBL_COLOR		    = new Color32(255, 255, 255, 255);
    private static readonly Color32 GET_POINT_NAMELBL_COLOR	    = new Color32( 50,  50,  50, 255);
    private static readonly Color32 NOT_GET_POINT_LBL_COLOR		= new Color32(255, 255, 255, 127);
    private static readonly Color32 NOT_GET_POINT_NAMELBL_COLOR = new Color32( 50,  50,  50, 127);

    /// <summary>
    /// Exactly one of the two icons is active after each call, so a row can be re-initialized into
    /// the other state.
    /// </summary>
    public void Init(bool isGet, string point, string paramName)
    {
        if (isGet)
        {
            m_PointLbl.color = GET_POINT_LBL_COLOR;
            m_ParamNameLbl.color = GET_POINT_NAMELBL_COLOR;
            m_DisableIcon.SetActive(false);
            m_EnableIcon.SetActive(true);
        }
        else
        {
            m_PointLbl.color = NOT_GET_POINT_LBL_COLOR;
            m_ParamNameLbl.color = NOT_GET_POINT_NAMELBL_COLOR;
            m_EnableIcon.SetActive(false);
            m_DisableIcon.SetActive(true);
        }

        m_PointLbl.text = point + GlobalTextID.PERCENT_FORMAT;
        m_ParamNameLbl.text = paramName;
        
    }
}
