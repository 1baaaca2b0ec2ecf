/*
 * Runs the title screen. Start splits returning players, who have a stored login hash, from new
 * ones, and sets up labels and analytics. It picks a title-call voice, then fades in and waits for
 * the title animation before it accepts touches. OnClickGameStart then hands off to UserLogin: it
 * logs in directly, restores backup data, or opens registration, whose save steps run here in
 * RegistCallback. m_IsTouchOKFlag and the touch guard gate input, while Update hides the touch
 * prompt whenever a popup, touch guard or server request is active. The remaining handlers open
 * contact, repair, web and settings flows from the same screen.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using Firebase.Analytics;
using hk.com.fennera;


/// <summary>
/// タイトルメニュー
/// </summary>
public class TitleMenu : BaseMenu
{
    public enum eBattleRestartType : int
    {
        NONE = 0, ///< なし
        BATTLE, ///< 通常バトル
        PVP_BATTLE, ///< PVPバトル
        EVENT_BATTLE, ///< イベントバトル
    }

    //------------------------------------------

    [SerializeField] private Text m_AppVersionLbl;///< アプリバージョン
    [SerializeField] private Text m_UserIdLbl; ///< ユーザーID.
    [SerializeField] private GameObject m_RedownloadButton;
    [SerializeField] private Animator m_TitleAnim;
    [SerializeField] private GameObject m_DataSettingBtn;
    [SerializeField] private GameObject m_ContactBtn;

    [SerializeField] private Image m_TouchStartObj;

    /// <summary>
    /// Full-path hash of the title state, passed with ANIM_END_VALUE to
    /// Global.AnimatorCheckEndValue to decide when the intro animation counts as finished.
    /// </summary>
    private readonly int HASH_ANIM_START = Animator.StringToHash("Base Layer.Title");
    private const float ANIM_END_VALUE = 0.4f;
    /// <summary>
    /// Set in Start only for a returning player; OnClickGameStart checks it to choose between
    /// logging in and the backup or registration path.
    /// </summary>
    private string m_LoginHash = string.Empty;
    private const string TITLE_VOICE_FORMAT = "ElnotecMV_{0}";
    /// <summary>
    /// Chosen in Start and played in the animation-end callback, as a voice when the title voice
    /// bank exists, otherwise as a sound effect.
    /// </summary>
    private string m_VoiceFileName = string.Empty;
    private bool m_IsVoiceFileExists = false;
    /// <summary>
    /// Stays false until the title animation check has passed and the title call has started, so
    /// earlier start taps return without effect.
    /// </summary>
    private bool m_IsTouchOKFlag = false;
    /// <summary>
    /// Caches the prompt's enabled state so Update writes Image.enabled only when the blocking
    /// condition changes.
    /// </summary>
    private bool m_IsStartObjActive = false;

    void Update()
    {
        // Any open popup, active touch guard or pending server call hides the touch-to-start
        // prompt; OnClickGameStart turns the guard on, so the prompt disappears after a tap.
        if (PopupManager.showingCount > 0 || ScreenManager.touchGuardEnable || Api.isServerConnecting)
        {
            if (m_IsStartObjActive)
            {
                m_TouchStartObj.enabled = false;
                m_IsStartObjActive = false;
            }
        }
        else
        {
            if (!m_IsStartObjActive)
            {
                m_IsStartObjActive = true;
                m_TouchStartObj.enabled = true;
            }
        }
    }

    void Start()
    {
        ScreenManager.tutorialTouchGuardEnable = false;

        // The contact button is hidden only for the InReview server code; the version label is
        // tinted red for Develop and green for InReview below.
        m_ContactBtn.SetActive(Global.server_cd != Elnotec.ServerCd.InReview);

        m_AppVersionLbl.text = string.Format(GlobalTextID.TITLE_APP_VERSION_FORMAT, Configuration.GetAppVersion());
        if (Global.server_cd == Elnotec.ServerCd.Develop)
        {
            m_AppVersionLbl.color = new Color(255, 0, 0);
        }

        if (Global.server_cd == Elnotec.ServerCd.InReview)
        {
            m_AppVersionLbl.color = new Color(0, 255, 0);
        }


        // A stored login hash marks a returning player: analytics and the SDK session start here,
        // the player id is shown and redownload is offered; without one the id label and
        // redownload button are hidden.
        string loginHash = Global.GetPlayerConfigData().loginHash;
        if (!string.IsNullOrEmpty(loginHash))
        {
            // AFログイン呼び出し
            Dictionary<string, string> afEventParameters = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent("af_login", afEventParameters);

            Firebase.Analytics.FirebaseAnalytics.SetUserId(Global.GetPlayerConfigData().userId.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("player_id", Global.GetPlayerConfigData().playerId);
            Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin);
            // playerId goes through long.Parse, which throws a FormatException on non-numeric
            // text.
            FenneraSDKUnity.StartSession("SNB", "1", long.Parse(Global.GetPlayerConfigData().playerId), Global.server_cd != Elnotec.ServerCd.Release, false);
            FenneraSDKUnity.ReportInPendingAppPayment();
            FB.LogAppEvent("fb_mobile_activate_app");

            m_UserIdLbl.gameObject.SetActive(true);
            m_UserIdLbl.text = string.Format(GlobalTextID.TITLE_USER_ID_FORMAT, Global.GetPlayerConfigData().playerId);

            // OnClickGameStart reads this copy, not the player config, to decide the start path.
            m_LoginHash = loginHash;

            // セッション中のユーザーIDを保持
            Global.UserId = Global.GetPlayerConfigData().userId;

            // ver2.1.0 データ作り直し許可
            m_RedownloadButton.SetActive(true);
        }
        else
        {
            m_UserIdLbl.gameObject.SetActive(false);
            // ver2.1.0 データ作り直し許可
            m_RedownloadButton.SetActive(false);
        }
        CommonUI.Hide();


        // Whether the first title voice bank exists in the downloaded sound folder decides both
        // how the title call is chosen and whether it plays as voice or sound effect.
        string sndDir = Path.Combine(Util.GetDownloadDataPath(), "sound");
        m_IsVoiceFileExists = FileManager.IsFileExists(Path.Combine(sndDir, "ElnotecMV_00.acb"));

        if (m_IsVoiceFileExists)
        {
            // Replaces the installed story voice with the bank named by TITLE_VOICE_FORMAT before
            // a character cue is picked.
            SoundManager.UninstallStoryVoice();
            SoundManager.InstallStoryVoice(string.Format(TITLE_VOICE_FORMAT, "00"));
            m_VoiceFileName = Configuration.FIRST_TITLECALL_FILENAME;
            MasterCharaData[] mChara = MasterCharaData.ToArray();
            if (mChara != null)
            {
                // Random.Range with int arguments excludes the upper bound, so for 12 characters
                // the index is 0 through 11.
                int n = UnityEngine.Random.Range(0, mChara.Length);
                uint characd = mChara[n].CharaId;
                MasterCharaMessageData[] titleMessages = MasterCharaMessageData.ToArray();
                if (titleMessages != null)
                {
                    for (int i = 0; i < titleMessages.Length; i++)
                    {
                        // The first TITLE_CALL message of the chosen character wins; if none
                        // matches, the default first title-call name stays.
                        if (titleMessages[i].CharaId == characd && titleMessages[i].MessageType == (int)MasterCharaMessageData.eMessageType.TITLE_CALL)
                        {
                            m_VoiceFileName = titleMessages[i].VoiceId;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            m_VoiceFileName = Configuration.FIRST_TITLECALL_FILENAME;
        }
        //　アニメーションコンポーネントON
        m_TitleAnim.enabled = true;

        // 初期カットイン処理
        ScreenManager.FadeIn(() =>
        {
            // Title BGM starts and back-key handling is pushed and unlocked inside the fade-in
            // callback, after the fade has finished.
            SoundManager.PlayBGM(Configuration.eBGMNo.Title);
            InputManager.BackKeyEventPush(Global.ShowPopupApplicationExit);
            InputManager.BackKeyEventLock(false);
            StartCoroutine(this.TitleAnimStartCoroutine(() =>
            {
                if (m_IsVoiceFileExists)
                {
                    SoundManager.PlayVoiceName(m_VoiceFileName);
                }
                else
                {
                    SoundManager.PlaySE(m_VoiceFileName, null);
                }
                // Touch input is accepted only from this point on.
                m_IsTouchOKFlag = true;
            }));
        });
    }

    /// <summary>
    /// Polls once per frame until Global.AnimatorCheckEndValue passes; the do-while yields after
    /// the passing check as well, so _endCallback always runs on a later frame, never in the frame
    /// the coroutine starts.
    /// </summary>
    private IEnumerator TitleAnimStartCoroutine(Action _endCallback = null)
    {
        bool animEndFlg = false;
        do
        {
            animEndFlg = Global.AnimatorCheckEndValue(m_TitleAnim, HASH_ANIM_START, ANIM_END_VALUE);
            yield return null;
        } while (!animEndFlg);

        if (_endCallback != null)
        {
            _endCallback();
        }
    }

    /// <summary>
    /// スタートボタン
    /// </summary>
    public void OnClickGameStart()
    {
        if (!m_IsTouchOKFlag)
        {
            return;
        }

        FB.ActivateApp();

        // 決定音
        SoundManager.PlaySE(2u);
        // The guard goes on before any login or popup, which also makes Update hide the start
        // prompt; UserLogin.DLFinishCoru is one place that clears it again.
        ScreenManager.touchGuardEnable = true;

        // ゲーム開始前のプレイヤーパラメータがまだ生成されていなければ、レジストボタン押下前の状態で作る
        if (!string.IsNullOrEmpty(m_LoginHash))
        {
            // Returning players log in directly; UserLogin runs the short download first if it has
            // never completed.
            UserLogin.OnUserLogin();
        }
        else
        {
            // バックアップデータの有無によって表示を切り替える
            if (Global.IsPlayerConfigBackupUsrDataExist())
            {
                // バックアップデータあり
                PopupManager.ShowPopupData(
                                        GlobalTextID.TITLE_BACKUP_LOAD_POPUP_TITLE,
                                        GlobalTextID.TITLE_BACKUP_LOAD_POPUP_CONTENT,
                                        (int)PopupDataConfirm.eButtonType.BOTH, (int)PopupDataConfirm.eYesBtnType.RED,
                                        () =>
                                        {
                                            // Confirming the backup popup loads the backup user
                                            // data; success continues into BackUpLoadSuccess, and
                                            // failure shows an error popup whose button leads to
                                            // new-user registration.
                                            Global.GetPlayerConfigData().BakupUsrLoad((success) =>
                                            {
                                                if (success)
                                                {
                                                    StartCoroutine(BackUpLoadSuccess());
                                                }
                                                else
                                                {
                                                    PopupManager.ShowPopupData(
                                                                            GlobalTextID.TITLE_BACKUP_LOAD_FAILED_POPUP_TITLE,
                                                                            GlobalTextID.TITLE_BACKUP_LOAD_FAILED_POPUP_CONTENT,
                                                                            (int)PopupDataConfirm.eButtonType.CENTER, (int)PopupDataConfirm.eYesBtnType.GREEN,
                                                                            () =>
                                                                            {
                                                                                UserLogin.OpenUserRegistPopup(
                                                                                                            (pleryConfig, callback) =>
                                                                                                            {
                                                                                                                StartCoroutine(RegistCallback(pleryConfig, callback));
                                                                                                            });
                                                                            }
                                                                        );
                                                }
                                            });
                                        }
                                    );
            }
            else
            {
                // Without a backup, registration opens from the terms-of-service popup's callback.
                PopupManager.ShowPopupTermsOfService(() => {
                    UserLogin.OpenUserRegistPopup((pleryConfig, callback) =>
                    {
                        StartCoroutine(RegistCallback(pleryConfig, callback));
                    });
                });
            }
        }
    }

    /// <summary>
    /// Receives the freshly registered config from UserLogin.RegistSuccess and runs its three saves
    /// strictly in order, each waiting on its own completion flag, before endCallback resumes
    /// UserLogin's post-registration steps.
    /// </summary>
    private IEnumerator RegistCallback(PlayerConfigData pleryConfig, Action endCallback)
    {

        bool isDataSave = false;
        pleryConfig.Save((isDone) =>
        {
            isDataSave = true;
        });
        yield return new WaitUntil(() => isDataSave == true);

        bool isFirstUsrDataSave = false;
        pleryConfig.FirstUsrSave((isDone) =>
        {
            isFirstUsrDataSave = true;
        });
        yield return new WaitUntil(() => isFirstUsrDataSave == true);

        bool isUsrDataSave = false;
        pleryConfig.UsrSave((isDone) =>
        {
            isUsrDataSave = true;
        });
        yield return new WaitUntil(() => isUsrDataSave == true);

        endCallback.Invoke();
    }

    /// <summary>
    /// After a successful backup restore, reloads the user data, copies the restored user id into
    /// the session, then performs a normal login.
    /// </summary>
    private IEnumerator BackUpLoadSuccess()
    {
        bool isUsrDataLoad = false;
        Global.PlayerConfigUsrDataLoad((isDone) =>
        {
            isUsrDataLoad = true;
        });
        yield return new WaitUntil(() => isUsrDataLoad == true);

        Global.UserId = Global.GetPlayerConfigData().userId;
        UserLogin.OnUserLogin();
    }

    private void OnBattleDataRestart()
    {
    }

    private void OnBattleDataDelete()
    {
    }

    private IEnumerator BillingOutStanding()
    {
        bool isWait = true;

        while (isWait)
        {
            yield return null;
        }
    }

    //--------------------------------------
    // UI関連
    //--------------------------------------

    /// <summary>
    /// お問い合わせ
    /// </summary>
    public void OnClickContact()
    {
        SoundManager.PlaySE(2u);

        // Players without a login hash get a mail link; the others get the SDK's customer enquiry
        // screen.
        if (string.IsNullOrEmpty(Global.GetPlayerConfigData().loginHash))
        {
            Application.OpenURL("mailto:" + "support@portal.example");
        }
        else
        {
            FenneraSDKUnity.OpenFenneraCustomerEnquiry();
        }
    }

    public void OnClickRepair()
    {
        // 決定音
        SoundManager.PlaySE(2u);

        PopupManager.ShowPopupData(
            GlobalTextID.DATA_REPAIR_POPUP_TITLE, GlobalTextID.DATA_REPAIR_POPUP_CONTENT,
             (int)PopupDataConfirm.eButtonType.BOTH, (int)PopupDataConfirm.eYesBtnType.RED,
             () =>
             {
                 // If the short download has never finished, it runs first and DataRepair follows
                 // in its completion callback.
                 if (PlayerPrefsManager.GetInt(ePlayerPrefsKey.ShortDownloading, 0) == 0)
                 {
                     UserLogin.GetStartShortDL(DataRepair);
                 }
                 else
                 {
                     DataRepair();
                 }
             });
    }

    public void OnClick17Yume()
    {
        SoundManager.PlaySE(2u);
        string webUrl = "https://portal.example/api/app_login?gamecode=snb";
        if (!string.IsNullOrEmpty(Global.GetPlayerConfigData().loginHash))
        {
            string uuid = String.Empty;

            if (String.IsNullOrEmpty(uuid))
            {
                uuid = SystemInfo.deviceUniqueIdentifier;
            }

            // Logged-in players get their session user id and the device's unique identifier
            // appended as query parameters.
            webUrl += "&account_id=" + Global.UserId.ToString() + "&uuid=" + uuid;
        }
        PopupManager.ShowFTWebview("會員中心", webUrl);
    }

    // データ修復
    private void DataRepair()
    {
        SoundManager.PlaySE(2u);
        // The download check file is removed before the fade-out and the switch to the Download
        // scene.
        DownloadManager.DeleteDownloadCheckFile();
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadScene(eScene.Download);
        });
    }

    /// <summary>
    /// 設定
    /// </summary>
    public void OnClickSettings()
    {
        SoundManager.PlaySE(2u);

        // Passed as false, so the popup is not asked to skip its password check.
        bool isPasswordCheckSkip = false;

        Global.ShowMarvelousConnectDataConnectPopup((playerConfig, callback) =>
        {
            // Saving from the popup goes to MainManager's DataSaveCallback, with the same
            // config-and-continuation pair shape used by registration.
            MainManager.Instance.DataSaveCallback(playerConfig, callback);
        }, isPasswordCheckSkip);
    }

    public override void OnExit()
    {
        // After base exit handling, deactivating the menu object stops Update and leaves its
        // buttons unclickable.
        base.OnExit();

        // 各種ボタンを操作不可にする
        gameObject.SetActive(false);
    }
}
