/*
 * Displays one mission row. Initialize stores the text and clear state and creates a hidden clear
 * effect under the clear icon. DispMissonIcon then shows the matching state: Clear plays the
 * sound, shows the icon and the animated effect and hides the default icon. AlreadyCleared shows
 * both icons without the effect, and NotClear hides the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleResultMissionItem : MonoBehaviour
{
    [SerializeField]
    Text m_MissionText;
    [SerializeField]
    GameObject m_MissionClearIcon;
    [SerializeField]
    GameObject m_MissionClearIconDefault;
    BattleConfig.eMissionClearType m_ClearType;
    private GameObject m_MissonEff = null;

    public void Initialize(BattleConfig.eMissionClearType cleaType, string message)
    {
        m_MissionText.text = message;
        m_ClearType = cleaType;
        // Initialize must run before DispMissonIcon, which reads this effect's Animator; each
        // Initialize call creates a new effect object.
        m_MissonEff = BattleDataFactory.Instance.CreateMissonClearEff(m_MissionClearIcon.transform, Vector3.zero);
        m_MissonEff.SetActive(false);
    }

    public void DispMissonIcon()
    {
        Animator anim = m_MissonEff.GetComponent<Animator>();

        switch (m_ClearType)
        {
            case BattleConfig.eMissionClearType.NotClear:
                m_MissionClearIcon.SetActive(false);
                anim.enabled = false;
                break;
            case BattleConfig.eMissionClearType.Clear:
                SoundManager.PlaySE((uint)BattleConfig.eSeNo.MissionClear);
                m_MissionClearIcon.SetActive(true);
                m_MissionClearIconDefault.SetActive(false);
                m_MissonEff.SetActive(true);
                anim.enabled = true;
                break;
            case BattleConfig.eMissionClearType.AlreadyCleared:
                m_MissionClearIcon.SetActive(true);
                m_MissionClearIconDefault.SetActive(true);
                m_MissonEff.SetActive(false);
                anim.enabled = false;
                break;
            // Any other clear type leaves all objects as they are.
            default:
                break;
        }
    }
}
