/*
 * Shows a loading overlay with a black board and a progress gauge. The counter is static and
 * shared by every Loading instance, so nested AddCount/SubCount pairs keep the overlay up until
 * the last SubCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    #region Serialize

    [SerializeField]
    private UIGauge m_Gauge;

    [SerializeField]
    private Image m_BlackBoard;

    [SerializeField]
    private Image m_BoardImg;

    [SerializeField]
    private Canvas m_Canvas;

    #endregion

    private static int sCnt = 0;

    #region Property

    public float gaugeAmount
    {
        get
        {
            return m_Gauge.amount;
        }
        set
        {
            m_Gauge.amount = value;
        }
    }

    #endregion

    #region Public

    public void AddCount()
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            m_BlackBoard.enabled = true;
        }
            
        sCnt++;
    }

    public void SubCount()
    {
        // The count is clamped at 0. For example, two AddCount calls followed by one SubCount
        // leave 1 and keep the overlay visible. Extra SubCount calls never make the count
        // negative.
        sCnt--;
        if(sCnt <= 0)
        {
            sCnt = 0;
            gameObject.SetActive(false);
            m_BlackBoard.enabled = false;
        }
    }

    public void Reset()
    {
        // Sets the count to 1 so that SubCount drops it to 0 and hides the overlay.
        sCnt = 1;
        SubCount();
    }

    public void ShowGauge()
    {
        m_BlackBoard.enabled = false;
        m_Gauge.gameObject.SetActive( true );
    }

    public void HideGauge()
    {
        m_BlackBoard.enabled = true;
        m_Gauge.gameObject.SetActive( false );
    }

    public void HideCanvas()
    {
        m_Canvas.enabled = false;
    }

    public void ShowCanvas()
    {
        m_Canvas.enabled = true;
    }

    #endregion

}
