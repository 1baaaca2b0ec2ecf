/*
 * Menu for deleting downloaded main-story voice data, either all of it or one army's. The army
 * buttons report through m_ArmyGroup's onClickEvent, which Start subscribes to. Every deletion
 * runs VoiceMangeUtil.DeleteVoiceCoroutine with the path "main" or "main/<union number>". Back
 * fades out to the voice management menu.
 */
using UnityEngine;

public class MainStoryVoiceMenu : BaseMenu
{
	[Header("--軍勢按鈕群組")]
	[SerializeField] private MenuButtonGroup m_ArmyGroup;

	#region MonoBehaviour method

	private void Start()
	{
		m_ArmyGroup.onClickEvent += OnClickArmy;
	}

	#endregion /MonoBehaviour method

	#region overrider

	public override void Init(System.Collections.Generic.Dictionary<string, object> hash)
	{
		base.Init(hash);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Story, GlobalText.GetText(eTextFileId.Menu, "mainstory_menu_title", string.Empty));
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
		CommonUI.ShowHome();

		ScreenManager.FadeIn(null);
	}

	#endregion /overrider

	#region public method

	public void OnAllDelete()
	{
		SoundManager.PlaySE(2);

		StartCoroutine(VoiceMangeUtil.DeleteVoiceCoroutine(GlobalText.GetText(eTextFileId.Menu, "voice_all_union", string.Empty), string.Empty, null, "main"));
	}

	#endregion /public method

	#region protected method

	protected override void OnBack()
	{
		base.OnBack();

		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(eMenu.VoiceManageMenu, null, false);
		});
	}

	#endregion /protected method

	#region private method

	private void OnClickArmy(int index)
	{
		SoundManager.PlaySE(2);

		// Button indexes start at 0 and union ids at 1: index 0 looks up union "1" and deletes
		// path "main/1".
		var unionIndex = (uint)index + 1;
		var union = MasterUnionData.Get(unionIndex.ToString());
		StartCoroutine(VoiceMangeUtil.DeleteVoiceCoroutine(union.UnionName + GlobalText.GetText(eTextFileId.Menu, "voice_union", string.Empty), string.Empty, null, "main/" + unionIndex));
	}

	#endregion /private method
}
