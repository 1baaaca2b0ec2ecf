/*
 * Shows the present box screen. PresentBoxMenu sets up the shared header, hands the atlas and a
 * fade-in callback to PresentBoxList, and on back fades out to the main menu.
 * PresentBoxListItemData holds the display strings, icon and button action for one present. Its
 * Set coroutine copies the plain fields at once and finishes only after the reward's name and icon
 * are looked up, keeping the icon's resource key for UnloadSprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PresentBoxListItemData
{
    private const string TEXT_DATE_FORMAT = "menu_prebox_date_recieved";
    private const string TEXT_LIMIT_FORMAT = "option_itemlist_date_limit";

    public UnityEngine.Sprite sprIcon { get; private set; }
    public string txtName { get; private set; }
    public string txtCount { get; private set; }
    public string txtMassage { get; private set; }
    public string txtDate { get; private set; }
	public Configuration.eRewardType ePresentType { get; private set; }
	public System.Action<uint> btnAction { get; private set; }
	public uint presetnId { get; private set; }
	public uint presentTypeValue { get; private set; }


    /// <summary>
    /// Resource key of sprIcon, set by the reward lookup in Set.
    /// </summary>
    public ulong m_ulSpriteId;
	
	public IEnumerator Set(Data_PresentList data,System.Action<uint> btn,MonoBehaviour mono,UnityUIAtlas atlas , PresentBoxList.E_LISTMODE eListMode)
	{
		btnAction = btn;

		this.txtCount = data.rewardCount.ToString();
		this.txtMassage = data.message;

        string dateTitleKey = string.Empty;
        // History rows show the received date and look rows the limit date; any other mode leaves
        // the key empty.
        switch (eListMode)
        {
            case PresentBoxList.E_LISTMODE.eHistory:
                dateTitleKey = TEXT_DATE_FORMAT;
                break;
            case PresentBoxList.E_LISTMODE.eLook:
                dateTitleKey = TEXT_LIMIT_FORMAT;
                break;
        }
        // The format receives both the colour and the date as arguments.
        this.txtDate = string.Format( GlobalText.GetText( dateTitleKey, string.Empty ), data.color, data.date );
		presetnId = data.ID;
		presentTypeValue = data.rewardTypeValue;
		ePresentType = (Configuration.eRewardType)data.rewardType;

		// Name, key and sprite are assigned in the callback, so they stay unset until this yield
		// completes.
		yield return Global.GetRewardData(this.ePresentType ,data.rewardTypeValue, (name , id , spr) =>
		{
			txtName = name;
			m_ulSpriteId = id;
			sprIcon = spr;
		}); 
	}

    public void UnloadSprite()
    {
        ResourceLoad.Unload(m_ulSpriteId);
    }
	
}

public class PresentBoxMenu : BaseMenu
{
    private const string TXT_KEY_TITLE = "menu_prebox_title";

    [Header("--圖表")]
	[SerializeField]
	private UnityUIAtlas m_Atlas;

    [Header("--禮物盒清單")]
    [SerializeField]
	private PresentBoxList m_PresentBoxList;


    private Data_PresentBox m_PresentBoxData;

	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
        
        CommonUI.Show(CommonUI.eMenuType.PvPSelect);
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutB);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(TXT_KEY_TITLE, string.Empty) );
        CommonUI.ShowHome();


        m_PresentBoxList.Init
        (
            m_Atlas,
            () =>
            {
                // Runs when PresentBoxList calls back, and touch unlocks only after the fade
                // finishes.
                ScreenManager.FadeIn(() =>
                {
                    ScreenManager.touchGuardEnable = false;
                });
            }
        );
	}

    protected override void OnBack()
    {
        base.OnBack();

		// Touch stays locked through the fade, and the main menu is loaded without parameters.
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(() =>
		{
            UnitySceneManager.LoadMenu(eMenu.MainMenu, null, true);
		});
    }
}
