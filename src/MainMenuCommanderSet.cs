/*
 * Shows the favourite character on the main menu with a speech bubble and optional voice. Init
 * installs a voice bank, loads the character unless the bathing flag is set (a letter object is
 * shown instead), and builds the speech lines from the server messages. OnClickChara picks a
 * random line, sets the form and face, plays the line's voice when one exists, and hides the
 * bubble after a delay. Update counts down while idle and speaks again when the count runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuCommanderSet : MonoBehaviour
{
	[SerializeField]
	private Text m_CommanderSeriflbl;

	[SerializeField]
	private Image m_CommanderSerifImage;

	[SerializeField]
	private Transform m_CharaRoot;

	[SerializeField]
	private GameObject m_LetterObj;

	private StoryChara m_StoryChara;

	private ulong m_CharaResouceKey;

	private bool isPlayVoice;

	private Data_MainMenu m_DataMain;

	/// <summary>
	/// Reads m_DataMain, so it is valid only after Init.
	/// </summary>
	private List<Data_CharaMessage> charaMessages
	{
		get
		{
			return m_DataMain.CharaMessages;
		}
	}

	/// <summary>
	/// Server lines with the user name filled in. When null or empty, OnClickChara falls back to
	/// m_DefaultSerif.
	/// </summary>
	private string[] m_Serif;

	private string[] m_DefaultSerif = new string[3]
	{
		"明明今天休假，妳起得還真早。",
		"還露出這麼複雜的表情。",
		"到底發生了什麼事？"
	};

	private bool m_IsPlayOK;

	private bool m_IsFocus = true;

	private float m_NextTime;

	private const string USERNAME_REPLACE_PATTERN = "<主人公>";

	/// <summary>
	/// Update subtracts one per frame, so about 150 seconds pass between automatic lines at 60 fps.
	/// </summary>
	private static readonly float NEXT_SPEEK_TIME = 9000f;

	private bool bathing;

	private Coroutine m_WaitCoroutine;

	/// <summary>
	/// Unity passes true when the app gains focus; while the flag is false, Update stops the
	/// countdown.
	/// </summary>
	private void OnApplicationFocus(bool pause)
	{
		m_IsFocus = pause;
	}

	private void OnDestroy()
	{
		StopVoice();
	}

	private void Update()
	{
		// The countdown runs only after Init has set the data and a line has played once
		// (m_IsPlayOK). It also needs no voice playing, app focus and no popup showing.
		if (m_DataMain != null && !isPlayVoice && m_IsFocus && m_IsPlayOK && PopupManager.showingCount <= 0)
		{
			m_NextTime -= 1f;
			if (m_NextTime < 0f)
			{
				OnClickChara();
			}
		}
	}

	private void HideTextWindow()
	{
		// The bubble stays while a voice plays; the voice end callback schedules the hide.
		if (!isPlayVoice)
		{
			m_CommanderSerifImage.gameObject.SetActive(false);
			if (m_StoryChara != null)
			{
				m_StoryChara.SetFaceEyeWink();
			}
		}
	}

	public YieldInstruction Init(Data_MainMenu mainMenuData, System.Action onFinish = null)
	{
		m_DataMain = mainMenuData;
		// Returns the coroutine so MainMenuCoroutine can yield on it.
		return StartCoroutine(InitCoroutine(onFinish));
	}

	private IEnumerator InitCoroutine(System.Action onFinish)
	{
		HideTextWindow();
		bool wait = true;
		// Uninstalls the previous voice bank, installs this one and waits for its callback before
		// loading the character.
		SoundManager.UninstallStoryVoice();
		SoundManager.InstallStoryVoice("ElnotecMV_00", delegate
		{
			wait = false;
		});
		yield return new WaitWhile(() => wait);
		if (!m_DataMain.IsBathingFlg)
		{
			yield return StartCoroutine(SetCharaCoroutine(m_DataMain.FavoriteCharaId));
		}
		// Lines and the bathing state are set even when no character was loaded.
		SetSerif();
		SetBathingChara(m_DataMain.IsBathingFlg);
		if (onFinish != null)
		{
			onFinish();
		}
	}

	private IEnumerator SetCharaCoroutine(uint charaId)
	{
		bool isDone = true;
		// An existing character is kept only if its name equals the id as a string. Otherwise it
		// is destroyed and a new one is created, and the wait lasts until the create callback sets
		// isDone.
		if (null != m_StoryChara && m_StoryChara.Chara_Name() != charaId.ToString())
		{
			Object.Destroy(m_StoryChara.gameObject);
			m_StoryChara = null;
		}
		if (null == m_StoryChara)
		{
			isDone = false;
			StoryChara.Create(charaId.ToString(), charaId, m_CharaRoot, delegate(StoryChara obj)
			{
				m_StoryChara = obj;
				isDone = true;
			});
		}
		yield return new WaitWhile(() => !isDone);
		m_StoryChara.SetFaceEyeWink();
	}

	private void SetSerif()
	{
		if (!TutorialManager.IsFirstTutorial)
		{
			// During the first tutorial m_Serif is left unchanged; OnClickChara also returns at
			// once then.
			m_Serif = new string[charaMessages.Count];
			for (int i = 0; i < charaMessages.Count; i++)
			{
				m_Serif[i] = Global.ReplaceUserNameText(USERNAME_REPLACE_PATTERN, charaMessages[i].charaMessage);
			}
		}
	}

	public void OnClickChara()
	{
		if (!TutorialManager.IsFirstTutorial)
		{
			m_IsPlayOK = true;
			int num = 0;
			m_CommanderSerifImage.gameObject.SetActive(true);
			// An index from the default lines is still used with charaMessages, but only when
			// charaMessages has an entry at that index.
			if (!m_Serif.IsNullOrEmpty())
			{
				num = Random.Range(0, m_Serif.Length);
				m_CommanderSeriflbl.text = m_Serif[num];
			}
			else
			{
				num = Random.Range(0, m_DefaultSerif.Length);
				m_CommanderSeriflbl.text = m_DefaultSerif[num];
			}
			bool hasMessage = num < charaMessages.Count;
			if (m_StoryChara != null)
			{
				if (hasMessage)
				{
					m_StoryChara.SetForm(charaMessages[num].form);
					m_StoryChara.SetFace(charaMessages[num].face);
				}
				m_StoryChara.StartEyeWink();
			}
			// Cancels the pending hide from the previous line so it cannot close the new bubble
			// early.
			if (m_WaitCoroutine != null)
			{
				StopCoroutine(m_WaitCoroutine);
			}
			// Voice plays only when the chosen index has a message with a voice file and the
			// character is not bathing. The bubble then hides 0.5 s after the voice ends; without
			// voice it hides 8 s after being shown. The countdown restarts in both cases.
			if (hasMessage && !string.IsNullOrEmpty(charaMessages[num].charaVoiceFileName) && !bathing)
			{
				SoundManager.StopAllVoice();
				isPlayVoice = true;
				if (m_StoryChara != null)
				{
					m_StoryChara.LipSynq();
				}
				SoundManager.PlayStoryVoice(charaMessages[num].charaVoiceFileName, delegate
				{
					isPlayVoice = false;
					if (m_StoryChara != null)
					{
						m_StoryChara.StopLipSync();
					}
					m_WaitCoroutine = StartCoroutine(HideTextWindowCoroutine(0.5f));
					m_NextTime = NEXT_SPEEK_TIME;
				});
			}
			else
			{
				m_WaitCoroutine = StartCoroutine(HideTextWindowCoroutine(8f));
				m_NextTime = NEXT_SPEEK_TIME;
			}
		}
	}

	private IEnumerator HideTextWindowCoroutine(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		HideTextWindow();
	}

	private void SetBathingChara(bool isBathing)
	{
		m_CharaRoot.gameObject.SetActive(!isBathing);
		m_LetterObj.SetActive(isBathing);
		// Kept for OnClickChara, which skips voice while bathing.
		bathing = isBathing;
	}

	public void StopVoice()
	{
		// Voice is stopped unless the current voice file is "ElnotecBV_00".
		if (!SoundManager.CheckVoiceFileName(string.Format("ElnotecBV_{0}", "00")))
		{
			SoundManager.StopAllVoice();
		}
	}
}
