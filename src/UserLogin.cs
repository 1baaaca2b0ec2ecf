/*
 * Drives login and registration as static steps chained through Api requests and callbacks.
 * OnUserLogin first makes sure the short download has completed once, tracked by the
 * ShortDownloading preference, then posts common/userLogin. LoginSuccess routes the player to
 * download, tutorial, battle restart, beginner missions, login bonus or the main menu.
 * OpenUserRegistPopup stores a callback in a static field; after common/userRegist succeeds,
 * RegistSuccess fills the player config and calls that callback with a continuation for push,
 * tutorial or download, and analytics. The short download reloads music, master data and text
 * before its finish callback runs.
 */
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using hk.com.fennera;

public class UserLogin
{
    /// <summary>
    /// Set by OpenUserRegistPopup and read by RegistSuccess; a later OpenUserRegistPopup call
    /// replaces an earlier one, and it stays set after use.
    /// </summary>
    private static Action<PlayerConfigData,Action> s_RegistEndCallback = null;

    public static void OnUserLogin(Action apifaild = null)
    {
        // 0 means the short download has not completed yet; DLFinishCoru stores 1, so later logins
        // go straight to the request.
        if ( PlayerPrefsManager.GetInt( ePlayerPrefsKey.ShortDownloading, 0 ) == 0 )
        {
            StartShortDL(() => {
                UserLoginAction(apifaild);
            });
        }
        else
        {
            UserLoginAction(apifaild);
        }
    }

    /// <summary>
    /// Collects user id, versions, device details, app signature and rooted flag and posts them; a
    /// failed request runs apifaild only when one was passed.
    /// </summary>
    private static void UserLoginAction(Action apifaild)
    {
        Hashtable hash = new Hashtable();
        hash["userID"] = Global.GetPlayerConfigData().userId;
        hash["appVersion"] = Configuration.GetAppVersion();
        hash["masterVersion"] = Global.master_version;
        hash["devicePushToken"] = "";
        hash["deviceVersion"] = SysInfo.operatingSystem;
        hash["deviceCode"] = Configuration.deviceCd;

        // The signature and a 0/1 rooted flag come from the Android helper classes and travel with
        // the login request.
        hash["appHash"] = new FTSignatureUnity_Android().GetSignature();
        int rooted = new FTJBDetectorUnity_Android().IsJailBroken() ? 1 : 0;
        hash["rooted"] = rooted;

        Api.Request(
            "common/userLogin",
            hash,
            (object result) =>
            {
                LoginSuccess(result);
            },
            () =>
            {
                if(apifaild != null)
                {
                    apifaild();
                }
                return null;
            },
            true
        );
    }

    /// <summary>
    /// Copies identity fields from the stored config into session globals before any routing, so
    /// every branch below sees them set.
    /// </summary>
    private static void LoginSuccess(object _result)
    {
        PlayerConfigData config = Global.GetPlayerConfigData();
        Global.UserId = config.userId;
        Global.UserName = config.userName;
        Global.UserNickName = config.nickName;

        Global.download_version = config.downloadVersion;

        NativeAttachManager.Instance.SendPushRegistPushToken();
        LocalPushManager.Instance.PushInit();

        // タイムスタンプの初期化
        if (!VoiceMangeUtil.IsLoadedTimeStamp)
        {
            VoiceMangeUtil.LoadScenarioVoiceTimeStamp();
        }

        // タイムスタンプが期限切れのボイスファイルを削除する
        VoiceMangeUtil.DeleteExpiredVoiceFiles();

        // A pending resources download takes precedence: the Download scene loads and none of the
        // response fields below are read.
        if (PlayerPrefsManager.GetInt( ePlayerPrefsKey.ResourcesDownloading, 0 ) == 1)
        {
            ScreenManager.FadeOut(() =>
            {
                UnitySceneManager.LoadScene(eScene.Download, null, true);
            });
        }
        else
        {
            AppsFlyerManager.SetUserID();

            // Adjust User ID 設定
            com.adjust.sdk.AdjustEvent userIdAdEvt = new com.adjust.sdk.AdjustEvent(TextConst.GetAdjustEventToken("set_user_id"));
            userIdAdEvt.addPartnerParameter("value", Global.UserId.ToString());
            com.adjust.sdk.Adjust.trackEvent(userIdAdEvt);

            // The response is read through DataBase, and its tutorial state initialises
            // TutorialManager before any routing decision.
            DataBase data = new DataBase(_result);
            uint isLoginBonusFlg = data.getValue<uint>("isLoginBonusFlg");
            uint battleComeBackID = data.getValue<uint>("battleComeBackID");
            int tutoProgress = data.getValue<int>("tutorialProgress");
            List<bool> tutoDialogProgress = data.GetCodesBool("dialogTurtorialProgress");
            bool beginnerMissionFlg = data.getBool("beginnerMissionFlg");
            bool dlEndFlg = data.getBool("dlEndFlg");

            TutorialManager.Init(tutoProgress, tutoDialogProgress.ToArray(), beginnerMissionFlg);

            // チュートリアルは最優先
            if (TutorialManager.IsFirstTutorial)
            {
                TutorialManager.TutorialProcessRun("true");
            }
            else
            {
                // バトルへの戻り
                if (battleComeBackID > 0)
                {
                    // A positive battleComeBackID resumes an interrupted battle through
                    // BattleRestart.
                    BattleRestart(battleComeBackID);
                }
                // ビギナーミッション未クリアなら開始
                else if (!beginnerMissionFlg)
                {
                    // The main menu is told through the open_menu entry to show MissionBeginner
                    // first.
                    FirebaseAnalytics.LogEvent("beginner_mission_start");

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("open_menu", eMenu.MissionBeginner);
                    ScreenManager.FadeOut(() =>
                    {
                        UnitySceneManager.LoadScene(eScene.MainMenu, dic);
                    });
                }
                else if (dlEndFlg)
                {
                    // With dlEndFlg set, the Download scene runs a short download with character
                    // tips, and open_menu travels in the same dictionary.
                    Dictionary<string, object> hash = new Dictionary<string, object>();
                    hash.Add("open_menu", eMenu.MissionBeginner);
                    hash["dlType"] = DownloadManager.DLType.Short;

                    hash["tipsType"] = DownloadMenu.eTipsType.Chara;

                    ScreenManager.FadeOut(() =>
                    {
                        UnitySceneManager.LoadScene(eScene.Download, hash);
                    });
                }
                else
                {
                    // Only NONE and EXIST are handled: NONE opens the main menu, EXIST opens the
                    // login bonus menu.
                    if (isLoginBonusFlg == (uint)Configuration.eLoginBonusFlg.NONE)
                    {
                        ScreenManager.FadeOut(() =>
                        {
                            UnitySceneManager.LoadScene(eScene.MainMenu);
                        });
                    }
                    else if (isLoginBonusFlg == (uint)Configuration.eLoginBonusFlg.EXIST)
                    {
                        ScreenManager.FadeOut(() =>
                        {
                            UnitySceneManager.LoadMenu(eMenu.LoginBonus, null);
                        });
                    }
                }

            }
        }
    }

    /// <summary>
    /// Data typed into the registration popup goes to OnUserRegist; the stored callback runs later
    /// from RegistSuccess.
    /// </summary>
    public static void OpenUserRegistPopup(Action<PlayerConfigData, Action> _endCallback)
    {
        s_RegistEndCallback = _endCallback;
        PopupManager.ShowPopupUserRegist(GlobalTextID.USER_REGIST_POPUP_TITLE,
                                                                (userName, nickName, birthDay) =>
                                                                {
                                                                    OnUserRegist(userName, nickName, birthDay);
                                                                }
                                        );
    }

    /// <summary>
    /// Posts the new user's names, birthday, device details and push token to common/userRegist;
    /// the failure handler does nothing beyond returning null.
    /// </summary>
    private static void OnUserRegist(string userName, string nickName, string birthDay)
    {
        Hashtable hash = new Hashtable();
        hash["userNickname"] = nickName;
        hash["userName"] = userName;
        hash["appVersion"] = Configuration.GetAppVersion();
        hash["deviceCode"] = Util.GetOSType();
        hash["deviceName"] = SysInfo.deviceModel;
        hash["deviceVersion"] = SysInfo.operatingSystem;
        hash["birthday"] = birthDay;
        hash["devicePushToken"] = NativeAttachManager.Instance.DeviceToken;

        Api.Request(
            "common/userRegist",
            hash,
            RegistSuccess,
            () =>
            {
                return null;
            },
            true
        );
    }

    private static void RegistSuccess(object _result)
    {
        // Existing player config is cleared first; then the object GetPlayerConfigData returns is
        // filled from the registration response and mirrored into session globals.
        Global.PlayerConfigDataDelete();

        // UserData連携
        Data_UserRegist data = new Data_UserRegist(_result);

        PlayerConfigData playerConfigData = Global.GetPlayerConfigData();

        playerConfigData.userId = data.UserId;
        playerConfigData.nickName = data.UserNickName;
        playerConfigData.userName = data.UserName;
        playerConfigData.downloadVersion = data.DownloadVersion;
        playerConfigData.loginHash = data.LoginHash;
        playerConfigData.ixnetecPassword = data.IxnetecPassword;
        playerConfigData.playerId = data.PlayerId;

        // セッション中のユーザーIDを保持
        Global.UserId = data.UserId;
        Global.UserName = data.UserName;
        Global.UserNickName= data.UserNickName;
        Global.download_version = data.DownloadVersion;
        FirebaseAnalytics.SetUserId(playerConfigData.userId.ToString());
        FirebaseAnalytics.SetUserProperty("player_id", Global.GetPlayerConfigData().playerId);
        FenneraSDKUnity.StartSession("SNB", "1", long.Parse(playerConfigData.playerId), Global.server_cd != Elnotec.ServerCd.Release, false);

        // Without a stored callback, the config is filled but no continuation runs.
        if (s_RegistEndCallback != null)
        {
            // The continuation runs only when the caller invokes it; TitleMenu does so once its
            // three saves complete.
            s_RegistEndCallback(playerConfigData, () =>
            {
                LocalPushManager.Instance.PushInit();
                NativeAttachManager.Instance.SendPushRegistPushToken();

                // With skip_tutorial, tutorial progress is set to the opening movie stage and sent
                // through CallTutorialApi, then the short download runs and the main menu loads;
                // otherwise a download popup starts the short download followed by the tutorial.
                if (Global.skip_tutorial)
                {
                    TutorialManager.Init((int)TutorialManager.eFirstProgress.OPMovie, null, false);
                    TutorialManager.Instance.CallTutorialApi(()=>
                    {
                        StartShortDL(() => {
                            ScreenManager.FadeOut(() =>
                            {
                                UnitySceneManager.LoadScene(eScene.MainMenu);
                            });
                        });
                    });
                }
                else
                {
                    PopupManager.PopupDLStart(()=>
                   {
                       StartShortDL(StartTutorial);
                   }, DownloadManager.DLType.Short);
                }

                // These analytics calls run in the same call as the branch above, not inside its
                // callbacks.
                AppsFlyerManager.SetUserID();
                AppsFlyerManager.SetTrackEvent(AppsFlyerManager.eTrackEvent.af_accountmake);
                AppsFlyerManager.SetTrackEvent(AppsFlyerManager.eTrackEvent.af_charactormake);

                // Adjust User ID 設定
                com.adjust.sdk.AdjustEvent userIdAdEvt = new com.adjust.sdk.AdjustEvent(TextConst.GetAdjustEventToken("set_user_id"));
                userIdAdEvt.addPartnerParameter("value", Global.UserId.ToString());
                com.adjust.sdk.Adjust.trackEvent(userIdAdEvt);

                // Adjust ユーザー生成イベント設定
                userIdAdEvt = new com.adjust.sdk.AdjustEvent(TextConst.GetAdjustEventToken("account_make"));
                com.adjust.sdk.Adjust.trackEvent(userIdAdEvt);

                // Adjust キャラ作成イベント設定
                userIdAdEvt = new com.adjust.sdk.AdjustEvent(TextConst.GetAdjustEventToken("character_make"));
                com.adjust.sdk.Adjust.trackEvent(userIdAdEvt);
                FirebaseAnalytics.LogEvent("account_make");
                FirebaseAnalytics.LogEvent("character_make");
            });
        }
    }

    /// <summary>
    /// Public entry so TitleMenu's repair flow can run the private short download.
    /// </summary>
    public static void GetStartShortDL( Action onFinish )
    {
        StartShortDL( onFinish );
    }

    /// <summary>
    /// Creates a DownloadManager per call and starts a short download driven by a list request,
    /// reporting progress to the loading gauge through DLProgress.
    /// </summary>
    private static void StartShortDL( Action onFinish )
    {
        DownloadManager dlMgr = new DownloadManager();
        dlMgr.DownloadStartWithListApi
        (
            (success)=>
            {
                Debug.Log("dlMgr DownloadStartWithListApi");
                // UserLogin is not a MonoBehaviour, so the finish coroutine runs on
                // ResourceManager's instance.
                ResourceManager.Instance.StartCoroutine(DLFinishCoru(onFinish));
            },
            DLProgress,
            DownloadManager.DLType.Short
        );
    }

    private static  IEnumerator DLFinishCoru(Action onFinish)
    {
        // Clears the loading count, gauge and touch guard before the reloads below.
        ScreenManager.LoadingSubCount();
        ScreenManager.Loading.HideGauge();
        ScreenManager.touchGuardEnable = false;
        
        // Storing 1 here makes OnUserLogin and OnClickRepair skip the short download next time.
        PlayerPrefsManager.SetInt(ePlayerPrefsKey.ShortDownloading,1);
        
        SoundManager.UninstallMusic();
        SoundManager.InstallMusic();
        
        // Master data and global text are released and reloaded in that order, each awaited until
        // its load reports complete, so onFinish runs only after both.
        MasterLoadManager.DataAllRelease();
        MasterLoadManager.DataAllLoad();
        yield return new WaitUntil( ()=>MasterLoadManager.IsDataLoadComplete() );
        
        GlobalText.ClearAll();
        GlobalText.LoadAll();
        yield return new WaitUntil(()=>GlobalText.IsLoadComplete() );
        
        if (onFinish != null)
        {
            onFinish();
        }
    }

    private static void DLProgress(float progress)
    {
        ScreenManager.Loading.gaugeAmount = progress;
    }

    /// <summary>
    /// Starts the first tutorial at the opening movie stage with no dialog progress and the
    /// beginner mission flag false.
    /// </summary>
    private static void StartTutorial()
    {
        TutorialManager.Init((int)TutorialManager.eFirstProgress.OPMovie, null, false);
        TutorialManager.TutorialProcessRun(true);
    }

    /// <summary>
    /// Fetches the user's game data first, then hands the saved return id to
    /// SenkokuUtil.ConfBattleRestart with BattleRestartSuccess as its callback; the fetched result
    /// is not passed along here.
    /// </summary>
    private static void BattleRestart(uint battleComeBackID)
    {
        Hashtable hash = new Hashtable();
        hash["userID"] = Global.UserId;
        Api.Request(
            "common/getUserGameData",
            hash,
            (object result) =>
            {
                SenkokuUtil.ConfBattleRestart(battleComeBackID, BattleRestartSuccess);
            },
            null,
            true);
    }

    /// <summary>
    /// Maps the return type to a dictionary key for the Battle scene; for a PvP id the scene gets
    /// {"pvpBattleData": result}.
    /// </summary>
    private static void BattleRestartSuccess( uint battleComeBackID, object result)
    {
        string text = string.Empty;
        switch ((Configuration.eBattleReturnType)battleComeBackID)
        {
            case Configuration.eBattleReturnType.Normal:
                text = "battleData";
                break;
            case Configuration.eBattleReturnType.PvP:
                text = "pvpBattleData";
                break;
            case Configuration.eBattleReturnType.Coop:
                text = "coopBattleData";
                break;
            default:
                break;
        }

        Dictionary<string,object> dic = new Dictionary<string, object>();
        dic.Add(text, result);

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadScene( eScene.Battle, dic, true );
        });
    }
}
