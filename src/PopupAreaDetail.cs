/*
 * Area detail popup. Open loads the area's reward texture and spawns a reward item when it
 * arrives, fills the mission texts and completion marks, lists up to six enemies with element
 * icons, and sets the title and subtitles from text IDs. Texture keys are kept so OnDestroy can
 * unload them. The end-of-close handler destroys the spawned enemy items before calling the
 * caller's callback. OnEnter is the back action and plays a sound before closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupAreaDetail : PopupBase
{
	private const string TEXT_ID_TITLE = "battlemenu_ereainfo_title"; 

    [SerializeField] private Text[] m_MissionText;
    [SerializeField] private Image[] m_MissionImage;
    [SerializeField] private UnityUIAtlas m_CommonAtlas;

    [HeaderAttribute("--獎勵道具")]
    [SerializeField]
    private GameObject m_Item;
    [HeaderAttribute("--獎勵道具的父項")]
    [SerializeField]
    private GameObject m_ItemParent;

    [SerializeField]
    private AppearEnemyItem m_AppearEnemyItemPref;

    [SerializeField]
    private GameObject m_AppearEnemyItemParent;

    [SerializeField]
    private Text[] m_SubTitleText;

    private List<AppearEnemyItem> m_AppearEnemyItemList;

    private List<ulong> m_uKeyList = null;

    /// <summary>
    /// Order matches m_SubTitleText: index 0 is reward, 1 is spawn info and 2 is mission.
    /// </summary>
    static readonly string[] TEXT_ID_SUBTITLES = new string[]
    {
        "battlemenu_ereainfo_reward",
        "battlemenu_ereainfo_spawninfo",
        "battlemenu_ereainfo_mission"
    };

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_uKeyList != null)
		{
			for (int i = 0; i < m_uKeyList.Count; i++)
			{
				ResourceLoad.Unload(m_uKeyList[i]);
			}
		}
	}

	public void Open(string title, Data_BattleArea data, System.Action _onClickCallback)
	{
		m_uKeyList = new List<ulong>();

		StartCoroutine(ResourceLoad.LoadRewardTexture(data.rewardData.reward_type_value, (Configuration.eRewardType)data.rewardData.reward_type,
				(uKey, resourceObj, sprite) =>
				{
					GameObject go = GameObject.Instantiate(m_Item);
					Util.Attach(m_ItemParent, go);
					go.GetComponent<RewardItem>().Init
						(
						 sprite,
						 data.rewardData.reward_count,
						 (Configuration.eRewardType)data.rewardData.reward_type,
						 data.rewardData.reward_type_value
						);

					m_uKeyList.Add(uKey);
				}));

        var missionList = MasterAreaMission.GetMissionList(data.areaID);
        // Loops over text slots, not missions, so m_MissionImage and data.mission_complete_flg
        // need at least as many entries as m_MissionText.
        for (int i = 0; i < m_MissionText.Length; ++i)
        {
            // With a null or empty mission list the texts are left untouched, but the completion
            // marks are still set. Slots past the mission count are blanked: with two missions and
            // three slots, slot 2 gets an empty string.
            if (missionList != null && missionList.Count > 0)
            {
                string text = string.Empty;
                if (missionList.Count > i)
                {
                    text = SenkokuUtil.GetAreaMissionText(missionList[i]);
                }
                m_MissionText[i].text = text;
            }
            m_MissionImage[i].enabled = data.mission_complete_flg[i];
        }

        //敵出現情報
        const int LIMIT = 6;    //表示数
        string iconName = "btl_icon_tipe_{0}";
        m_AppearEnemyItemList = new List<AppearEnemyItem>();
        // Stops at the smaller of the enemy count and 6, so nine enemies show six entries.
        for (var enemyIndex = 0; enemyIndex < data.enemyDataList.Count && enemyIndex < LIMIT; enemyIndex++)
        {
            var appearEnemyItem = GameObject.Instantiate(m_AppearEnemyItemPref);
            // Builds the icon sprite name by inserting the enemy's card type name into the format.
            var elementIconName = string.Format(iconName, SenkokuUtil.GetCardTypeName((int)data.enemyDataList[enemyIndex].element_id));
            appearEnemyItem.Init(m_CommonAtlas.GetSprite(elementIconName), data.enemyDataList[enemyIndex].enemy_name);
            Util.Attach(m_AppearEnemyItemParent, appearEnemyItem.gameObject);
            m_AppearEnemyItemList.Add(appearEnemyItem);
        }

        //サブタイトル文言
        var subTextsLength = TEXT_ID_SUBTITLES.Length;
        // The count comes from the ID array, so m_SubTitleText needs at least three entries.
        for (var textIndex = 0; textIndex < subTextsLength; textIndex++)
        {
            m_SubTitleText[textIndex].text = GlobalText.GetText(TEXT_ID_SUBTITLES[textIndex], string.Empty);
        }

        // The title parameter is not used here; the shown title comes from TEXT_ID_TITLE.
        Open(GlobalText.GetText(TEXT_ID_TITLE, string.Empty), OnEnter);
		this.onEndCloseEvent += (PopupBase pop) =>
		{
            // Passes each spawned item to Destroy, last first, before the caller's callback runs.
            for(var index = m_AppearEnemyItemList.Count - 1; index >= 0; index--)
            {
                Destroy(m_AppearEnemyItemList[index]);
            }

			if (_onClickCallback != null)
			{
				_onClickCallback();
			}
		};
	}

	public void OnEnter()
	{
		SoundManager.PlaySE(6);
		Close();
	}
}
