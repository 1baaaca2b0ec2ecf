/*
 * Scene that plays a story scenario and then returns to the main menu. Init reads the story name,
 * return menu, rewards, back data, type and IDs from the transition dictionary. Each value falls
 * back to the static Hash and then to a default, and Init starts m_Scenario with StoryEnd as its
 * finish callback. StoryEnd may run a pending tutorial step, and it shows a reward popup before
 * calling Next. Next copies the back data, adds the menu to open and loads the main menu scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>ストーリーシーン.</summary>
public class StoryScene : BaseScene
{
#region 定数・enum

	public enum eStory_Type
	{
		MAIN,	// メイン
		CARD,	// カード
		EVENT,	// イベント
		AWAY,	// 離席
		SKINSHIP,	// スキンシップ
		AWAKENING,	// 覚醒
		TUTORIAL,	// チュートリアル
		OTHER,		// その他(ゲーム開始前のダイアログとか)
		DEBUG,
	}

	private static readonly string KEY_STORYNAME = "story_name";
	private static readonly string KEY_BACKMENU = "back_menu";
	private static readonly string KEY_FIRSTREWARD = "first_rewards";
	private static readonly string KEY_BACKDATA = "back_data";
	private static readonly string KEY_TYPE = "type";
	private static readonly string KEY_STORYID = "story_id";
	private static readonly string KEY_VOICEID = "id";	// 他のキーと被るとStoryEdit で出した値を一緒にKeyにしてるので..
#endregion

#region 変数

	[SerializeField] private bool test = false;
	[SerializeField] private GameObject testCommonObj;
	[SerializeField] private GameObject m_StoryMenuObj = null;	// メニューオブジェクト.

	[SerializeField] private StoryScenario m_Scenario = null;	// シナリオブジェクトリスト

	private static string story_Name;		// STORYの名前

	// コールバック
	private static Action end_CallBack = null; // 保存用

	// ローカル変数
	private string m_StoryName = default(string);		// StoryNameを保持しておく
	private eMenu m_BackManu = default(eMenu);			// 最終的にどれに戻っていくかの保持
	private List<Data_RewardData> m_Reward;	// 報酬データ一覧
	private Dictionary<string, object> m_BackData = default(Dictionary<string,object>);		//　引き渡すデータ
	
	[SerializeField]
	private string testscriptName = "Test";
	
#endregion

#region public / private メソッド

	/// <summary>コンストラクタ.</summary>
	public StoryScene(){
	}

	/// <summary> スタート </summary>
	private void Start()
	{
	}

	/// <summary> 終了時の処理. </summary>
	private void OnDestroy()
	{
		// Pairs with the SetObjParentRoot call in Init, so the menu object is destroyed together
		// with this scene component.
		Destroy( m_StoryMenuObj );
	}

	/// <summary> 初期化.遷移で渡された変数の振り分けを行う.</summary>
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);

		SoundManager.StopBGM();

		// Each value comes from the passed hash if present, otherwise from the static Hash,
		// otherwise from the literal default. For example, with no "story_name" in either,
		// story_Name becomes string.Empty. The fallback lookup always runs, because it is
		// evaluated as an argument.
		story_Name = DataGetter.GetDicValue<string>( hash, KEY_STORYNAME, DataGetter.GetDicValue<string>(Hash, KEY_STORYNAME, string.Empty) );
		m_BackManu = DataGetter.GetDicValue<eMenu>( hash, KEY_BACKMENU, DataGetter.GetDicValue<eMenu>(Hash, KEY_BACKMENU, eMenu.MainMenu) );
		m_Reward = DataGetter.GetDicValue<List<Data_RewardData>>( hash, KEY_FIRSTREWARD, DataGetter.GetDicValue<List<Data_RewardData>>(Hash, KEY_FIRSTREWARD, null) );
		m_BackData = DataGetter.GetDicValue<Dictionary<string,object>>( hash, KEY_BACKDATA, DataGetter.GetDicValue<Dictionary<string,object>>(Hash, KEY_BACKDATA, null) );

		// A missing type falls back to OTHER, and missing story or voice IDs fall back to 0.
		eStory_Type type = DataGetter.GetDicValue<eStory_Type>( hash, KEY_TYPE, DataGetter.GetDicValue<eStory_Type>(Hash, KEY_TYPE, eStory_Type.OTHER) );
		uint storyID = DataGetter.GetDicValue<uint>( hash, KEY_STORYID, DataGetter.GetDicValue<uint>(Hash, KEY_STORYID, 0u) );
		uint voiceID = DataGetter.GetDicValue<uint>( hash, KEY_VOICEID, DataGetter.GetDicValue<uint>(Hash, KEY_VOICEID, 0u) );

		// StoryEnd is the callback the scenario invokes when it finishes, with a flag telling
		// whether a scenario actually ran.
		m_Scenario.Init( story_Name, StoryEnd, type, storyID, voiceID);
		CommonUI.Hide();
		UnitySceneManager.SetObjParentRoot( m_StoryMenuObj );
	}

	/// <summary>
	/// ストーリー終了時に呼ばれる.
	/// このクラスからしかナレーションから遷移できないので一旦ここでゲーム進行チュートリアル出せるか調べる
	/// </summary>
	private void StoryEnd(bool isNotScenario)
	{
		// The tutorial check runs before any reward popup or scene load.
		if ( TutorialManager.IsFirstProgress ( TutorialManager.eFirstProgress.Story_0_1_Run ) 
		   || TutorialManager.IsFirstProgress ( TutorialManager.eFirstProgress.SkinshipADVRun ) )
		{
			TutorialManager.TutorialProcessRun();			
		}
				
		// リワードデータがあるなら報酬獲得の演出を挟む
		if( m_Reward != null && m_Reward.Count > 0 && !isNotScenario)
		{
			// 指定した文字列で表示
			PopupADVReward obj = PopupManager.ShowPopupADVReward( GlobalText.GetText(GlobalTextID.RESULT_REWAED_TITLE_REWARD), GlobalText.GetText(GlobalTextID.RESULT_MISSION_INFO), m_Reward, ()=>{
				// Runs when the popup closes and turns the touch guard on before the scene load
				// starts.
				ScreenManager.touchGuardEnable = true;
				Next();
			});
			PopupManager.SetFrontHierarchy(obj);
		}
		else
		{
			Next();
		}
	}

	/// <summary> シナリオ終了時に呼ばれる >> メニューに戻る </summary>
	private void Next()
	{
		ScreenManager.Loading.ShowCanvas();
		Dictionary<string, object> hash = new Dictionary<string, object>();
		if( m_BackData != null )
		{
			// Keys are copied into a list first, and then each entry is copied into a new
			// dictionary, so the caller's dictionary itself is not passed on.
			List<string> keyList = new List<string>( m_BackData.Keys );
			for( int i = 0 ; i < keyList.Count ; ++i )
			{
				hash[keyList[i]] = m_BackData[keyList[i]];
			}
		}
		// Unlike the indexer above, Add throws ArgumentException if the back data already held an
		// "open_menu" key.
		hash.Add("open_menu", m_BackManu);

		UnitySceneManager.LoadScene(eScene.MainMenu, hash, true ); // ストーリーを読み込んだらメニューに飛ぶ
	}

#endregion // private メソッド
	#region static
	/// <summary>
	/// Static fallback for Init's lookups, read whenever the passed dictionary lacks a key; nothing
	/// in this class clears it.
	/// </summary>
	public static Dictionary<string, object> Hash = new Dictionary<string, object>();
	#endregion static
}
