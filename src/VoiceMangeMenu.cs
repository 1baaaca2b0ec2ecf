/// <summary>
/// Top voice-management menu. The main-story and event-story buttons fade out and load their own
/// sub-menus, while the card-story button starts a confirm-and-delete of everything under the
/// "card" voice path through VoiceMangeUtil.DeleteVoiceCoroutine. Back goes to the top screen
/// through OnMoveTop.
/// </summary>
public class VoiceMangeMenu : BaseMenu
{
	#region overrider

	public override void Init(System.Collections.Generic.Dictionary<string, object> hash)
	{
		base.Init(hash);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(eTextFileId.Menu, "voice_manage_menu_title", string.Empty));
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
		CommonUI.ShowHome();

		ScreenManager.FadeIn(null);
	}

	#endregion /overrider

	#region public method

	public void OnClickMainStory()
	{
		SoundManager.PlaySE(2);

		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(eMenu.MainStoryVoiceMenu, null, false);
		});
	}

	public void OnClickCardStory()
	{
		SoundManager.PlaySE(2);

		StartCoroutine(VoiceMangeUtil.DeleteVoiceCoroutine(GlobalText.GetText(eTextFileId.Menu, "voice_all_card_story", string.Empty), string.Empty, null, "card"));
	}

	public void OnClickEventStory()
	{
		SoundManager.PlaySE(2);

		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(eMenu.EventStoryVoiceMenu, null, false);
		});
	}

	#endregion /public method

	#region protected method

	protected override void OnBack()
	{
		base.OnBack();

		OnMoveTop();
	}

	#endregion /protected method
}
