/*
 * Wraps the AppsFlyer SDK for the game. Init sets the key, the currency and the app ID, and
 * SetUserID ties later events to the logged-in user. SetTrackEvent and SetTrackRichEvent send one
 * event, named after an eTrackEvent member, together with a small string dictionary. The
 * dictionary key depends on the event type, so a caller passes only the enum value and a single
 * value string.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerManager{
    /// <summary>
    /// Parameter keys for the event dictionary. Most event types use one key, and purchases use the
    /// three keys below.
    /// </summary>
    private static readonly string AF_LEVEL_DATANAME = "af_level";
    private static readonly string AF_TUTORIAL_DATANAME = "af_content_id";
    private static readonly string AF_STAGE_DATANAME = "af_stage";
    private static readonly string AF_STONE_COUNT = "af_stone";
    /// <summary>
    /// Key for every event type that has no case of its own in SetTrackRichEvent.
    /// </summary>
    private static readonly string AF_DEFAULT_DATANAME = "af_value";

    private static readonly string AF_CURRENCY = "af_currency";
    private static readonly string AF_REVENUE = "af_revenue";
    private static readonly string AF_QUANTITY = "af_quantity";


    //AppsFlyer 事件追蹤型態參數
    public enum eTrackEvent
    {
        af_level_achieved, // 玩家等級發生變化（data ：等級）
        af_patchdl, // 啟動檔案下載
        af_accountmake, //創建帳號
        af_charactormake, // 創角事件
        af_tutorial, // 一般教學事件，有裡程碑的教學項目
        af_tutorial_end, // 教程結束（整個教程完成，不代表進入遊戲）
        af_stage_archieved, // 故事模式
        af_stone_use,//使用寶石
        af_purchase, // 交易
        af_login // 每次登入紀錄
    }

    public static void Init()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        // The currency is fixed here and again in the purchase event's af_currency value, so the
        // two must change together.
        AppsFlyer.setCurrencyCode("TWD");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
    }

    public static void SetUserID()
    {
        // Reads Global.UserId at call time, so it must run after the user ID is known.
        AppsFlyer.setCustomerUserID(Global.UserId.ToString());
    }

    public static void SetTrackEvent(eTrackEvent _type ,string _eventValue = "")
    {
        // The default empty string still becomes a parameter value; for example,
        // SetTrackEvent(af_login) sends af_value with an empty string.
        SetTrackRichEvent(_type, _eventValue);
    }

    //以Key和Value的方式丟事件參數
    public static void SetTrackRichEvent(eTrackEvent _type, string _data)
    {

        Dictionary<string, string> eventValue = new Dictionary<string, string>();

        switch (_type)
        {
            case eTrackEvent.af_purchase:
                eventValue.Add(AF_CURRENCY, "TWD");
                // _data is the revenue amount as a string, and quantity is always "1", so one call
                // records one purchase.
                eventValue.Add(AF_REVENUE, _data);
                eventValue.Add(AF_QUANTITY, "1");
                break;
            case eTrackEvent.af_level_achieved:
                eventValue.Add(AF_LEVEL_DATANAME, _data);
                break;
            case eTrackEvent.af_tutorial:
                eventValue.Add(AF_TUTORIAL_DATANAME, _data);
                break;
            case eTrackEvent.af_stage_archieved:
                eventValue.Add(AF_STAGE_DATANAME, _data);
                break;
            case eTrackEvent.af_stone_use:
                eventValue.Add(AF_STONE_COUNT, _data);
                break;
            default:
                // af_patchdl, af_accountmake, af_charactormake, af_tutorial_end and af_login all
                // land here.
                eventValue.Add(AF_DEFAULT_DATANAME, _data);
                break;
        }

        // ToString gives the member name, so renaming an enum member renames the event that is
        // sent.
        AppsFlyer.trackRichEvent(_type.ToString(), eventValue);
    }
}
