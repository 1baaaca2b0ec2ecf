/*
 * Parses the top-level union battle menu data. Init reads the display type, the status and the
 * story id, copies the script names into a list, and builds three child objects (supporter info,
 * user data and union data), each from its own sub-object of the same source. The period type is
 * read last, into the enum defined by Data_UnionBattleMenuUserData. UnionBattlePeriodCheck then
 * uses only the parsed status to tell whether the event still counts as running.
 */
using System.Collections.Generic;

//ユニオンバトルメニューの一番上のデータを格納するクラス
public class Data_UnionBattleMenu : DataBase
{
    public Data_UnionBattleMenu(object obj) : base(obj) { }

    public Data_UnionBattleMenu() { }

    //-メニューデータ- document.results.data
    /// <summary>
    /// 表示するページの状態
    /// </summary>
    public enum eDispType
    {
        BEFORE_TOP = 1, //本イベント開始まで
        TOP,            //本イベント期間
    }
    /// <summary>
    /// Set from "displayType": 1 is BEFORE_TOP, 2 is TOP.
    /// </summary>
    public Data_UnionBattleMenu.eDispType DispType;
    
    /// <summary>
    /// イベントの期間（1フェーズ前か2フェーズか）
    /// </summary>
    public Data_UnionBattleMenuUserData.eEditionType EventPeriodType;
    
    /// <summary>
    /// イベント開催状況（status）
    /// </summary>
    public enum eEventStatus
    {
        STATUS_FIRST_HALF       = 10,   //前半開催中
        STATUS_FOREVER_EVENT    = 15,   //永遠の今日の為に開催中
        
        STATUS_FOREVER_EVENT_FINISH = 20,   //永遠の今日の為に終了
        
        STATUS_THANKS_EVENT         = 30,   //ありがとうのしるしに開催中
        
        STATUS_THANKS_EVENT_FINISH  = 40,   //ありがとうのしるしに終了

        STATUS_END                  = 50,   //終了後
    }
    public Data_UnionBattleMenu.eEventStatus EventStatus;

    /// <summary>
    /// イベントでダウンロードしたスクリプトを監視するためのリスト
    /// </summary>
    public List<string> EventScriptList { get; private set; }

    public uint MstStoryId { get; private set; }

    /// <summary>
    /// サポーター情報 document.results.data.eventSupporterData
    /// </summary>
    public Data_UnionBattleMenuInfo UnionBattleMenuInfo { get; private set; }

    /// <summary>
    /// ユーザーデータ
    /// </summary>
    public Data_UnionBattleMenuUserData UnionBattleMenuUserData { get; private set; }

    /// <summary>
    /// ユ二オンデータ
    /// </summary>
    public Data_UnionBattleMenuUnionData UnionBattleMenuUnionData { get; private set; }


    //--チャートを取得する編-------------------------------------

    public override void Init(object obj)
    {
        base.Init(obj);

        this.DispType = this.getValue<Data_UnionBattleMenu.eDispType>("displayType");
        this.EventStatus = this.getValue<Data_UnionBattleMenu.eEventStatus>("status");

        // The list is created anew on every Init, so it is empty rather than null when "advScript"
        // is missing. Null entries are skipped, and the rest are stored through ToString.
        this.EventScriptList = new List<string>();
        var tempScripts = this.getValue<List<object>>("advScript");
        if (tempScripts != null)
        {
            for (int i = 0; i < tempScripts.Count; i++)
            {
                if (tempScripts[i] != null)
                    this.EventScriptList.Add(tempScripts[i].ToString());
            }
        }

        this.MstStoryId = this.getValue<uint>("mstEventStoryID");

        //No.54 イベント支援キャラ情報（ユニオンバトル）
        this.UnionBattleMenuInfo = new Data_UnionBattleMenuInfo(this.getValue<object>("eventSupporterData"));

        //No.55 イベント統合用ユーザー情報（ユニオンバトル）
        this.UnionBattleMenuUserData = new Data_UnionBattleMenuUserData(this.getValue<object>("eventUserData"));

        //No.56 イベント統合用ユニオン情報（ユニオンバトル）
        this.UnionBattleMenuUnionData = new Data_UnionBattleMenuUnionData(this.getValue<object>("eventUnionData"));

        // The key is spelled "centerPriod". Its value 1 maps to BEFORE and 2 maps to AFTER.
        this.EventPeriodType = this.getValue<Data_UnionBattleMenuUserData.eEditionType>("centerPriod");
    }


    //-----------------------------------------


    //--その他---------------------------------
    /// <summary>
    /// 期間内なのか
    /// trueの時は期間内
    /// falseの時は期間外
    /// </summary>
    /// <returns></returns>
    public bool UnionBattlePeriodCheck()
    {
        // Compares raw enum values. Statuses 10 through 40 give true, and 50 or any higher number
        // gives false; for example, 40 (thanks event finished) still counts as in period.
        if ((int)EventStatus >= (int)eEventStatus.STATUS_END)
            return false;

        return true;
    }

    //-----------------------------------------
}
