/*
 * Runs the game options screen. Init builds three volume sliders and three notice on/off sliders
 * from prefabs, wires the text-speed toggles and the default and decision buttons, then fetches
 * the admin notice flag from the server. Volume, text-speed, BP and SP changes go straight into
 * the global PlayerConfigData, with volumes applied at once through SoundManager; the admin flag
 * goes into m_DataGameoption. Start snapshots the config into m_cnfCache and OnExit writes it
 * back, so unconfirmed edits are dropped; DecisionCaroutine saves the config, refreshes the
 * snapshot and sends the admin flag to the server.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;


public class OptionGameOption : BaseMenu
{

    // パラメータスライダー
    private enum eParamSlider
    {
        /// <summary>
        /// Values index m_SldrPrms and ParamTitle and pick the matching placeholder under
        /// m_TrnsPrmParts, so their order must agree; Count sizes the array and bounds the build
        /// loop in Init.
        /// </summary>
        BGM,
        SE,
        Voice,
        Count
    }

    // オンオフスライダー
    private enum eFlagSlider
    {
        /// <summary>
        /// Same rule as eParamSlider, applied to m_SldrsFlg, FlagTitle and the placeholders under
        /// m_TrnsOnOffParts.
        /// </summary>
        PushNoticeAdmin,
        PushNoticeBp,
        PushNoticeSp,
        Count
    }

    /// <summary>
    /// The get request is sent once from Init; the update is sent from DecisionCaroutine with the
    /// user ID and the receive flag.
    /// </summary>
    private const string API_REQ_NORTICE_FLG_GET = "option/getOptionSetting";  // API名
    private const string API_REQ_NORTICE_FLG_UPDATE = "option/updateOptionSetting";  // API名
    private const string HASH_USERID = "userID";                        // ハッシュキー:ユーザーID
    private const string HASH_RECEIVEFLG = "receiveFlg";                 // ハッシュキー:通知連絡設定 

    private const string TXT_KEY_TITLE = "option_gameoption_title";

    private static readonly string[] ParamTitle = new string[] // 数値パラメータ用テキスト
    {
        	"option_gameoption_section_bgm",
            "option_gameoption_section_se",
            "option_gameoption_section_voice",
    };

    private static readonly string[] FlagTitle = new string[] // ON/OFFパラメータ用テキスト
    {
        	"option_gameoption_section_notice_operation",
            "option_gameoption_section_notice_BP",
            "option_gameoption_section_notice_SP",
    };


    /// <summary>
    /// Read by index in step with m_Texts in Init, so m_Texts must not have more entries than this
    /// array.
    /// </summary>
    private static readonly string[] TextIds = new string[] // 文言ID
        {
            "option_gameoption_section_sound",
			"option_gameoption_category_gameoption",
			"option_gameoption_section_textspeed",
			"option_gameoption_category_notice",
            "option_gameoption_button_highfast",
            "option_gameoption_button_fast",
            "option_gameoption_button_normal",
            "option_gameoption_button_low",
            "option_gameoption_button_defaultsetting",
            "option_gameoption_button_dcision",
        };

    private static readonly Color ColorBtnStr = new Color32(80, 80, 80, 255); // 非選択時のボタン文字色

    // スライダー
    [Header("--捲動領域")]
    [SerializeField] private RectTransform m_TrnsScroll;                    // スクロール(下のほうはOFFに)

    [Header("--數值拖動條元件座標")]
    [SerializeField] private Transform m_TrnsPrmParts;                    // パラメータ用パーツ
    [Header("--ON/OFF拖動條prefab元件座標")]
    [SerializeField] private Transform m_TrnsOnOffParts;                    // ON/OFF用パーツ

    [Header("--數值拖動條prefab")]
    [SerializeField] private GameOptionParameterSlider m_SldrPrmOrgn;             // パラメータスライダー
    [Header("--ON/OFF拖動條prefab")]
    [SerializeField] private GameOptionOnOffSlider m_SldrFlgOrgn;                 // ON/OFFスライダー

    /// <summary>
    /// Filled in Init, one per enum value; onDefaultClick and APIGetSucsess reach sliders through
    /// these by enum index.
    /// </summary>
    private GameOptionParameterSlider[] m_SldrPrms = new GameOptionParameterSlider[(int)eParamSlider.Count];   // パラメータリスト
    private GameOptionOnOffSlider[] m_SldrsFlg = new GameOptionOnOffSlider[(int)eFlagSlider.Count];       // ON/OFFリスト

    [Header("--文字按鈕群組")]
    [SerializeField] private ToggleGroupContents m_ToggleGroupContents;     // テキスト速度用ボタン

    [Header("--預設按鈕")]
    [SerializeField] private UtilButton m_ButonDefault;     // 初期
    [Header("--決定按鈕")]
    [SerializeField] private UtilButton m_ButonDecision;    // 決定


    [Header("--外部文件")]
    [SerializeField] private Text[] m_Texts;                    // テキスト

    // キャンセルとき戻す用のデータ(ロビー遷移でキャンセル時にも元に戻したい)
    private PlayerConfigData m_cnfCache;
    /// <summary>
    /// Last notice setting parsed from the server, replaced by each get or update response.
    /// </summary>
    private Data_GameOption m_DataGameoptionCache;

    /// <summary>
    /// Working notice setting: the admin slider handler and onDefaultClick write its receive_flg,
    /// and DecisionCaroutine sends it. It is assigned only when the get request succeeds.
    /// </summary>
    private Data_GameOption m_DataGameoption;

    // スタート時
    public void Start()
    {
        // キャンセルとき戻す用のデータ
        m_cnfCache = new PlayerConfigData();
        PlayerConfigData cnf = Global.GetPlayerConfigData();
        m_cnfCache.bgmVolume = cnf.bgmVolume;
        m_cnfCache.seVolume = cnf.seVolume;
        m_cnfCache.voiceVolume = cnf.voiceVolume;
        m_cnfCache.textSpeed = cnf.textSpeed;
        m_cnfCache.isStaging = cnf.isStaging;
        m_cnfCache.isPushBp = cnf.isPushBp;
        m_cnfCache.isPushSp = cnf.isPushSp;
    }

    /// <summary>
    /// スライダーの初期化
    /// </summary>
    /// <param name="eKind"></param>
    /// <param name="rct"></param>
    /// <returns></returns>
    private GameOptionParameterSlider InitSliderPrefab(eParamSlider eKind, RectTransform rct)
    {
        // If eKind matches no case, such as Count, the slider starts at 0 and the callback stays
        // null.
        float fValue = 0;
        Action<float> SliderValueChanged = null;

        switch (eKind)
        {
            case eParamSlider.BGM:
                fValue = Global.GetPlayerConfigData().bgmVolume;
                SliderValueChanged = SliderValuChangeBGM;
                break;
            case eParamSlider.SE:
                fValue = Global.GetPlayerConfigData().seVolume;
                SliderValueChanged = SliderValuChangeSE;
                break;
            case eParamSlider.Voice:
                fValue = Global.GetPlayerConfigData().voiceVolume;
                SliderValueChanged = SliderValuChangeVoice;
                break;
        }

        int idx = (int)eKind;
        // インスタンス化＆初期化
        GameOptionParameterSlider Sldrobj = Instantiate(m_SldrPrmOrgn);
        Util.Attach(m_TrnsScroll, Sldrobj.transform); // 親設定
        RectTransform itemTrans = Sldrobj.GetComponent<RectTransform>();// アンカー設定
        itemTrans.anchorMax = rct.anchorMax;
        itemTrans.anchorMin = rct.anchorMin;
        itemTrans.localPosition = rct.localPosition;

        Sldrobj.Init(ParamTitle[idx], fValue, SliderValueChanged);

        return Sldrobj;
    }

    /// <summary>
    /// スライダーの初期化
    /// </summary>
    /// <param name="eKind"></param>
    /// <param name="rct"></param>
    /// <returns></returns>
    private GameOptionOnOffSlider InitSliderPrefab(eFlagSlider eKind, RectTransform rct)
    {
        bool fValue = false;
        Action<float> SliderValueChanged = null;

        switch (eKind)
        {
            case eFlagSlider.PushNoticeAdmin:
                // The admin flag starts from the default constant, not the saved config;
                // APIGetSucsess later overwrites it with the server value.
                fValue = UtilMath.ToBoolean(PlayerConfigData.defIsPushAdmin);
                SliderValueChanged = SliderValuChangePushNoticeAdmin;
                break;
            case eFlagSlider.PushNoticeBp:
                fValue = UtilMath.ToBoolean(Global.GetPlayerConfigData().isPushBp);
                SliderValueChanged = SliderValuChangePushNoticeBP;
                break;
            case eFlagSlider.PushNoticeSp:
                fValue = UtilMath.ToBoolean(Global.GetPlayerConfigData().isPushSp);
                SliderValueChanged = SliderValuChangePushNoticeSP;
                break;
        }

        int idx = (int)eKind;
        // インスタンス化＆初期化
        GameOptionOnOffSlider Sldrobj = Instantiate(m_SldrFlgOrgn);
        Util.Attach(m_TrnsScroll, Sldrobj.transform); // 親設定
        RectTransform itemTrans = Sldrobj.GetComponent<RectTransform>();// アンカー設定
        itemTrans.anchorMax = rct.anchorMax;
        itemTrans.anchorMin = rct.anchorMin;
        itemTrans.localPosition = rct.localPosition;

        Sldrobj.Init(FlagTitle[idx], fValue, SliderValueChanged);

        return Sldrobj;
    }



    //<summary>BGM改变</summary>
    private void SliderValuChangeBGM(float num)
    {
        // The cast truncates, so a slider value of 42.7 stores 42; SetVolume then applies the new
        // volume at once, before any save.
        Global.GetPlayerConfigData().bgmVolume = (uint)num;
        SoundManager.SetVolume();
    }


    //<summary>SE改变</summary>
    private void SliderValuChangeSE(float num)
    {
        Global.GetPlayerConfigData().seVolume = (uint)num;
        SoundManager.SetVolume();
    }


    //<summary>语音改变</summary>
    private void SliderValuChangeVoice(float num)
    {
        Global.GetPlayerConfigData().voiceVolume = (uint)num;
        SoundManager.SetVolume();
    }

    //<summary>运营改变</summary>
    private void SliderValuChangePushNoticeAdmin(float num)
    {
        // Goes to the server-side setting object rather than the global config, and reaches the
        // server only through DecisionCaroutine.
        m_DataGameoption.receive_flg = (uint)num;
    }

    //<summary>BP改变</summary>
    private void SliderValuChangePushNoticeBP(float num)
    {
        Global.GetPlayerConfigData().isPushBp = (uint)num;
    }

    //<summary>SP改变</summary>
    private void SliderValuChangePushNoticeSP(float num)
    {
        Global.GetPlayerConfigData().isPushSp = (uint)num;
    }

    // テキスト速度ボタンの切り替え時
    private void onValueChanged(bool value, bool bValue, int num)
    {
        // Handler for the text-speed toggle group: num is the toggle's index and value its new
        // selected state. Selected text turns white and gets its outline, the others turn grey;
        // the outline is touched only when the text exists.
        if (m_ToggleGroupContents.contents[num].Text)
        {
            m_ToggleGroupContents.contents[num].Text.color = value ? Color.white : ColorBtnStr;
            if (m_ToggleGroupContents.contents[num].CircleOutline)
            {
                m_ToggleGroupContents.contents[num].CircleOutline.enabled = value;
            }
        }

        // Only a toggle that becomes selected, and only when bValue is not true, writes the speed;
        // num is cast to eTextSpeed, so toggle order must match that enum.
        if (value && bValue != true)
        {
            var val = (PlayerConfigData.eTextSpeed)num;
            Global.GetPlayerConfigData().textSpeed = val;
        }
    }

    //<summary>初始化</summary>
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        // パラメータ系生成
        RectTransform[] rcts = m_TrnsPrmParts.GetComponentsInChildren<RectTransform>();
        var Count = (int)eParamSlider.Count;
        for (int i = 0; i < Count; ++i)
        {
            m_SldrPrms[i] = InitSliderPrefab((eParamSlider)i, rcts[i + 1]);
        }

        // ON/OFF系生成
        rcts = m_TrnsOnOffParts.GetComponentsInChildren<RectTransform>();
        Count = (int)eFlagSlider.Count;
        for (int i = 0; i < Count; ++i)
        {
            m_SldrsFlg[i] = InitSliderPrefab((eFlagSlider)i, rcts[i + 1]);
        }

        // テキスト速度用ボタン
        m_ToggleGroupContents.onValueChanged += onValueChanged;
        // Passes the saved text speed as a uint, the same index space that num uses in
        // onValueChanged.
        m_ToggleGroupContents.ResetChildReference((uint)Global.GetPlayerConfigData().textSpeed);

        // パラメータボタンイベントのセット
        m_ButonDefault.m_OnClick.AddListener(onDefaultClick);
        m_ButonDecision.m_OnClick.AddListener(onDecisionClick);

        // テキストのセット
        Count = m_Texts.Length;
        for (int i = 0; i < Count; ++i)
        {
            m_Texts[i].text = GlobalText.GetText(TextIds[i]);
        }

        // Applies the current config volumes once when the screen opens.
        SoundManager.SetVolume();

        CommonUI.Show(CommonUI.eMenuType.PvPSelect);
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(TXT_KEY_TITLE));
        CommonUI.ShowHome();

        // Success starts APIGetSucsess as a coroutine; Failed is given as the error handler, and
        // it leaves for the main menu.
        Api.Request(API_REQ_NORTICE_FLG_GET, null, (result) =>
        {
            StartCoroutine(APIGetSucsess(result));
        }
        , Failed);
    }


    /// <summary>成功時に呼ばれる</summary>
    private IEnumerator APIGetSucsess(object result)
    {
        // JSONデータを解析し、表示用データに変換して、各表示先に表示用データを割り当てる
        // データの解析
        m_DataGameoption = m_DataGameoptionCache = new Data_GameOption(result);
        // Replaces the default set in InitSliderPrefab with the server's receive_flg; touch input
        // is released only after the fade-in below completes.
        m_SldrsFlg[(int)eFlagSlider.PushNoticeAdmin].SliderValue = m_DataGameoptionCache.receive_flg;

        yield return ScreenManager.FadeIn(() =>
        {
            ScreenManager.touchGuardEnable = false;
        });
    }

    /// <summary>失敗時に呼ばれる</summary>
    private IEnumerator Failed()
    {
        // Calls the base OnBack directly rather than this class's override, then loads the main
        // menu with false instead of taking the fade-out path that OnBack uses.
        base.OnBack();

        ScreenManager.touchGuardEnable = true;
        UnitySceneManager.LoadMenu(eMenu.MainMenu, null, false);
        yield return null;
    }

    /// <summary>成功時に呼ばれる</summary>
    private IEnumerator APIUpdateSucsess(object result)
    {
        // JSONデータを解析し、表示用データに変換して、各表示先に表示用データを割り当てる
        // データの解析
        m_DataGameoptionCache = new Data_GameOption(result);
        // The server's reply to the update replaces both the cache and the working setting.
        m_DataGameoption = m_DataGameoptionCache;
        yield return null;
    }


    // 「もどる」が押された場合
    protected override void OnBack()
    {
        base.OnBack();

        // Touch stays guarded during the fade-out, so nothing can be pressed while the main menu
        // loads.
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MainMenu, null, true);
        });
    }


    // メニュー終了時
    public override void OnExit()
    {
        // 変更を取り消す
        PlayerConfigData cnf = Global.GetPlayerConfigData();
        // Puts back the six snapshotted fields, so edits not confirmed with the decision button
        // are dropped; for example, BGM moved from 80 to 30 without deciding returns to 80, and
        // SetVolume below applies it again.
        cnf.bgmVolume = m_cnfCache.bgmVolume;
        cnf.seVolume = m_cnfCache.seVolume;
        cnf.voiceVolume = m_cnfCache.voiceVolume;
        cnf.textSpeed = m_cnfCache.textSpeed;
        cnf.isPushBp = m_cnfCache.isPushBp;
        cnf.isPushSp = m_cnfCache.isPushSp;

        // 抽出したのが便利だったので続けてるだけ
        Global.GetPlayerConfigData().bgmVolume = m_cnfCache.bgmVolume;
        Global.GetPlayerConfigData().seVolume = m_cnfCache.seVolume;
        Global.GetPlayerConfigData().voiceVolume = m_cnfCache.voiceVolume;
        Global.GetPlayerConfigData().textSpeed = m_cnfCache.textSpeed;
        Global.GetPlayerConfigData().isPushBp = m_cnfCache.isPushBp;
        Global.GetPlayerConfigData().isPushSp = m_cnfCache.isPushSp;

        SoundManager.SetVolume();
    }


    // 初期化ボタンが押された場合
    private void onDefaultClick()
    {
        // スライダーを元に戻す

        var data = Global.GetPlayerConfigData();
        uint index = 0;

        // The chained assignment runs right to left: the default is stored in the config first,
        // then shown on the slider. Nothing is saved until the decision button is used.
        m_SldrPrms[(int)eParamSlider.BGM].SliderValue = index = data.bgmVolume = PlayerConfigData.defBgmVolume;
        m_SldrPrms[(int)eParamSlider.SE].SliderValue = index = data.seVolume = PlayerConfigData.defSeVolume;
        m_SldrPrms[(int)eParamSlider.Voice].SliderValue = index = data.voiceVolume = PlayerConfigData.defVoiceVolume;
        // The admin default goes into m_DataGameoption, not the global config, matching its slider
        // handler.
        m_SldrsFlg[(int)eFlagSlider.PushNoticeAdmin].SliderValue = index = m_DataGameoption.receive_flg = PlayerConfigData.defIsPushAdmin;
        m_SldrsFlg[(int)eFlagSlider.PushNoticeBp].SliderValue = index = data.isPushBp = PlayerConfigData.defIsPushBp;
        m_SldrsFlg[(int)eFlagSlider.PushNoticeSp].SliderValue = index = data.isPushSp = PlayerConfigData.defIsPushSp;
        data.textSpeed = PlayerConfigData.defTextSpeed;
        // Selects the toggle whose index equals the default speed's enum value.
        m_ToggleGroupContents.GetContent((int)PlayerConfigData.defTextSpeed).isOn = true;
        SoundManager.SetVolume();


    }

    // 決定ボタンが押された場合
    private void onDecisionClick()
    {
        StartCoroutine(DecisionCaroutine());
    }
    private IEnumerator DecisionCaroutine()
    {
        bool isDataSave = false;
        // The flag is set whatever isDone reports, so the coroutine continues once the save
        // finishes, whether or not it succeeded.
        Global.PlayerConfigDataSave((isDone) =>
        {
            isDataSave = true;
        });
        yield return new WaitUntil(() =>
        {
            return isDataSave;
        });


        var cnf = Global.GetPlayerConfigData();
        // Refreshing the snapshot after saving makes OnExit restore the saved values instead of
        // the earlier ones.
        m_cnfCache.bgmVolume = cnf.bgmVolume;
        m_cnfCache.seVolume = cnf.seVolume;
        m_cnfCache.voiceVolume = cnf.voiceVolume;
        m_cnfCache.textSpeed = cnf.textSpeed;
        m_cnfCache.isPushBp = cnf.isPushBp;
        m_cnfCache.isPushSp = cnf.isPushSp;

        // ローカルプッシュのオンオフを更新する
        SingletonMonoBehaviour<LocalPushManager>.Instance.UpdateFlag();


        //通知連絡設定更新
        Hashtable requesthash = new Hashtable();
        requesthash[HASH_USERID] = Global.UserId;
        requesthash[HASH_RECEIVEFLG] = m_DataGameoption.receive_flg;

        // Only a success handler is given; it stores the server's reply through APIUpdateSucsess.
        Api.Request(API_REQ_NORTICE_FLG_UPDATE, requesthash, (result) =>
        {
            StartCoroutine(APIUpdateSucsess(result));
        });
    }
}
