/*
 * Plays a movie full screen, then loads the menu given in next_menu (default MainMenu) and passes
 * it next_data. BGM stops, and the screen is kept awake until playback ends.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MenuMovie : BaseMenu
{
	[Header("CRI播放功能")]
	[SerializeField]
	private MoviePlayer m_Player;
	[Header("預設動畫名稱")]
	[SerializeField]
	private string m_DefaltMovie;

	private string EXTENSION = ".usm";

	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		SoundManager.StopBGM(false);
		ScreenManager.ScrollEnable(false);
		ScreenManager.Loading.HideCanvas();

		var fileName = DataGetter.GetDicValue<string>(hash, "file_name", string.Empty);
		var nextMenu = DataGetter.GetDicValue<eMenu>(hash, "next_menu", eMenu.MainMenu);
		var nextData = DataGetter.GetDicValue<Dictionary<string, object>>(hash, "next_data", null);

		// An empty name uses the inspector default; otherwise the file sits under the download
		// path's movie folder. For example, intro becomes movie/intro.usm there, because .usm is
		// appended when it is missing.
		if (string.IsNullOrEmpty(fileName))
		{
			fileName = m_DefaltMovie;
		}
		else
		{
			fileName = Path.Combine(Util.GetDownloadDataPath(), "movie/" + fileName);
		}

		if (!fileName.EndsWith(EXTENSION, System.StringComparison.CurrentCulture))
		{
			fileName += EXTENSION;
		}

		m_Player.Initialize(fileName, () => { MovieEnd(nextMenu, nextData); }, 1f);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		ScreenManager.FadeIn(() => { m_Player.MovieStart(false); });
	}

	private void MovieEnd(eMenu menu, Dictionary<string, object> hash)
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		ScreenManager.Loading.ShowCanvas();
		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(menu, hash, true);
		});
	}
}
