/*
 * Shows one row of the card story list. Init shows the unlocked or the locked variant according to
 * open_flg and disables the button when locked. It fills in the episode number, title and unlock
 * condition, loads the banner asynchronously and blinks the New badge for new stories. Banner keys
 * are collected and released when the row is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードストーリー　アイテム
/// </summary>
public class MenuCardStoryItem : MonoBehaviour
{
	#region 変数群
	[Header("--已解鎖物件路徑")]
	[SerializeField] private GameObject		m_ReleaseRoot;

	[Header("--未解鎖物件路徑")]
	[SerializeField] private GameObject		m_NotReleaseRoot;

	[Header("--已解鎖話數")]
	[SerializeField] private Text		m_RelaseNum;

	[Header("--未解鎖話數")]
	[SerializeField] private Text		m_NotRelaseNum;

	[Header("--標題")]
	[SerializeField] private Text		m_Title;

	[Header("--背景")]
	[SerializeField] private Image		m_BG;

	[Header("--解鎖條件")]
	[SerializeField] private Text		m_ReleaseConf;

	[Header("--外框")]
	[SerializeField] private Image		m_Frame;

	[Header("--按鈕")]
	[SerializeField] private MenuButtonContents		m_Button;

	[Header("--New")]
	[SerializeField] private UtilObjectMove		m_NewObj;


	private static readonly string RELEASECONFFORMAT		= "cardstory_release_config";
	private static readonly string TITLENOMFORMAT			= "cardstory_story_title";

	/// <summary>
	/// Each Init adds one key when its banner loads, so an item initialised repeatedly keeps all of
	/// them until OnDestroy.
	/// </summary>
	private List<UInt64>		   m_uKey = new List<UInt64>();	// 読込済みキー
	#endregion

	#region 関数群

	/// <summary>
	/// 破棄するとき
	/// </summary>
	private void OnDestroy()
	{
		for(int i= 0; i < m_uKey.Count;++i )
		{
			ResourceLoad.Unload( m_uKey[i] );
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( int _num, Data_CardStoryData _data )
	{
		// The button number is the list index, which MenuCardStory uses to pick the story.
		m_Button.buttonNum = _num;

		m_ReleaseRoot.SetActive( _data.open_flg );
		m_NotReleaseRoot.SetActive( !_data.open_flg ); 
		m_Button.button.enabled = _data.open_flg; 
		// Both number texts are filled because open_flg decides which root is visible.
		m_RelaseNum.text	= string.Format( GlobalText.GetText( TITLENOMFORMAT ), _data.card_story_number); 
		m_NotRelaseNum.text	= string.Format( GlobalText.GetText( TITLENOMFORMAT ), _data.card_story_number); 
		m_Title.text  = _data.card_story_name; 
		m_ReleaseConf.text = string.Format( GlobalText.GetText( RELEASECONFFORMAT ), _data.necessary_personal ); 

		StartCoroutine(ResourceLoad.LoadListBannerSprite(_data.list_image, (ukey, obj, sp) =>
		{
			m_BG.sprite = sp;
			m_uKey.Add(ukey);
		}));
		m_NewObj.gameObject.SetActive( _data.new_flg );
		if ( _data.new_flg == true )
		{
			m_NewObj.Blink(0.5f);
		}
	}

	#endregion
}
