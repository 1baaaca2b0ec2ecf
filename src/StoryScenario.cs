/*
 * Runs a story script: it loads the command list for a named scenario, preloads the resources the
 * commands refer to, then runs the commands one at a time. Each command's title is sent as a Unity
 * message to the method of the same name on this object. Most handlers finish through CommandEnd,
 * passing the command count they captured when they started, so a late callback from an older
 * command cannot skip ahead. Text and item commands instead set m_TextState, and the script then
 * advances from a tap (OnTouchTextEria) or from auto mode in Update. Menu, skip, speed-up and log
 * buttons call the public Touch methods, and the static instance set in Start exposes the menu
 * flags to other code. Ending fades out, stops sound, may show an end caption, and calls the
 * callback with false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class StoryScenario : MonoBehaviour
{
    [HeaderAttribute("--角色管理腳本")]
    [SerializeField]
    StoryComChara m_ComChara;
    [HeaderAttribute("--背景管理腳本")]
    [SerializeField]
    StoryComBack m_ComBack;
    [HeaderAttribute("--特效管理腳本")]
    [SerializeField]
    StoryComEffect m_ComEffect;
    [HeaderAttribute("--文字管理腳本")]
    [SerializeField]
    StoryComText m_ComText;
    [HeaderAttribute("--道具管理腳本（未使用）")]
    [SerializeField]
    StoryComItem m_ComItem;
    [HeaderAttribute("--聲音管理腳本")]
    [SerializeField]
    StorySound m_ComSound;
    [HeaderAttribute("--劇本讀取腳本")]
    [SerializeField]
    StoryMaster m_master;

    [HeaderAttribute("--選單管理腳本")]
    [SerializeField]
    StoryMenu m_Menu;

    [HeaderAttribute("--觸碰區")]
    [SerializeField]
    GameObject m_tapArea;

    [HeaderAttribute("--劇本結束時顯示物")]
    [SerializeField]
    GameObject m_EndObj;

    [HeaderAttribute("--Flash圖像")]
    [SerializeField]
    Image m_FlashImage;

    [HeaderAttribute("--懷舊特效")]
    [SerializeField]
    SepiaTone m_Sepia;

    [HeaderAttribute("--劇本結束時顯示文字")]
    [SerializeField]
    Text m_EndText;

    [HeaderAttribute("--劇本結束時顯示文字的動作管理")]
    [SerializeField]
    UtilObjectMove m_EndTextMove;

    /// <summary>
    /// Delay before Next(true) runs the following command; TouchSpeedUp swaps it with
    /// SPEED_UP_TIME.
    /// </summary>
    static readonly float DEF_WAIT_TIME = 0.7f;
    static readonly float SPEED_UP_TIME = 0.1f;

    /// <summary>
    /// Set in Start. The static properties return false while it is null, but isTextFull uses it
    /// without a check, so Init must not run before Start.
    /// </summary>
    static StoryScenario instance = null;

    string m_scenario_Name = null;  //!< スクリプト名
    Action<bool> m_callback = null;    //!< シナリオ終了時処理

    /// <summary>
    /// Filled by StoryMaster; a null result makes the Init coroutine call the callback with true
    /// and stop.
    /// </summary>
    List<Scenario> m_scenario_list = null;  //!< コマンドリスト格納
    /// <summary>
    /// Index of the next command. Run increments it before dispatching, so it works as a token:
    /// handlers capture it, and CommandEnd, NextRun and WaitNextRun act only if it has not changed
    /// since.
    /// </summary>
    int m_nowCommand_cnt = 0;   //!< 現在のコマンド数
    float m_NextWaitTime = 0;

    public enum eTextState
    {
        None,
        Play,
        End,
    }
    /// <summary>
    /// Play while a text line or item is showing, End when it has finished, None once Next has been
    /// requested; Update and TextProc decide whether to advance from it.
    /// </summary>
    eTextState m_TextState = eTextState.None;

    public enum eVoiceState
    {
        None,
        Play,
        End,
    }
    /// <summary>
    /// Starts at End so that text without a voice does not block auto mode.
    /// </summary>
    eVoiceState m_VoiceState = eVoiceState.End;

    /// <summary>
    /// Set while TextProc runs and cleared one frame after it finishes, so repeated taps are
    /// ignored.
    /// </summary>
    bool m_isTouchPeekTime = false;
    /// <summary>
    /// Set by SetEndText when the caption is non-empty; it chooses the shutdown branch in
    /// ScenarioEndCoru.
    /// </summary>
    bool m_IsEndTextShow = false;

    StoryScene.eStory_Type m_StoryType = StoryScene.eStory_Type.MAIN;
    uint m_StoryID = uint.MaxValue;
    uint m_ScenarioPathID = uint.MaxValue;

    public static bool IsSpeedUp
    {
        get
        {
            return instance != null ? instance.m_Menu.IsSpeedUp : false;
        }
    }

    public static bool IsAut
    {
        get
        {
            return instance != null ? instance.m_Menu.IsAut : false;
        }
    }

    /// <summary>
    /// Multiplier for the durations of shake, vibration, flash, fades and waits:
    /// StoryConfig.SPEEDUP_TIME while speed-up is on, otherwise 1.
    /// </summary>
    public static float PlaySpeed
    {
        get
        {
            return IsSpeedUp ? StoryConfig.SPEEDUP_TIME : 1.0f;
        }
    }

    public static bool IsOpenMenu
    {
        get
        {
            return instance != null ? instance.m_Menu.IsOpen : false;
        }
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
        m_VoiceState = eVoiceState.End;
    }

    /// <summary>
    /// 実行開始処理
    /// </summary>
    public void Init(string _scenario, Action<bool> _callback, StoryScene.eStory_Type _type, uint _storyId, uint _id)
    {
        // The Loading count added here is subtracted on both the failure and success paths of the
        // Init coroutine.
        m_scenario_Name = _scenario;
        m_callback = _callback;
        m_NextWaitTime = DEF_WAIT_TIME;
        m_StoryType = _type;
        m_StoryID = _storyId;
        m_ScenarioPathID = _id;
        // Hides the text area and the menu button until the first command runs.
        isTextFull(false);
        ScreenManager.Loading.AddCount();
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        m_scenario_list = new List<Scenario>();
        bool readEnd = false;

        // The list arrives through a callback, so the coroutine polls readEnd once per frame until
        // it is set.
        m_master.GetScenarioList(m_scenario_Name, (List<Scenario> r) =>
        {
            m_scenario_list = r;
            readEnd = true;
        });
        while (readEnd == false)
            yield return null;

        if (m_scenario_list == null)
        {
            m_callback(true);
            ScreenManager.Loading.SubCount();
            yield break;
        }
        m_nowCommand_cnt = 0;

        // Run dispatches the first command only after all resources have loaded and one more frame
        // has passed.
        yield return StartCoroutine(LoadResource());
        yield return null;
        Run();
        ScreenManager.Loading.SubCount();
        ScreenManager.Loading.HideCanvas();
        ScreenManager.touchGuardEnable = false;
    }

    void Update()
    {
        // Auto mode advances once both text and voice have finished. Next sets m_TextState to
        // None, so this block does not fire again on the following frame.
        if (m_Menu.IsAut && !IsOpenMenu
            && m_TextState == eTextState.End
            && m_VoiceState == eVoiceState.End)
        {
            Next(true);
            SoundManager.StopAllVoice();
            m_ComItem.OnTouchTextEnd();
            m_ComChara.EmotionHide();
        }

        // Shows the end marker once every command has been used and text and voice are done.
        if (m_TextState == eTextState.End && m_VoiceState == eVoiceState.End
            && m_scenario_list.Count <= m_nowCommand_cnt)
        {
            m_EndObj.SetActive(true);
        }
    }

    /// <summary>
    /// シナリオで使用するリソースのロード処理
    /// </summary>
    private IEnumerator LoadResource()
    {
        // Starts true so that each WaitUntil passes at once when its group is empty; each loader
        // sets it back to true in its callback.
        bool load_end = true;

        List<Scenario> chara = new List<Scenario>();
        List<Scenario> emotion = new List<Scenario>();
        List<Scenario> bg = new List<Scenario>();
        List<Scenario> item = new List<Scenario>();
        List<Scenario> cg = new List<Scenario>();
        List<Scenario> effet = new List<Scenario>();

        // One pass sorts the commands by title into groups; the groups are then loaded one after
        // another. Emotion commands load only together with characters, so they are skipped when
        // there is no chara_new.
        for (int a = 0; a < m_scenario_list.Count; a++)
        {
            switch (m_scenario_list[a].title)
            {
                case "chara_new":
                    chara.Add(m_scenario_list[a]);

                    break;
                case "emotion_show":
                    emotion.Add(m_scenario_list[a]);
                    break;
                case "bg_new":
                    bg.Add(m_scenario_list[a]);
                    break;
                case "item_new":
                    item.Add(m_scenario_list[a]);
                    break;
                case "still_new":
                    cg.Add(m_scenario_list[a]);
                    break;
                case "effect_show":
                    effet.Add(m_scenario_list[a]);
                    break;
            }
        }

        if (chara.Count > 0)
        {
            load_end = false;
            m_ComChara.Init(chara, emotion, () =>
            {
                load_end = true;
            });
        }
        yield return new WaitUntil(() => load_end == true);

        if (bg.Count > 0)
        {
            load_end = false;
            m_ComBack.InitBG(bg, () =>
            {
                load_end = true;
            });
        }
        yield return new WaitUntil(() => load_end == true);

        if (cg.Count > 0)
        {
            load_end = false;
            m_ComBack.InitCG(cg, () =>
            {
                load_end = true;
            });
        }
        yield return new WaitUntil(() => load_end == true);

        {
            // Voices are always reloaded. The previous story voices are uninstalled, then a set is
            // installed by story type: card stories use only the story id, awakening, tutorial and
            // debug use the scenario name, and any other type uses a fixed name.
            load_end = false;
            SoundManager.UninstallStoryVoice();
            switch (this.m_StoryType)
            {
                case StoryScene.eStory_Type.MAIN:
                    SoundManager.InstallMainStoryVoice(this.m_ScenarioPathID, this.m_StoryID, m_scenario_Name, () =>
                    {
                        load_end = true;
                    });
                    break;
                case StoryScene.eStory_Type.EVENT:
                    {
                        SoundManager.InstallEventStoryVoice(this.m_ScenarioPathID, this.m_StoryID, m_scenario_Name, () =>
                        {
                            load_end = true;
                        });
                    }
                    break;
                case StoryScene.eStory_Type.CARD:
                    {
                        SoundManager.InstallCardStoryVoice(this.m_StoryID, m_scenario_Name, () =>
                        {
                            load_end = true;
                        });
                    }
                    break;
                case StoryScene.eStory_Type.AWAKENING:
                case StoryScene.eStory_Type.TUTORIAL:
                case StoryScene.eStory_Type.DEBUG:
                    {
                        SoundManager.InstallStoryVoice(m_scenario_Name, delegate {load_end = true;});
                    }
                    break;
                default:
                    SoundManager.InstallStoryVoice("ElnotecAV_00", delegate {load_end = true;});
                    break;
            }
            yield return new WaitUntil(() => load_end == true);
        }

        // エフェクト
        {
            // Effects are initialised even when the list is empty, and loading waits for that
            // callback too.
            load_end = false;
            m_ComEffect.InitializeEffect(effet, delegate { load_end = true; });
            yield return new WaitUntil(() => load_end == true);
        }

        if (item.Count > 0)
        {
            load_end = false;
            m_ComItem.Init(item, () =>
            {
                load_end = true;
            });
        }
        yield return new WaitUntil(() => load_end == true);
    }

    /// <summary>
    /// コマンドリストからコマンドを受けて実行開始
    /// </summary>
    private void Run()
    {
        // Reaching the end of the list ends the scenario instead of dispatching.
        if (m_scenario_list.Count <= m_nowCommand_cnt)
        {
            ScenarioEnd();
            return;
        }

        Scenario command = m_scenario_list[m_nowCommand_cnt];
        // Incremented before dispatch, so a handler for the command at index 3 sees 4 and finishes
        // with CommandEnd(4).
        ++m_nowCommand_cnt;

        // SendMessage calls the method named by the title on this GameObject's components and
        // passes the parameter dictionary as the single object argument.
        SendMessage(command.title, command.param);
    }

    public void Next(bool wait = false)
    {
        m_TextState = eTextState.None;
        
        // A delay of zero skips the timed wait in NextRun.
        StartCoroutine(NextRun(wait ? m_NextWaitTime : 0.0f));
    }

    /// <summary>
    /// If a tap and auto mode both call Next in the same frame, both coroutines capture the same
    /// count. The first to reach Run increments it, and the second sees the mismatch and stops, so
    /// only one command runs.
    /// </summary>
    private IEnumerator NextRun(float _time)
    {
        int nowCnt = m_nowCommand_cnt;

        if (!Mathf.Approximately(_time, 0))
        {
            yield return new WaitForSeconds(_time);
        }

        // Advancing is held while the menu is open, even after the delay has passed.
        while (IsOpenMenu)
        {
            yield return null;
        }

        if (nowCnt != m_nowCommand_cnt)
        {
            yield break;
        }

        Run();
    }

    private IEnumerator WaitNextRun(float _waitTime)
    {
        int nowCnt = m_nowCommand_cnt;

        // Scaled here, so wait passes its raw time. Shake passes a time that has already been
        // scaled.
        _waitTime *= PlaySpeed;

        yield return new WaitForSeconds(_waitTime);

        if(nowCnt == m_nowCommand_cnt)
        {
            Next();
        }
    }

    void CommandEnd(int cmdCnt)
    {
        // Compares the count captured when the command started with the current one and advances
        // only if they match.
        if (cmdCnt == m_nowCommand_cnt)
        {
            Next();
        }
    }

    void text(object obj)
    {
        var param = obj as Dictionary<string, object>;

        // Lip sync starts before the text runs and stops in the completion callback. This handler
        // never calls CommandEnd, so a tap or auto mode must advance.
        var startLipSync = m_ComChara.StartLipSync();
        isTextFull(true);
        m_TextState = eTextState.Play;
        m_ComText.Run(param, () =>
        {
            m_TextState = eTextState.End;
            m_ComChara.StopLipSync();
        }, startLipSync);
    }

    void text_config(object obj)
    {
        var dat = obj as Dictionary<string, object>;
        m_ComText.SetConfigration(dat);
        CommandEnd(m_nowCommand_cnt);
    }

    void voice(object obj)
    {
        SoundManager.StopAllVoice();
        var param = obj as Dictionary<string, object>;
        var storage = DataGetter.GetDicValue(param, "storage", string.Empty);
        int num = m_nowCommand_cnt;
        // The voice is attached to the next text line, and VoiceEnd marks it finished.
        m_ComText.SetNextVoice(storage, VoiceEnd);
        // During speed-up the voice counts as already ended, so auto mode does not wait for it.
        m_VoiceState = IsSpeedUp ? eVoiceState.End : eVoiceState.Play;
        // Finishes at once, so the following text command starts while the voice is queued.
        CommandEnd(num);
    }

    void VoiceEnd()
    {
        m_VoiceState = eVoiceState.End;
    }

    void play_bgm(object obj)
    {
        var param = obj as Dictionary<string, object>;
        m_ComSound.PlayBGM(param);
        CommandEnd(m_nowCommand_cnt);
    }

    void play_se(object obj)
    {
        var param = obj as Dictionary<string, object>;
        var num = m_nowCommand_cnt;
        // During speed-up the sound effect is not played and the command finishes at once;
        // otherwise it waits for playback to end.
        if (IsSpeedUp == false)
        {
            m_ComSound.PlaySE(param, () =>
            {
                CommandEnd(num);
            });
        }
        else
        {
            CommandEnd(num);
        }
    }

    /// <summary>
    /// SE再生停止
    /// </summary>
    /// <param name="obj">Object.</param>
    void stop_se(object obj)
    {
        var param = obj as Dictionary<string, object>;
        m_ComSound.StopSE(param);
        CommandEnd(m_nowCommand_cnt);
    }

    void set_names(object obj)
    {
        var param = obj as Dictionary<string, object>;
        m_ComText.SetName(DataGetter.GetDicValue(param, "name", string.Empty));
        m_ComChara.SetSpeakChara(DataGetter.GetDicValue(param, "chara", string.Empty));
        CommandEnd(m_nowCommand_cnt);
    }

    /// <summary>
    /// Characters were already loaded in LoadResource, so this only advances; bg_new, cg_new,
    /// item_new and still_new do the same.
    /// </summary>
    void chara_new(object obj)
    {
        CommandEnd(m_nowCommand_cnt);
    }

    void chara_show(object obj)
    {
        var param = obj as Dictionary<string, object>;
        var cmdNum = m_nowCommand_cnt;
        m_ComChara.Show(param, () =>
        {
            CommandEnd(cmdNum);
        });
    }

    void chara_hide(object obj)
    {
        var param = obj as Dictionary<string, object>;
        var cmdNum = m_nowCommand_cnt;
        m_ComChara.Hide(param, () =>
        {
            CommandEnd(cmdNum);
        });
    }

    void chara_form(object obj)
    {
        var param = obj as Dictionary<string, object>;
        m_ComChara.ChangeForm(param);
        CommandEnd(m_nowCommand_cnt);
    }

    void chara_face(object obj)
    {
        var param = obj as Dictionary<string, object>;
        m_ComChara.ChangeFece(param);
        CommandEnd(m_nowCommand_cnt);
    }

    void emotion_show(object obj)
    {
        var param = obj as Dictionary<string, object>;
        m_ComChara.EmotionShow(param);
        CommandEnd(m_nowCommand_cnt);
    }

    void bg_new(object obj)
    {
        CommandEnd(m_nowCommand_cnt);
    }

    void bg_show(object obj)
    {
        var param = obj as Dictionary<string, object>;
        var cmdNum = m_nowCommand_cnt;
        m_ComBack.Show(param, () =>
        {
            CommandEnd(cmdNum);
        },
        (bool active) =>
        {
            SetTapAreaActive(active);
        });
    }

    void cg_new(object obj)
    {
        CommandEnd(m_nowCommand_cnt);
    }

    void item_new(object obj)
    {
        CommandEnd(m_nowCommand_cnt);
    }

    void item_show(object obj)
    {
        var param = obj as Dictionary<string, object>;
        // Item display reuses the text state, so, like a text line, it waits for a tap or for auto
        // mode instead of calling CommandEnd.
        m_TextState = eTextState.Play;
        m_ComItem.Show(param, () =>
        {
            m_TextState = eTextState.End;
        });
    }

    void item_hide(object obj)
    {
        m_ComItem.Hide(true);
        CommandEnd(m_nowCommand_cnt);
    }

    void shake(object obj)
    {
        var param = obj as Dictionary<string, object>;
        float x = DataGetter.GetDicValue(param, "x", 0.0f);
        float y = DataGetter.GetDicValue(param, "y", 0.0f);
        float time = DataGetter.GetDicValue(param, "time", 0.0f);
        string chara = DataGetter.GetDicValue(param, "chara", string.Empty);
        bool bg = DataGetter.GetDicValue(param, "bg", false);
        bool item = DataGetter.GetDicValue(param, "item", false);
        bool baloon = DataGetter.GetDicValue(param, "baloon", false);
        bool wait = DataGetter.GetDicValue(param, "wait", true);

        // With no target named, every target shakes and the character target becomes "All".
        if (chara == string.Empty && !bg && !item && !baloon)
        {
            baloon = bg = item = true;
            chara = "All";
        }

        time *= PlaySpeed;
        if (!string.IsNullOrEmpty(chara))
        {
            m_ComChara.Shake(chara, x, y, time);
        }

        if (bg)
        {
            m_ComBack.Shake(x, y, time);
        }

        if (baloon)
        {
            m_ComText.Shake(x, y, time);
            m_Menu.Shake(x, y, time);
        }

        // With wait true the next command follows the shake plus 0.1s. For example, time 1.0 at
        // PlaySpeed 1 gives a 1.0s shake and the next command after 1.1s. With wait false the
        // command advances at once.
        StartCoroutine(WaitNextRun(wait ? time + 0.1f : 0.0f));
    }

    void vibration(object obj)
    {
        var param = obj as Dictionary<string, object>;
        float time = DataGetter.GetDicValue(param, "time", 0.0f);

        time *= PlaySpeed;
        // Vibration runs in the background while the command finishes at once.
        StartCoroutine(VibrationLoop(time));
        CommandEnd(m_nowCommand_cnt);
    }

    IEnumerator VibrationLoop(float _time)
    {
        var elapsed = 0.0f;
        var delay = 0.0f;

        while (elapsed < _time)
        {
            elapsed += TimeManager.deltaTime;

            // Vibrates at most once per 0.5s of accumulated time. The first call comes on the
            // first frame, so a 1.2s run vibrates about three times.
            if (elapsed > delay)
            {
                Handheld.Vibrate();
                delay = elapsed + 0.5f;
            }

            yield return null;
        }
    }

    void flash(object obj)
    {
        // Taps stay off until FlashAnim finishes.
        SetTapAreaActive(false);
        var param = obj as Dictionary<string, object>;

        Color col = DataGetter.GetDicValue(param, "color", Color.white);
        float in_time = DataGetter.GetDicValue(param, "in_time", 0.5f);
        float out_time = DataGetter.GetDicValue(param, "out_time", 0.5f);
        float wait = DataGetter.GetDicValue(param, "wait", 1.0f);

        in_time *= PlaySpeed;
        out_time *= PlaySpeed;
        wait *= PlaySpeed;
        StartCoroutine(FlashAnim(in_time, out_time, wait, col));
    }

    private IEnumerator FlashAnim(float _inTime, float _outTime, float _waitTime, Color _col)
    {
        // Captured before the animations start, so the command ends only if nothing else has
        // advanced.
        int cmdNum = m_nowCommand_cnt;

        // Changes only the alpha of the image's current colour, from 0 up to the alpha of _col,
        // holds for _waitTime, then ramps it back to 0.
        var cor = StartCoroutine(Easing.RateTimeEasing(_inTime, (float rate) =>
        {
            var col = m_FlashImage.color;
            col.a = _col.a * rate;
            m_FlashImage.color = col;
        }));

        yield return cor;

        float elapsed = 0.0f;
        while ((elapsed += TimeManager.deltaTime) < _waitTime)
        {
            yield return null;
        }

        cor = StartCoroutine(Easing.RateTimeEasing(_outTime, (float rate) =>
        {
            var col = m_FlashImage.color;
            col.a = _col.a - _col.a * rate;
            m_FlashImage.color = col;
        }));

        yield return cor;

        SetTapAreaActive(true);
        CommandEnd(cmdNum);
    }

    void fade_in(object obj)
    {
        var param = obj as Dictionary<string, object>;
        float time = DataGetter.GetDicValue(param, "time", 0.5f);
        Color col = DataGetter.GetDicValue(param, "color", Color.black);
        time *= PlaySpeed;
        int cmdNum = m_nowCommand_cnt;
        ScreenManager.FadeIn(time, col, () =>
        {
            // Turns taps back on after a fade_out or flash has turned them off.
            SetTapAreaActive(true);
            CommandEnd(cmdNum);
        });
    }

    void fade_out(object obj)
    {
        SetTapAreaActive(false);
        var param = obj as Dictionary<string, object>;
        float time = DataGetter.GetDicValue(param, "time", 0.5f);
        Color col = DataGetter.GetDicValue(param, "color", Color.black);
        time *= PlaySpeed;
        int cmdNum = m_nowCommand_cnt;
        ScreenManager.FadeOut(time, col, () =>
        {
            // Clears the text once the screen is covered, so old text is not seen during the next
            // fade-in.
            m_ComText.TextClear();
            CommandEnd(cmdNum);
        });
    }

    void scene_disc(object obj)
    {
        CommandEnd(m_nowCommand_cnt);
    }

    void balloon_active(object obj)
    {
        var param = obj as Dictionary<string, object>;
        isTextFull(DataGetter.GetDicValue(param, "active", true));

        CommandEnd(m_nowCommand_cnt);
    }


    void wait(object obj)
    {
        var param = obj as Dictionary<string, object>;
        StartCoroutine(WaitNextRun(DataGetter.GetDicValue(param, "time", 0.5f)));
    }

    void sepia_on(object obj)
    {
        m_Sepia.enabled = true;
        CommandEnd(m_nowCommand_cnt);
    }

    void sepia_off(object obj)
    {
        m_Sepia.enabled = false;
        CommandEnd(m_nowCommand_cnt);
    }

    void still_new(object obj)
    {
        CommandEnd(m_nowCommand_cnt);
    }

    /// <summary>
    /// エフェクト表示
    /// </summary>
    /// <param name="_obj"></param>
    void effect_show(object _obj)
    {
        // The count is captured when the command starts, so an advance in between makes
        // CommandEnd drop the late callback.
        int cmdNum = m_nowCommand_cnt;
        m_ComEffect.ShowEffect(_obj as Dictionary<string, object>, () => { CommandEnd(cmdNum); });
    }

    /// <summary>
    /// エフェクト非表示
    /// </summary>
    /// <param name="_obj"></param>
    void effect_hide(object _obj)
    {
        int cmdNum = m_nowCommand_cnt;
        m_ComEffect.HideEffect(_obj as Dictionary<string, object>, () => { CommandEnd(cmdNum); });
    }

    void title_show(object obj)
    {
        isTextFull(false);
        SetTapAreaActive(false);
        // The callback reads the count when it fires, and taps and the text area come back only
        // after the title finishes.
        m_ComEffect.ShowTitleEfect(obj as Dictionary<string, object>, () => { CommandEnd(m_nowCommand_cnt); isTextFull(true); SetTapAreaActive(true); });
    }

    void resource_load_chara(object obj)
    {
        // Wraps the parameters in a one-item list with an empty title, so the start-up character
        // loader can be reused at run time with no emotions.
        List<Scenario> list = new List<Scenario>();
        var param = obj as Dictionary<string, object>;

        Scenario sce;
        sce = new Scenario();
        sce.param = param;
        sce.title = string.Empty;
        list.Add(sce);

        int cmdNum = m_nowCommand_cnt;
        m_ComChara.Init(list, null, () =>
        {
            CommandEnd(cmdNum);
        });
    }

    void resource_unload_chara(object obj)
    {
        m_ComChara.OnDestroyChara();
        CommandEnd(m_nowCommand_cnt);
    }

    void end(object obj)
    {
        // ScenarioEnd turns m_EndObj off again immediately.
        SetEndText(obj);

        m_EndObj.SetActive(true);
        ScenarioEnd();
    }

    void SetEndText(object obj)
    {
        string text = DataGetter.GetDicValue(obj as Dictionary<string, object>, "name", string.Empty);
        m_EndText.text = text;
        m_IsEndTextShow = !text.IsNullOrEmpty();
    }

    public void ScenarioEnd(bool _skip = false)
    {
        // When the last command is end, its caption is used, so a skip shows the same caption as a
        // normal finish.
        if (m_scenario_list[m_scenario_list.Count - 1].title == "end")
            SetEndText(m_scenario_list[m_scenario_list.Count - 1].param);

        m_EndObj.SetActive(false);
        m_Menu.MessageHide();
        // The rest of the shutdown runs after the fade-out; the render texture is deleted at once,
        // without waiting for the fade.
        ScreenManager.FadeOut(()=>
            {
                StartCoroutine(ScenarioEndCoru());
            });

        RenderTextureCreate.DeleteRenderTexture();
    }

    private IEnumerator ScenarioEndCoru()
    {
        SoundManager.StopAllSE(false, 3.0f);
        SoundManager.StopAllVoice();
        SoundManager.UninstallStoryVoice();
        SoundManager.StopBGM(false);

        // With a caption, it fades in over 0.5s, characters are removed after 0.2s and effects
        // after 0.4s, it stays for 1s after the fade-in, then fades out over 0.5s. Without a
        // caption, characters and effects are removed 0.1s apart.
        if (m_IsEndTextShow)
        {
            {
                bool endWait = false;

                m_EndTextMove.FadeIn(0.5f, () =>
                {
                    endWait = true;
                });

                yield return new WaitForSeconds(0.2f);
                m_ComChara.OnDestroyChara();
                yield return new WaitForSeconds(0.2f);
                m_ComEffect.OnDestroyEffect();

                yield return new WaitUntil(() => endWait == true);

                yield return new WaitForSeconds(1.0f);
            }

            {
                bool endWait = false;
                m_EndTextMove.FadeOut(0.5f, () =>
                    {
                        endWait = true;
                    });

                yield return new WaitUntil(() => endWait == true);
            }
        }
        else {
            m_ComChara.OnDestroyChara();
            yield return new WaitForSeconds(0.1f);
            m_ComEffect.OnDestroyEffect();
        }

        if (m_callback != null)
        {
            // Cleared after the call, so a second run of this coroutine does not call the callback
            // again.
            m_callback(false);
            m_callback = null;
        }
    }

    void EndCommand()
    {
        // Passes the tap to the text, character, background, item and sound components.
        m_ComText.OnTouchTextEnd();
        m_ComChara.OnTouchTextEnd();
        m_ComBack.OnTouchTextEnd();
        m_ComItem.OnTouchTextEnd();
        m_ComSound.OnTouchTextEnd();
    }

    public void OnTouchTextEria()
    {
        // While the menu is in full mode, a tap only goes to the menu and does not advance.
        if (m_Menu.IsFull)
        {
            m_Menu.OnTouchTextEnd();
            return;
        }

        if ((m_isTouchPeekTime) || IsOpenMenu)
        {
            return;
        }

        m_Menu.OnTouchTextEnd();

        m_isTouchPeekTime = true;
        StartCoroutine(TextProc());
    }

    private IEnumerator TextProc()
    {
        // Text that is finished or not yet started advances after a one-frame wait, unless
        // something else has advanced in that frame. A tap while text is playing only goes to the
        // components.
        m_isTouchPeekTime = true;

        if (m_TextState == eTextState.End || m_TextState == eTextState.None)
        {
            EndCommand();
            SoundManager.StopAllVoice();
            m_ComChara.EmotionHide();
            int cmdNum = m_nowCommand_cnt;
            yield return null;
            if (cmdNum == m_nowCommand_cnt)
            {
                Next();
            }
        }
        else
        {
            EndCommand();
        }

        yield return null;
        // Cleared one frame later, so a tap in the same frame is still ignored.
        m_isTouchPeekTime = false;
    }

    public void TouchMenu()
    {
        m_ComChara.OnTouchMenu();
        m_ComBack.OnTouchTextEnd();

        // Voice, sound effects and effects are paused while the menu reports open and resumed
        // otherwise.
        if (IsOpenMenu)
        {
            SoundManager.PauseAllVoice();
            SoundManager.PauseAllSE();
            m_ComEffect.Pause();
        }
        else
        {
            SoundManager.ResumeAllVoice();
            SoundManager.ResumeAllSE();
            m_ComEffect.Resume();
        }
    }

    public void ToucnSkip()
    {
        // Moving the count to the end makes every pending token stale, so no queued advance runs
        // after the skip.
        m_nowCommand_cnt = m_scenario_list.Count;
        ScenarioEnd(true);
    }

    public void TouchSpeedUp()
    {
        if (m_Menu.IsSpeedUp)
        {
            m_NextWaitTime = SPEED_UP_TIME;

            SoundManager.StopAllVoice();
            // Stopping the current voice and marking it ended keeps auto mode from waiting on it
            // during speed-up.
            VoiceEnd();
        }
        else
        {
            m_NextWaitTime = DEF_WAIT_TIME;
        }
    }

    public void TouchLogShow()
    {
        m_ComText.LogShow(true);
    }

    public void TouchLogHide()
    {
        m_ComText.LogShow(false);
    }

    public void TouchFull()
    {
        m_ComText.TextAreaEnable(!m_Menu.IsFull);
    }

    /// <summary>
    /// Tapエリアの有効化・無効化
    /// </summary>
    /// <param name="_flag"></param>
    private void SetTapAreaActive(bool _flag)
    {
        m_tapArea.SetActive(_flag);
    }

    public static void isTextFull(bool active)
    {
        // The text area and menu button show only when the menu is not in full mode and active is
        // true.
        instance.m_ComText.TextAreaEnable(!instance.m_Menu.IsFull && active);
        instance.m_Menu.MenuButtonSetActiev(!instance.m_Menu.IsFull && active);
    }
}
