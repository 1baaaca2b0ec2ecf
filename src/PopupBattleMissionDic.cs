/*
 * Fills a popup with the missions of one battle area: each text slot shows the mission at its
 * index in the area's master mission list, and each image slot is shown only when that index's
 * completion flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBattleMissionDic : PopupBase
{
    [SerializeField]
    private Text[] m_MissionText;
    [SerializeField]
    private Image[] m_MissionImage;
    [SerializeField]
    private UnityUIAtlas m_Atlas;

    public void Open(string _title , Data_BattleArea data)
    {
        gameObject.SetActive(true);

        base.Open(_title, OnEnter);

        var list = MasterAreaMission.GetMissionList(data.areaID);

        for (int i=0; i<m_MissionText.Length; ++i) {
            if( list != null && list.Count > 0 ) {
                string txt = string.Empty;
                // Slots past the end of the list get an empty string. A null or empty list leaves
                // every text as it was.
                if (list.Count > i) {
                    txt = SenkokuUtil.GetAreaMissionText(list[i]);
                }
                m_MissionText[i].text = txt;
            }

            // The flag array is read for every slot, so it needs at least as many entries as there
            // are text slots.
            m_MissionImage[i].enabled = data.mission_complete_flg [i];
        }
    }

    public void OnEnter()
    {
        SoundManager.PlaySE(6);

        Close();
    }

}
