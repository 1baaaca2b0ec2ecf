//----------------------------------------
//拡張用に作ったUtilクラス
//メモ：基本的に拡張メソッドを使用してみてください。
//----------------------------------------
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Static helpers that map game enums and numbers to display strings, text keys and image names.
/// They also drive the battle resume flow: ConfBattleRestart asks the user, BattleRestartRequest
/// calls the matching server path, and BattleRestartSuccess loads the battle scene with the result.
/// </summary>
public class SenkokuUtil
{
    /// <summary>
    /// レアリティ取得
    /// </summary>
    /// <param name="rarity">レアリティ</param>
    /// <returns></returns>
    public static String GetRarityText(int rarity)
    {
        String result = String.Empty;
        // Rarities 1 to 5 map to N, S, R, SR and UR; any other value, including 0 or negatives,
        // gives B.
        switch (rarity)
        {
            case 1:
                result = "N";
                break;
            case 2:
                result = "S";
                break;
            case 3:
                result = "R";
                break;
            case 4:
                result = "SR";
                break;
            case 5:
                result = "UR";
                break;
            default:
                result = "B";
                break;
        }

        return result;
    }

    /// <summary>
    /// レアリティ取得
    /// </summary>
    /// <param name="rarity">レアリティ</param>
    /// <returns></returns>
    public static String GetSmallRarityText(int rarity)
    {
        String result = String.Empty;
        // Same table in lower case, but an unknown rarity yields an empty string rather than a
        // default letter.
        switch (rarity)
        {
            case 1:
                result = "n";
                break;
            case 2:
                result = "s";
                break;
            case 3:
                result = "r";
                break;
            case 4:
                result = "sr";
                break;
            case 5:
                result = "ur";
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// 曜日の正式名称を返す
    /// </summary>
    /// <param name="dayOfWeek"></param>
    /// <returns></returns>
    public static string GetDayOfWeekLongText(DayOfWeek dayOfWeek)
    {
        // Returns exactly what GetDayOfWeekText returns.
        return GetDayOfWeekText(dayOfWeek);
    }

        /// <summary>
        /// 曜日のテキストを返す
        /// </summary>
        /// <param name="dayOfWeek"></param>
        /// <returns></returns>
    public static string GetDayOfWeekText(DayOfWeek dayOfWeek)
    {
        String result = String.Empty;
        // Each day maps to a text key. The key is then resolved through GlobalText.GetText, with
        // the Menu file id and String.Empty as the third argument.
        switch (dayOfWeek)
        {
            case DayOfWeek.Monday:
                result = "common_week_monday";
                break;
            case DayOfWeek.Tuesday:
                result = "common_week_tuesday";
                break;
            case DayOfWeek.Wednesday:
                result = "common_week_wednesday";
                break;
            case DayOfWeek.Thursday:
                result = "common_week_thursday";
                break;
            case DayOfWeek.Friday:
                result = "common_week_friday";
                break;
            case DayOfWeek.Saturday:
                result = "common_week_saturday";
                break;
            case DayOfWeek.Sunday:
                result = "common_week_sunday";
                break;
            default:
                // An out-of-range value gives an empty key, which is still passed to GlobalText.
                result = String.Empty;
                break;
        }
        return GlobalText.GetText(eTextFileId.Menu, result, String.Empty);
    }

    /// <summary>
    /// 日付を日本語表記に変換する
    /// </summary>
    /// <param name="_datetime"></param>
    /// <returns></returns>
    public static String ConvertJapanesDateTime(DateTime _datetime)
    {
        // Joins year, month and day with 年, 月 and 日 and no zero padding, so month 3 appears as 3月;
        // the time of day is dropped.
        return _datetime.Year + "年" + _datetime.Month + "月" + _datetime.Day + "日";
    }

    /// <summary>
    /// カードタイプ名を返す
    /// </summary>
    /// <param name="typeNum"></param>
    /// <returns></returns>
    public static String GetCardTypeName(int typeNum)
    {
        String resultStr = String.Empty;
        // The integer is cast to eCardType without a range check. GRAY maps to white, and any
        // value outside the four listed types logs a warning and returns an empty string.
        Configuration.eCardType type = (Configuration.eCardType)typeNum;
        switch (type)
        {
            case Configuration.eCardType.GRAY:
                resultStr = "white";
                break;
            case Configuration.eCardType.RED:
                resultStr = "red";
                break;
            case Configuration.eCardType.BLUE:
                resultStr = "blue";
                break;
            case Configuration.eCardType.GREEN:
                resultStr = "green";
                break;
            default:
                Debug.LogWarning("NO Element");
                break;
        }

        return resultStr;
    }

    /// <summary>
    /// 友達の種類に応じた画像を返す
    /// </summary>
    /// <param name="friendType"></param>
    /// <returns></returns>
    public static String GetFriendRankImgName(Configuration.eFriendType friendType)
    {
        // Mutual follow maps to the friend image; NotFollowAndFollower and any unlisted value give
        // an empty string.
        switch (friendType)
        {
            case Configuration.eFriendType.NotFollowAndFollower:
                return String.Empty;
            case Configuration.eFriendType.Follow:
                return "com_display_follow";
            case Configuration.eFriendType.Follower:
                return "com_display_followers";
            case Configuration.eFriendType.MutalFollow:
                return "com_display_friend";
        }
        return String.Empty;
    }

    /// <summary>
    /// グラスの等級ごとの画像名を返す
    /// </summary>
    /// <returns></returns>
    public static String GetSkinShipGlassImageName(int type)
    {
        String resultStr = String.Empty;
        // The integer is cast to the enum without a range check.
        Configuration.eSkinShipBottleType bottleType = (Configuration.eSkinShipBottleType)type;

        // Only the four listed bottle types have names; any other integer returns an empty string.
        switch (bottleType)
        {
            case Configuration.eSkinShipBottleType.BRONZE:
                resultStr = "bronze";
                break;
            case Configuration.eSkinShipBottleType.SILVER:
                resultStr = "silver";
                break;
            case Configuration.eSkinShipBottleType.GOLD:
                resultStr = "gold";
                break;
            case Configuration.eSkinShipBottleType.GOLDSP:
                resultStr = "goldsp";
                break;
        }
        return resultStr;
    }

    /// <summary>
    /// バトル復帰処理
    /// </summary>
    /// <param name="battleComeBackID"></param>
    ///<param name="success">復帰成功</param>
    ///<param name="failed">復帰失敗</param>
    public static void ConfBattleRestart(uint battleComeBackID, Action<uint, object> success
                                          , Func<IEnumerator> failed = null)
    {
        // The request is sent from the popup's callback, which closes the popup first and then
        // calls BattleRestartRequest.
        PopupManager.ShowMessage(
             GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_RETRY_TITLE, "-繼續戰鬥")
            ,GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_RETRY_MESSAGE, "-找到戰鬥中斷資料。\n繼續戰鬥。")
            ,(close) =>
            {
                close();

                BattleRestartRequest(battleComeBackID, success, failed);
            });
    }

    /// <summary>
    /// 戦闘再開のリクエストを行う
    /// </summary>
    /// <param name="battleComeBackID"></param>
    ///<param name="success">復帰成功</param>
    ///<param name="failed">復帰失敗</param>
    static void BattleRestartRequest(uint battleComeBackID, Action<uint, object> success
                                        , Func<IEnumerator> failed)
    {
        //IDから各パスを取得
        String path = String.Empty;
        // The comeback ID picks the server path for normal, PvP or cooperative battles; any other
        // ID leaves path empty.
        switch (battleComeBackID)
        {
            case (uint)Configuration.eBattleReturnType.Normal:
                path = "battle/battleComeback";
                break;
            case (uint)Configuration.eBattleReturnType.PvP:
                path = "pvp/battleComeback";
                break;
            case (uint)Configuration.eBattleReturnType.Coop:
                path = "eventRaid/battleComeback";
                break;
        }

        Hashtable request = new Hashtable();
        // The request carries only the user's ID.
        request["userID"] = Global.UserId;

        // On success, the same comeback ID and the response are passed to success when it is set;
        // failed is handed to Api.Request unchanged.
        Api.Request(path, request,
            (result) =>
            {
                if (success != null)
                    success(battleComeBackID, result);
            }, failed, true);
    }

    /// <summary>
    /// Its signature matches the success callback of ConfBattleRestart, so it can be passed there
    /// to resume a battle from the response.
    /// </summary>
    public static void BattleRestartSuccess(uint battleComeBackID, object result)
    {
        String battleDataStr = String.Empty;

        // The response is stored under a key that depends on the battle type, for example
        // battleData for a normal battle; an unlisted ID leaves the key empty.
        switch (battleComeBackID)
        {
            //通常戦闘
            case (uint)Configuration.eBattleReturnType.Normal:
                battleDataStr = "battleData";
                break;
            //対人戦
            case (uint)Configuration.eBattleReturnType.PvP:
                battleDataStr = "pvpBattleData";
                break;
            case (uint)Configuration.eBattleReturnType.Coop:
                battleDataStr = "coopBattleData";
                break;
        }

        // The dictionary holds a single entry: that key mapped to the raw server response.
        var paramDic = new Dictionary<String, System.Object>() { { battleDataStr, result } };
        // The battle scene is loaded from the FadeOut callback, with the dictionary as its
        // parameters.
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadScene(eScene.Battle, paramDic, true);
        });
    }

    /// <summary>
    /// フォロー状態を返す
    /// </summary>
    /// <param name="friendType"></param>
    /// <returns></returns>
    public static String GetFollowTypeImgName(int friendType)
    {
        // {0} is replaced by the follow text chosen below.
        String format = "com_display_{0}";
        String followText = "follow";
        // Unlike in GetFriendRankImgName, unmatched values, NotFollowAndFollower among them, fall
        // back to follow and give com_display_follow; MutalFollow gives com_display_friend.
        switch (friendType)
        {
            case (int)Configuration.eFriendType.MutalFollow:
                followText = "friend";
                break;
            case (int)Configuration.eFriendType.Follow:
                followText = "follow";
                break;
            case (int)Configuration.eFriendType.Follower:
                followText = "followers";
                break;
            default:
                break;
        }

        return String.Format(format, followText);
    }

    /// <summary>
    /// エリアミッションの名称を取得する
    /// </summary>
    /// <param name="mstAreaMission"></param>
    /// <returns></returns>
    public static string GetAreaMissionText(MasterAreaMission mstAreaMission)
    {
        string result = String.Empty;
        // The requirement is looked up by the mission's requirement id, converted to a string.
        var requirement = MasterAreaMissionRequirement.Get(mstAreaMission.mission_requirement_id.ToString());

        // When no requirement is found, the result is an empty string. Otherwise the 「param1」 and
        // 「param2」 placeholders in its detail text are replaced by the mission's parameter names.
        if (requirement != null)
        {
            result = requirement.quest_mission_detail.Replace("「param1」", mstAreaMission.param1_name);
            result = result.Replace("「param2」", mstAreaMission.param2_name);
        }
        return result;
    }
}
