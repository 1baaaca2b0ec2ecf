/*
 * Shows the download menu and moves on when the downloads end. Init reads the next scene or menu,
 * the pass-through data, the download type and the tips type from the hash, restarts the menu
 * music, and sets the ResourcesDownloading preference for the Normal and Short4 types. The menu
 * calls OnInitFinish when it is ready; that fades in and starts the download, through a start
 * popup when a popup manager exists. OnDLFinish clears the preference, may start the first
 * tutorial, and then logs in or loads the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DownloadScene : BaseScene
{
	[Header("--DL畫面")]
	[SerializeField]
	private DownloadMenu m_DownloadMenu;
	
	private Dictionary<string, object> m_PassHash;
	private eScene m_NextScene;
	private eMenu m_NextMenu;
	private DownloadManager.DLType m_DLType;
	
	//=============================================
	public override void Init( Dictionary<string,object> hash )
	{
		base.Init( hash );
		
		//DLシーンでもサウンドが聞こえるので念のためアンインストール
		SoundManager.UninstallMusic();
		SoundManager.InstallMusic(true);
		
		//サウンド再生
		SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
		
		m_PassHash			= DataGetter.GetDicValue<Dictionary<string,object>>( hash, "passHash", null );
		m_NextScene			= DataGetter.GetDicValue<eScene>( hash, "nextScene", eScene.None );
		m_NextMenu			= DataGetter.GetDicValue<eMenu>( hash, "nextMenu", eMenu.None );
		// Read as an int and cast, so a missing key gives Normal.
		m_DLType			= (DownloadManager.DLType)DataGetter.GetDicValue<int>( hash, "dlType", (int)DownloadManager.DLType.Normal );
		DownloadMenu.eTipsType tipsType = DataGetter.GetDicValue<DownloadMenu.eTipsType>( hash, "tipsType", DownloadMenu.eTipsType.Random );
		
		// BtlPrpの連打対策
		if (m_DLType == DownloadManager.DLType.Normal || m_DLType == DownloadManager.DLType.Short4)
		{
			// DLメニュー表示
			PlayerPrefsManager.SetInt(ePlayerPrefsKey.ResourcesDownloading, 1);
		}
		
		Data_DownloadList dlList = DataGetter.GetDicValue<Data_DownloadList>( hash, "downloadList", null);
		
		// Without a list in the hash, the menu's other Init overload is used.
		if (dlList == null)
		{
			m_DownloadMenu.Init( OnDLFinish, OnInitFinish, tipsType );	
		}else
		{
			m_DownloadMenu.Init( dlList, OnDLFinish, OnInitFinish, tipsType );	
		}
		
		m_DownloadMenu.SetDispEnable(true);
	}

	// 初期化終了時
	private void OnInitFinish()
	{
		ScreenManager.FadeIn();
		
		if (CommonBehaviour<PopupManager>.IsHaveInstance())
		{
			// The download starts only after the popup calls back.
			PopupManager.PopupDLStart(()=>m_DownloadMenu.StartDL(m_DLType), DownloadManager.DLType.Normal);
		}else
		{
			m_DownloadMenu.StartDL(m_DLType);
		}
	}
	
	// DL終了時
	private void OnDLFinish()
	{
		if (TutorialManager.IsFirstTutorial)
		{
			if (m_DLType == DownloadManager.DLType.Short2 || m_DLType == DownloadManager.DLType.Short3)
			{
				//開始DL終了まで着たら、チュートリアル実行
				TutorialManager.TutorialProcessRun();
			}
		}
		
		// BtlPrpの連打対策
		if (m_DLType == DownloadManager.DLType.Normal || m_DLType == DownloadManager.DLType.Short4)
		{
			// DLメニュー非表示
			PlayerPrefsManager.SetInt(ePlayerPrefsKey.ResourcesDownloading, 0);
		}
		
		// With neither target set the login flow runs in place of a scene change; a menu target
		// takes priority over a scene target.
		if (m_NextMenu == eMenu.None && m_NextScene == eScene.None)
		{
			UserLogin.OnUserLogin(null);
		}else
		{
			if (m_NextMenu != eMenu.None)
			{
				ScreenManager.FadeOut(()=> UnitySceneManager.LoadMenu(m_NextMenu, m_PassHash, true));
			}else
			{
				ScreenManager.FadeOut(()=> UnitySceneManager.LoadScene(m_NextScene, m_PassHash, true));
			}
		}
	}
}
