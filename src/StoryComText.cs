/*
 * Shows one line of story text at a time, revealing it character by character in FixedUpdate at
 * the player's chosen text speed. A caller sets the speaker with SetName and optionally a voice or
 * a style, then calls Run, which prepares the line, logs it and starts the reveal. End fires the
 * reading callback once the line is complete or skipped, starts the arrow and resets style and
 * voice for the next line. Named styles from SetConfigration are cached in m_Config_List and apply
 * to one line each.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class StoryComText : StoryComBase
{	
	[SerializeField]	private Text m_Label;	///< 表示用コンポーネント
	[SerializeField]	private UtilObjectMove m_Arrow;		///< 矢印
	[SerializeField]	private Text m_SpeachName;
	[SerializeField]	private GameObject m_SpeachObj;
	[SerializeField]	private UtilObjectMove m_Move;
	[SerializeField]	private StoryLog m_LogObj;
	[SerializeField]	private GameObject m_LogRoot;
	[SerializeField]	private ScrollRect m_LogScroll;
	[SerializeField]	private GameObject m_LogBlank;

	/// <summary>
	/// Extra delay after punctuation, as a multiple of the time per character.
	/// </summary>
	static readonly float DELAY_ON_TEXTEND = 4; // 文章の終わりに来たときの待機係数
	static readonly float START_WAIT_TIME = 0.5f; //演出時間


	static readonly int DEFAULT_FONT_SIZE = 30;	//デフォルトのフォントサイズ
	static readonly float DEFAULT_FONT_SECOND = 1; //デフォルトのスピード
	static readonly Color DEFAULT_FONT_COLOR = Color.white; //デフォルトのカラー

	static readonly string USER_NAME_PATTERN = "<主人公>"; //ユーザー名に変換するテキスト文字

	/// <summary>
	/// Characters per second for each text speed setting: index 0 is the fastest at 60 and index 3
	/// the slowest at 15.
	/// </summary>
	static readonly int[] TEXT_SPEED = new []{
		60,
		30,
		20,
		15,
	};

	static readonly char BRACKETS_JUDGMENT = '（';
	static readonly char BRACKETS_JUDGMENT_HALF = '(';
	static readonly char SPEAK_BRACKETS_FIRST = '「';
	static readonly char SPEAK_BRACKETS_END = '」';

	private int m_charsPerSecond = 20;


	/// <summary>
	/// Set by Run and cleared in OnDisable; FixedUpdate reveals nothing while it is false.
	/// </summary>
	private bool m_isPlayOk;

	private string m_Text; //テキスト本文
	private string m_NameText;
	private string m_NowVoiceID;
	/// <summary>
	/// Number of characters of m_Text shown so far.
	/// </summary>
	private int m_Offset;	///< オフセット
	/// <summary>
	/// Real time at which the next character may appear.
	/// </summary>
	private float m_NextChar; ///< 次の文字出現時間
	private System.Action m_OnReadingEnd; ///< 読み終わったときのコールバック	
	private System.Action m_EndVoice;
	private bool m_isReadingText = false;
	/// <summary>
	/// Style for the current line; End resets it to "def".
	/// </summary>
	private sFontConfig m_nowConfig;
	private List<sFontConfig> m_Config_List;
	private List<StoryLog> m_LogList;

	
	/// <summary>
	/// ポジションを
	/// </summary>
	private Vector3 m_LocalPosition;

	#region config
	/// <summary>
	/// Named text style holding a font size, a colour and a speed factor that divides the delay per
	/// character.
	/// </summary>
	public struct sFontConfig
	{
		public string name;
		public int size;
		public Color color;
		public float speed;


		public sFontConfig(string _name , int _size, Color _color, float _speed)
		{
			name = _name;
			size = _size;
			color = _color;
			speed = _speed;
		}
	}
	#endregion config

	void Start ()
	{
		m_Config_List = new List<sFontConfig> ();
		m_LogList = new List<StoryLog> ();

		m_NameText = string.Empty;
		m_Text = string.Empty;
		m_Label.text = string.Empty;
		m_SpeachName.text = string.Empty;
		m_NowVoiceID = string.Empty;
		m_isPlayOk = false;

		//コンフィグの追加
		m_nowConfig =  new sFontConfig("def" , DEFAULT_FONT_SIZE, DEFAULT_FONT_COLOR , DEFAULT_FONT_SECOND);
		// The "def" style is the fallback that SetConfigration and End return to.
		m_Config_List.Add (m_nowConfig);

		// The panel's resting position, restored after a shake.
		m_LocalPosition = m_Move.transform.localPosition;
	}

	void OnDisable()
	{
		
		m_isPlayOk = false;
	}

	public void Run(Dictionary<string, object> _param , System.Action _callback , bool _isWait)
	{
		//もしユーザー名だったら,そのまま挿入
		
		m_Text = DataGetter.GetDicValue<string> (_param, "text", string.Empty);

		// The placeholder is replaced before bracketing, and bracketing depends on m_NameText, so
		// SetName must be called before Run.
		m_Text = ReplaceText (m_Text);
		m_Text = AddBracketsText (m_Text);

		m_SpeachName.text = m_NameText;
		// The name box is shown only when there is a speaker name.
		m_SpeachObj.SetActive (!string.IsNullOrEmpty (m_NameText));

		m_isReadingText = true;

		m_OnReadingEnd = _callback;
		m_Arrow.StopMove ();
		m_Arrow.SetAlpha (0);
		
		m_Offset = 0;
		m_Label.text = string.Empty;
		// The current style's size and colour apply to the whole line.
		m_Label.fontSize = m_nowConfig.size;
		m_Label.color = m_nowConfig.color;

		// The full line, with its name and voice, is logged as soon as it starts.
		LogInit (m_NameText ,m_Text , m_NowVoiceID);

		// Voice plays only for a non-empty ID other than "0" and only when not sped up.
		// m_EndVoice, set by SetNextVoice, runs when the voice finishes.
		if (!m_NowVoiceID.IsNullOrEmpty () && m_NowVoiceID != "0" && !StoryScenario.IsSpeedUp) {
			SoundManager.PlayStoryVoice (m_NowVoiceID , () => {
				if(m_EndVoice != null)
				{
					m_EndVoice();
				}
			}	);
		}

		// Enabling the component resumes FixedUpdate, which OnTouchTextEnd turns off.
		enabled = true;
		m_isPlayOk = true;
    }
		

	void FixedUpdate ()
	{
        if (m_isReadingText && m_isPlayOk)
        {
            // At most one character is revealed per tick, and only once its time has come and the
            // menu is closed.
            if (m_Offset < m_Text.Length && m_NextChar <= TimeManager.realtimeSinceStartup && !StoryScenario.IsOpenMenu)
            {

				// Setting 1 gives 30 per second, so 1/30 s per character; after punctuation the
				// delay is five times that, 1/6 s, and a style speed of 2 halves both.
				m_charsPerSecond = Mathf.Max(1, TEXT_SPEED[(int)Global.GetPlayerConfigData().textSpeed] );
            	
				var time = 1f / m_charsPerSecond;
                var curChar = m_Text[m_Offset];
                // A bracketed block is skipped up to and past its closing bracket in one step, and
                // one more character is revealed with it.
                if (curChar == '[') //パラメータ系の対応
                {
                    while (m_Text[m_Offset] != ']') m_Offset++;
                    ++m_Offset;
                    
                } else if (curChar == '。'  || curChar == '、'  || curChar == '！' || curChar == '?'  || curChar == '・' || curChar == '♪' || curChar == '…') // 文章の最後に遅延をつける
                {
                    time += DELAY_ON_TEXTEND * time;
                }
                m_NextChar = TimeManager.realtimeSinceStartup + time / m_nowConfig.speed;
				if (StoryScenario.IsSpeedUp)
				{
					// Speed-up makes every character due at once.
					m_NextChar = TimeManager.realtimeSinceStartup;
				}
				
                // Shows the text up to the new offset, clamped to its length.
                m_Label.text = m_Text.Substring(0, Mathf.Min(++m_Offset, m_Text.Length));
            }
            else if (m_Offset >= m_Text.Length && m_isReadingText && m_NextChar <= TimeManager.realtimeSinceStartup)
            {
                // The flag is cleared before End, so End runs once when the last delay has passed.
                m_isReadingText = false;
                End();
            }
        }
	}

	//--------------------------------------------
	// テキスト調整
	//--------------------------------------------

	//言語変換系

	/// <summary>
	/// 特殊なテキストの変換
	/// </summary>
	/// <param name="_text">Text.</param>
	public string ReplaceText(string _text)
	{
		//ユーザー名の変更
		_text = _text.Replace(USER_NAME_PATTERN , Global.UserNickName);

		return _text;

	}
	//--------------------------------------------
	public string AddBracketsText(string _text)
	{
		// Only a line with a speaker is wrapped: "hello" becomes 「hello」, while text that opens
		// with a full-width or half-width parenthesis is left as it is.
		if (!string.IsNullOrEmpty (m_NameText) && !string.IsNullOrEmpty (_text)) {

			//もしカッコ始まりだったら
			if(_text[0] != BRACKETS_JUDGMENT && _text[0] != BRACKETS_JUDGMENT_HALF)
			{
				_text = SPEAK_BRACKETS_FIRST + _text + SPEAK_BRACKETS_END;
			}
		}

		return _text;
	}
		
	//--------------------------------------------
	// 文法設定
	//--------------------------------------------

	public void SetConfigration(Dictionary<string , object> _param)
	{
		string name = DataGetter.GetDicValue<string> (_param, "name" , string.Empty);

		// No name means a return to "def".
		if (name == string.Empty) {
			//デフォルトをロードする
			for (int i = 0; i < m_Config_List.Count; ++i) {
				if (m_Config_List [i].name == "def") {
					m_nowConfig = m_Config_List [i];
				}
			}

			return;
		}
	

		//すでに登録済みか調べる
		for (int i = 0; i < m_Config_List.Count; ++i) {
			// A name that is already registered is reused as stored, ignoring any size, colour or
			// speed given in this call.
			if (m_Config_List [i].name == name) {
				m_nowConfig = m_Config_List [i];
				return;
			}
		}

		//なければ追加で、取得
		int size = DataGetter.GetDicValue<int> (_param , "size" , DEFAULT_FONT_SIZE);
		float speed = DataGetter.GetDicValue<float> (_param , "speed" , DEFAULT_FONT_SECOND);
		Color color = DEFAULT_FONT_COLOR;

		// The colour is an HTML string such as "#ff0000ff"; one that fails to parse falls back to
		// white.
		string colorStr = DataGetter.GetDicValue<string> (_param , "color" , "#ffffffff");

		//カラー情報の取得
		if (!ColorUtility.TryParseHtmlString (colorStr , out color)) {
			color = DEFAULT_FONT_COLOR;
		}

		m_nowConfig = new sFontConfig (name , size , color , speed);
		m_Config_List.Add (m_nowConfig);
	}


	//文章が読まれる感じ
	/// <summary>
	/// 追わせる、など
	/// </summary>
	/// <param name="_isFollow">If set to <c>true</c> is follow.</param>
	/// <param name="_speed">Speed.</param>
	public void SetFollowSpeed(bool _isFollow , float _speed , string _VoiceID)
	{
		// Only the voice ID is kept; the next Run plays it and logs it.
		m_NowVoiceID = _VoiceID;

	}

	public void SetNextVoice(string _voiceID , System.Action _voiceEnd)
	{
		m_NowVoiceID = _voiceID;
		m_EndVoice = _voiceEnd;
	}

	public void SetName(string _name)
	{
		_name = ReplaceText (_name);
		m_NameText = _name;
	}
	//--------------------------------------------
	// 文章の位置調整
	//--------------------------------------------
	/// <summary>
	/// テキスト部分の表示非表示調整
	/// </summary>
	/// <param name="_flag">If set to <c>true</c> flag.</param>
	public void TextAreaEnable(bool _flag)
	{
		// Only the alpha changes; the reveal keeps running.
		m_Move.SetAlpha (_flag ? 1 : 0);
	}

	public void Shake(float _x, float _y, float _time)
	{
		// The shake runs only while the object is active and ends by restoring the position saved
		// in Start.
		if (gameObject.activeSelf)
		{
			m_Move.ShakeObj(_x, _y, _time, () =>
			{
				m_Move.transform.localPosition = m_LocalPosition;
			});
		}
	}

	//--------------------------------------------
	// テキスト関連
	//--------------------------------------------

	//終わり
	private void End()
	{
		// The reading callback runs at most once per Run.
		if(m_OnReadingEnd != null)
		{
			m_OnReadingEnd();
			m_OnReadingEnd = null;
		}

		// The arrow moves between y -40 and y -50 with a time of 0.7 to prompt for the next line.
		m_Arrow.UpDown (new Vector3 (m_Arrow.transform.localPosition.x , -40) , new Vector3 (m_Arrow.transform.localPosition.x , -50) , 0.7f);

		// Style and voice are reset so that they apply to one line only.
		for (int i = 0; i < m_Config_List.Count; ++i) {
			if (m_Config_List [i].name == "def") {
				m_nowConfig = m_Config_List [i];
			}
		}

		m_NowVoiceID = string.Empty;
	}

	//文章を消してるやつ
	public void TextClear()
	{
		m_Label.text = string.Empty;
		m_SpeachName.text = string.Empty;
		m_SpeachObj.SetActive (false);
	}


	//--------------------------------------------
	// ログ
	//--------------------------------------------
	private void LogInit(string _name , string _text , string _voiceID)
	{
		StoryLog log = Instantiate<StoryLog> (m_LogObj);

		// Each entry gets TouchVoiceLog, so touching any entry stops the voices of every entry.
		log.SetLog (_name , _text , _voiceID , TouchVoiceLog);

		m_LogList.Add (log);
	}

	public void LogShow(bool _active)
	{
		m_LogRoot.gameObject.SetActive (_active);
		// The blank is kept as the last child and the scroll is set to 0, the bottom, so the
		// newest line is visible; the text area is hidden while the log is open.
		m_LogBlank.transform.SetAsLastSibling ();
		m_LogScroll.verticalNormalizedPosition = 0;
		TextAreaEnable (!_active);

		if (!_active) {
			for (int i = 0; i < m_LogList.Count; ++i) {
				m_LogList [i].HideLog ();
			}
		}
	}

	public void TouchVoiceLog()
	{
		for (int i = 0; i < m_LogList.Count; ++i)
		{
			m_LogList[i].StopVoice();
		}
	}

	//文章をタッチしたとき飛ぶ
	public override void OnTouchTextEnd()
	{
		m_Move.StopMove ();

		// A disabled component means the line was already skipped; otherwise the full text is
		// shown, the reveal is stopped by disabling the component, and End runs.
		if (!enabled) {
			return;
		}

		m_Label.text = m_Text;
		m_Offset = m_Text.Length;

		enabled = false;

		End ();
	}

}
