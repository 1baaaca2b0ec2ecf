/// <summary>
/// Holds fixed display and label text as compile-time string constants, grouped under comment
/// headers that name the component each group belongs to, plus one static lookup that turns an
/// event key into a token string. Every field is a const, so its value is copied into each
/// referencing call site at compile time, and another assembly sees a changed value only after it
/// is rebuilt. Many values are composite format templates with numbered placeholders, rich-text
/// tags or \n breaks, and callers must pass arguments that match those placeholders. The class
/// keeps no state and needs no call order.
/// </summary>
public class TextConst
{
	//////////////////////////////
	// システム周り
	//////////////////////////////

	// ビルドバッチ
	public const string BUILDBATCH_1_1 = "儲存資料夾名稱";
	/// <summary>
	/// Constant names follow their group header, then a running number, then a suffix:
	/// BUILDBATCH_2_1 is the second entry of this group in the _1 series. The suffix belongs to the
	/// name only, so DEBUGMENU_1_1 and DEBUGMENU_1_2 further down are unrelated values that happen
	/// to share a running number.
	/// </summary>
	public const string BUILDBATCH_2_1 = "【開發】戰刻";
	public const string BUILDBATCH_3_1 = "【開發確認】戰刻";
	public const string BUILDBATCH_4_1 = "戰刻";
	public const string BUILDBATCH_5_1 = "【環境測試】戰刻";
	public const string BUILDBATCH_6_1 = "【開發】戰刻（檢查腳本）";
	public const string BUILDBATCH_7_1 = "【開發】戰刻（檢查合戰）";
	/// <summary>
	/// The only template in this group has a single {0} inside the fullwidth bracket, so passing
	/// 'X' to string.Format gives 【X開發確認】 followed by the rest of the value. The fullwidth brackets
	/// are ordinary characters and need no escaping; only literal curly braces would have to be
	/// doubled to survive formatting.
	/// </summary>
	public const string BUILDBATCH_8_1 = "【{0}開發確認】戰刻";

	// CriAtomSource
	public const string CRIATOMSOURCE_1_1 = "最後";

	// CriAtomEx
	public const string CRIATOMEXPLAYER_1_1 = "所有的";
	/// <summary>
	/// CRIATOMSOURCE_1_1 and CRIATOMEXPLAYER_3_1 hold the same text under two headers. Being
	/// separate constants, editing one leaves the other unchanged, so text meant to stay identical
	/// must be edited in both places.
	/// </summary>
	public const string CRIATOMEXPLAYER_2_1 = "音源資料頻道編號";
	public const string CRIATOMEXPLAYER_3_1 = "最後";

	// BattleCutInManager
	public const string BATTLECUTINMANAGER_1_1 = "玩家的攻擊";
	/// <summary>
	/// Entries here run from 1 to 14 in listed order. The number marks position only, so code that
	/// refers to these by name keeps working when a value is reworded, but renaming or renumbering
	/// one breaks every reference to it at compile time.
	/// </summary>
	public const string BATTLECUTINMANAGER_2_1 = "敵方的攻擊";
	public const string BATTLECUTINMANAGER_3_1 = "勝利";
	public const string BATTLECUTINMANAGER_4_1 = "敗北";
	public const string BATTLECUTINMANAGER_5_1 = "技能";
	public const string BATTLECUTINMANAGER_6_1 = "回復";
	public const string BATTLECUTINMANAGER_7_1 = "組合技能";
	public const string BATTLECUTINMANAGER_8_1 = "敵人出現";
	public const string BATTLECUTINMANAGER_9_1 = "頭目出現";
	public const string BATTLECUTINMANAGER_10_1 = "完全勝利";
	public const string BATTLECUTINMANAGER_11_1 = "強襲的頭目出現";
	public const string BATTLECUTINMANAGER_12_1 = "覺醒強襲的頭目出現";
	public const string BATTLECUTINMANAGER_13_1 = "PvP開始";
	public const string BATTLECUTINMANAGER_14_1 = "雙重攻擊";

	// BattleDataFactory
	public const string BATTLEDATAFACTORY_1_1 = "transform父項";
	/// <summary>
	/// Values under this header mix Chinese with words such as transform and prefab. They are plain
	/// text: nothing in this class resolves them to objects or checks that such objects exist.
	/// </summary>
	public const string BATTLEDATAFACTORY_2_1 = "生成用prefab";
	public const string BATTLEDATAFACTORY_3_1 = "生成用prefab技能的特效";

	// BattleManager
	public const string BATTLEMANAGER_1_1 = "_強襲的頭目戰";
	public const string BATTLEMANAGER_2_1 = "-繼續";
	/// <summary>
	/// Starts with a hyphen that BATTLEMANAGER_5_1 lacks; apart from that the two texts are the
	/// same. The hyphen is part of the stored value and is shown or compared with the rest, and the
	/// \n escape becomes one line-feed character, so the message renders on two lines.
	/// </summary>
	public const string BATTLEMANAGER_3_1 = "-戰刻石不足。\n是否至商店購買戰刻石？";
	public const string BATTLEMANAGER_4_1 = "延長確認";
	public const string BATTLEMANAGER_5_1 = "戰刻石不足。\n是否至商店購買戰刻石？";
	public const string BATTLEMANAGER_6_1 = "敵軍闖入";
	public const string BATTLEMANAGER_7_1 = "發生敵軍闖入事件。";
	public const string BATTLEMANAGER_8_1 = "請再次確認。";
	public const string BATTLEMANAGER_9_1 = "延長結果";
	/// <summary>
	/// One placeholder sits inside a color tag together with the unit word: string.Format with 15
	/// gives 敵軍闖入剩餘時間延長為&lt;color=red&gt;15分鐘&lt;/color&gt;。, so number and unit are both colored.
	/// The tags take effect only in a text renderer with rich text turned on; elsewhere they appear
	/// literally.
	/// </summary>
	public const string BATTLEMANAGER_10_1 = "敵軍闖入剩餘時間延長為<color=red>{0}分鐘</color>。";

	// BattleMoveEffect
	public const string BATTLEMOVEEFFECT_1_1 = "搖晃";

	// BattleResultAreaRewardPopUp
	public const string BATTLERESULTAREAREWARDPOPUP_1_1 = "--獎勵道具";
	/// <summary>
	/// The leading double dash of these values is stored text, not a comment marker, so any label
	/// built from them shows the dashes.
	/// </summary>
	public const string BATTLERESULTAREAREWARDPOPUP_2_1 = "--獎勵道具的父項";

	// BattleResultBushoItem
	public const string BATTLERESULTBUSHOITEM_1_1 = "--外部文件";
	/// <summary>
	/// The same text is stored again as BATTLERESULTREWARD_2_1 and BATTLECUTINHEAL_4_1; each header
	/// keeps its own copy.
	/// </summary>
	public const string BATTLERESULTBUSHOITEM_2_1 = "設置特效用的父物件";

	// BattleResultEvent
	public const string BATTLERESULTEVENT_1_1 = "點數彈出視窗";

	// BattleResultReward
	public const string BATTLERESULTREWARD_1_1 = "特效prefab";
	public const string BATTLERESULTREWARD_2_1 = "設置特效用的父物件";

	// BattleResultWaveEnd
	public const string BATTLERESULTWAVEEND_1_1 = "--獎勵道具";
	public const string BATTLERESULTWAVEEND_2_1 = "--獎勵道具的父項";

	// BattleCutInDoubleAttack
	public const string BATTLECUTINDOUBLEATTACK_1_1 = "眼神特寫";
	public const string BATTLECUTINDOUBLEATTACK_2_1 = "攻擊演出";

	// BattleCutInHeal
	public const string BATTLECUTINHEAL_1_1 = "文字前後";
	/// <summary>
	/// Values here carry no placeholders or markup, so they can be shown as they are without a
	/// string.Format call.
	/// </summary>
	public const string BATTLECUTINHEAL_2_1 = "操作提示";
	public const string BATTLECUTINHEAL_3_1 = "特效prefab";
	public const string BATTLECUTINHEAL_4_1 = "設置特效用的父物件";

	// BattleCutInPlayerSkill
	public const string BATTLECUTINPLAYERSKILL_1_1 = "技能共通cut-in";

	// BattleCutInUnitSkill
	public const string BATTLECUTINUNITSKILL_1_1 = "特效prefab";

	// CutInSkillSetting
	public const string CUTINSKILLSETTING_1_1 = "搖晃";
	/// <summary>
	/// CUTINSKILLSETTING_1_1 above holds the same text as BATTLEMOVEEFFECT_1_1. From here on the
	/// group's values drop any leading dashes.
	/// </summary>
	public const string CUTINSKILLSETTING_2_1 = "特效開始後Hit時的時間";
	public const string CUTINSKILLSETTING_3_1 = "畫面搖晃設定";
	public const string CUTINSKILLSETTING_4_1 = "角色icon搖晃設定（全部icon）";
	public const string CUTINSKILLSETTING_5_1 = "SE設定";
	public const string CUTINSKILLSETTING_6_1 = "演出結束時間";
	public const string CUTINSKILLSETTING_7_1 = "角色破壞時間";

	// CharaCardItem
	public const string CHARACARDITEM_1_1 = "--卡片圖像";
	/// <summary>
	/// Every entry in this group starts with a double dash, unlike the CutInSkillSetting group just
	/// above.
	/// </summary>
	public const string CHARACARDITEM_2_1 = "--空白卡片Sprite";
	public const string CHARACARDITEM_3_1 = "--外框";
	public const string CHARACARDITEM_4_1 = "--相簿標籤";
	public const string CHARACARDITEM_5_1 = "--按鈕";

	// CharaFace
	public const string CHARAFACE_1_1 = "--有眨眼的臉部編號";
	public const string CHARAFACE_2_1 = "--表情數量";
	public const string CHARAFACE_3_1 = "--立繪類型";
	public const string CHARAFACE_4_1 = "--臉部圖像";
	public const string CHARAFACE_5_1 = "--立繪遮罩物件";
	public const string CHARAFACE_6_1 = "--立繪圖像";
	/// <summary>
	/// CHARAFACE_7_1 and 8_1 are the only entries in this group without leading dashes; the
	/// difference exists in the text alone.
	/// </summary>
	public const string CHARAFACE_7_1 = "ADV時的顯示尺寸";
	public const string CHARAFACE_8_1 = "ADV時的顯示位置";

	// API
	public const string API_1_1 = "注意";
	/// <summary>
	/// API_1_2 shares running number 1 with API_1_1 and differs from it only by the suffix, so the
	/// two names are easy to swap by mistake and the compiler cannot catch a swap.
	/// </summary>
	public const string API_1_2 = "輸入伺服器位址";
	/// <summary>
	/// The \n splits this message after its first phrase, giving two lines. API_4_1 ends its first
	/// sentence with a fullwidth period before its break, and this one does not.
	/// </summary>
	public const string API_2_1 = "讀取失敗\n回到標題畫面。";
	public const string API_3_1 = "重試";
	public const string API_4_1 = "讀取失敗。\n請到通訊良好的地方再試一次。";

	// CommonObjectSingleton
	public const string COMMONOBJECTSINGLETON_1_1 = "--鏡頭";

	// Global
	public const string GLOBAL_1_1 = "{0}月{1}日";
	/// <summary>
	/// GLOBAL_1_1 above takes month then day with no padding: 3 and 15 give 3月15日, not 03月15日. This
	/// value has the same layout with digits fixed at 00 and needs no formatting.
	/// </summary>
	public const string GLOBAL_2_1 = "00月00日";
	/// <summary>
	/// GLOBAL_3_1 holds the character for zero. It stands apart from the digit run GLOBAL_11_1 to
	/// 19_1, so a digit-to-name rule that works for one to nine does not reach zero.
	/// </summary>
	public const string GLOBAL_3_1 = "零";
	/// <summary>
	/// GLOBAL_4_1 to GLOBAL_10_1 hold place units in ascending order: ten, hundred and thousand
	/// step one decimal place apart. From 万 on each unit is four places above the one before, so 億
	/// equals 万 times 万.
	/// </summary>
	public const string GLOBAL_4_1 = "十";
	public const string GLOBAL_5_1 = "百";
	public const string GLOBAL_6_1 = "千";
	public const string GLOBAL_7_1 = "万";
	public const string GLOBAL_8_1 = "億";
	public const string GLOBAL_9_1 = "兆";
	public const string GLOBAL_10_1 = "京";
	/// <summary>
	/// GLOBAL_11_1 to GLOBAL_19_1 hold the digits one to nine in order, so digit d maps to
	/// GLOBAL_(10+d)_1. For example, 7 maps to GLOBAL_17_1 and 1 maps to GLOBAL_11_1.
	/// </summary>
	public const string GLOBAL_11_1 = "一";
	public const string GLOBAL_12_1 = "二";
	public const string GLOBAL_13_1 = "三";
	public const string GLOBAL_14_1 = "四";
	public const string GLOBAL_15_1 = "五";
	public const string GLOBAL_16_1 = "六";
	public const string GLOBAL_17_1 = "七";
	public const string GLOBAL_18_1 = "八";
	public const string GLOBAL_19_1 = "九";

	// MenuLauncher
	public const string STARTUP_LAUNCHER_1_1 = "按鈕配置";
	/// <summary>
	/// Under the MenuLauncher header, the names use the STARTUP_LAUNCHER prefix instead of the
	/// header text, so a search for the header name does not find them.
	/// </summary>
	public const string STARTUP_LAUNCHER_2_1 = "按鈕（原版）";
	public const string STARTUP_LAUNCHER_3_1 = "伺服器定義";

	// DebugDownloadModifiedData
	public const string DEBUGDOWNLOADMODIFIEDDATA_1_1 = "下載中";
	public const string DEBUGDOWNLOADMODIFIEDDATA_2_1 = "請設定玩家";
	public const string DEBUGDOWNLOADMODIFIEDDATA_3_1 = "登入完畢";
	public const string DEBUGDOWNLOADMODIFIEDDATA_4_1 = "local list讀取完畢";
	/// <summary>
	/// Four templates each take one {0}. 5_1 and 6_1 differ only in the word before 類型, and so do
	/// 7_1 and 8_1, so swapping two names swaps the start and failure messages without any compile
	/// error.
	/// </summary>
	public const string DEBUGDOWNLOADMODIFIEDDATA_5_1 = "下載清單取得開始類型：{0}";
	public const string DEBUGDOWNLOADMODIFIEDDATA_6_1 = "下載清單取得失敗類型：{0}";
	public const string DEBUGDOWNLOADMODIFIEDDATA_7_1 = "下載開始類型：{0}";
	public const string DEBUGDOWNLOADMODIFIEDDATA_8_1 = "下載失敗類型：{0}";
	/// <summary>
	/// The 30 in this text is a fixed literal and has no placeholder, so changing a count limit
	/// elsewhere does not update the number shown.
	/// </summary>
	public const string DEBUGDOWNLOADMODIFIEDDATA_9_1 = "下載完畢（以下更新檔案最多到30件）";
	/// <summary>
	/// {0} comes before the \n, so the inserted text fills the first line and the fixed phrase the
	/// second. An empty argument leaves the first line blank.
	/// </summary>
	public const string DEBUGDOWNLOADMODIFIEDDATA_10_1 = "{0}\n無更新對象";

	// DebugMenu
	public const string DEBUGMENU_1_1 = "--選單按鈕（原物件）";
	public const string DEBUGMENU_2_1 = "--選單顯示區";
	/// <summary>
	/// Ends with a fullwidth colon, which is part of the stored value, so anything concatenated
	/// after it follows the colon directly with no space.
	/// </summary>
	public const string DEBUGMENU_3_1 = "跳過教學：";
	public const string DEBUGMENU_4_1 = "參考內部來源";
	public const string DEBUGMENU_5_1 = "僅劇本參考內部來源";
	public const string DEBUGMENU_6_1 = "參考外部來源";

	// DebugServerCDSelection
	public const string DEBUGSERVERCDSELECTION_1_1 = "下拉式選單";
	/// <summary>
	/// Values from here to the next header carry no dashes, unlike the DebugMenu entries above.
	/// </summary>
	public const string DEBUGSERVERCDSELECTION_2_1 = "連線一覽";

	// DEBUG_ADVCheck
	public const string DEBUG_ADVCHECK_1_1 = "主線劇情";
	public const string DEBUG_ADVCHECK_2_1 = "卡片劇情";
	public const string DEBUG_ADVCHECK_3_1 = "活動劇情";
	public const string DEBUG_ADVCHECK_4_1 = "背叛劇情";
	public const string DEBUG_ADVCHECK_5_1 = "交流";
	public const string DEBUG_ADVCHECK_6_1 = "覺醒";
	public const string DEBUG_ADVCHECK_7_1 = "其他";

	// TestBattle
	public const string TESTBATTLE_1_1 = "TEST技能特效";

	// DownloadMenu
	public const string DOWNLOADMENU_1_1 = "--DL進度記述";
	public const string DOWNLOADMENU_2_1 = "--DL進度條";
	public const string DOWNLOADMENU_3_1 = "--DL時的文字";
	public const string DOWNLOADMENU_4_1 = "--介紹角色的tips prefab";
	public const string DOWNLOADMENU_5_1 = "--介紹提示的tips prefab";
	public const string DOWNLOADMENU_6_1 = "--tips page的父項";
	public const string DOWNLOADMENU_7_1 = "--root物件";
	public const string DOWNLOADMENU_8_1 = "資料下載中";

	// DownloadOperator
	public const string DOWNLOADOPERATOR_1_1 = "注意";
	/// <summary>
	/// Three \n escapes, two of them adjacent, make four lines with an empty second line between
	/// the first sentence and the instruction.
	/// </summary>
	public const string DOWNLOADOPERATOR_2_1 = "可用空間不足。\n\n如果想繼續下載，請您確保有足夠的可用空間後\n點擊重試。";
	public const string DOWNLOADOPERATOR_3_1 = "重試";

	// DownloadScene
	public const string DOWNLOADSCENE_1_1 = "--DL畫面";

	// GachaBtnItem
	public const string GACHABTNITEM_1_1 = "張";
	public const string GACHABTNITEM_2_1 = "販售";
	/// <summary>
	/// These three short values have no placeholder; any count shown beside them must be
	/// concatenated by the caller.
	/// </summary>
	public const string GACHABTNITEM_3_1 = "本日額度";

	// GachaScoutListItem
	public const string GACHASCOUTLISTITEM_1_1 = "已持有這張卡片，確定嗎？";

	// Handle
	public const string HANDLE_1_1 = "沒出現2！";
	/// <summary>
	/// Ends with a fullwidth period, while HANDLE_1_1 above ends with a fullwidth exclamation mark;
	/// both are plain text.
	/// </summary>
	public const string HANDLE_2_1 = "已在使用。";

	// DebugManager
	public const string DEBUGMANAGER_1_1 = "無此指令。";

	// Server
	public const string SERVER_1_1 = "讀取失敗。\n要中斷執行回到標題畫面嗎？\n[ff0000]※若選擇中斷\n已消秏的AP及BP不會返還。\n若為召喚中，則不會只消秏\nline礦石。[-]\n\n若一直連線失敗，\n請洽詢代理商。";
	/// <summary>
	/// SERVER_1_1 above colors part of its text with a [ff0000] … [-] bracket pair instead of the
	/// angle-bracket color tags used elsewhere in this class, so that part shows in color only
	/// where the renderer reads the bracket syntax. It also holds ten \n breaks, two of them
	/// adjacent.
	/// </summary>
	public const string SERVER_2_1 = "回到標題畫面";
	public const string SERVER_3_1 = "讀取失敗。\n請在通訊良好的地方重試，\n或洽詢代理商。";
	public const string SERVER_4_1 = "聯絡方式";
	/// <summary>
	/// 注意 and 重試 repeat values stored under API, DownloadOperator and other headers; each header
	/// owns a separate constant, so changing the wording everywhere means editing every copy.
	/// </summary>
	public const string SERVER_5_1 = "注意";
	public const string SERVER_6_1 = "重試";

	// MenuMain
	public const string MAINMENU_1_1 = "--主選單按鈕群組";
	public const string MAINMENU_2_1 = "--通知按鈕群組";
	public const string MAINMENU_3_1 = "--顯示的領隊武將組";
	public const string MAINMENU_4_1 = "--Banner頁面";
	public const string MAINMENU_5_1 = "--Banner RectTransform";
	public const string MAINMENU_6_1 = "--宣傳Banner RectTransform";
	public const string MAINMENU_7_1 = "--主選單按鈕的特效生成元件";
	public const string MAINMENU_8_1 = "--切換任務按鈕用";
	public const string MAINMENU_9_1 = "--任務按鈕徽章物件";
	public const string MAINMENU_10_1 = "--任務按鈕徽章數量";
	public const string MAINMENU_11_1 = "--未領取禮物icon";
	public const string MAINMENU_12_1 = "--通知icon";
	public const string MAINMENU_13_1 = "--據點標頭";
	public const string MAINMENU_14_1 = "--上段Banner清單";
	public const string MAINMENU_15_1 = "--下段Banner清單";
	public const string MAINMENU_16_1 = "--背景";
	public const string MAINMENU_17_1 = "--下段Banner配置";
	public const string MAINMENU_18_1 = "--故事icon";
	public const string MAINMENU_19_1 = "--交流icon";

	// MainMenuCommanderSet
	public const string MAINMENUCOMMANDERSET_1_1 = "明明今天休假，妳起得還真早。";
	public const string MAINMENUCOMMANDERSET_2_1 = "還露出這麼複雜的表情。";
	public const string MAINMENUCOMMANDERSET_3_1 = "到底發生了什麼事？";
	/// <summary>
	/// Same value as STORYCOMTEXT_1_1; a change meant for both must be made twice. The angle
	/// brackets are stored characters, not a format placeholder, so string.Format leaves them
	/// unchanged.
	/// </summary>
	public const string MAINMENUCOMMANDERSET_4_1 = "<主人公>";

	// MissionItemBeginner
	public const string MISSIONITEMBEGINNER_1_1 = "--任務內容";
	public const string MISSIONITEMBEGINNER_2_1 = "--獎勵名稱";
	public const string MISSIONITEMBEGINNER_3_1 = "--獎勵數量";
	public const string MISSIONITEMBEGINNER_4_1 = "--獎勵圖像";
	public const string MISSIONITEMBEGINNER_5_1 = "--不可選擇的圖像";
	public const string MISSIONITEMBEGINNER_6_1 = "--領取按鈕";
	public const string MISSIONITEMBEGINNER_7_1 = "--結束";

	// MissionItemDaily
	public const string MISSIONITEMDAILY_1_1 = "--任務內容";
	public const string MISSIONITEMDAILY_2_1 = "--獎勵文字";
	public const string MISSIONITEMDAILY_3_1 = "--顯示獎勵用";
	public const string MISSIONITEMDAILY_4_1 = "--領取按鈕";
	public const string MISSIONITEMDAILY_5_1 = "--切換領取按鈕用";
	public const string MISSIONITEMDAILY_6_1 = "--達成率數值";
	public const string MISSIONITEMDAILY_7_1 = "--達成進度條";

	// MissionMenuBase
	public const string MISSIONMENUBASE_1_1 = "任務達成";

	// MissionMenuBeginner
	public const string MISSIONMENUBEGINNER_1_1 = "--任務項目路徑物件";
	/// <summary>
	/// MISSIONMENUBEGINNER_1_1 above holds the same text as MISSIONMENUDAILY_1_1; the two are
	/// independent constants.
	/// </summary>
	public const string MISSIONMENUBEGINNER_2_1 = "--完成獎勵按鈕";
	public const string MISSIONMENUBEGINNER_3_1 = "--背景圖像";

	// MissionMenuDaily
	public const string MISSIONMENUDAILY_1_1 = "--任務項目路徑物件";
	public const string MISSIONMENUDAILY_2_1 = "--任務項目prefab";
	public const string MISSIONMENUDAILY_3_1 = "--切換全部領取按鈕用";

	// UIPrefabCommon
	public const string COMMONUI_1_1 = "--父物件";
	public const string COMMONUI_2_1 = "--按鈕群組";
	public const string COMMONUI_3_1 = "--BP物件";
	public const string COMMONUI_4_1 = "--BP條";
	public const string COMMONUI_5_1 = "--追加BP條";
	public const string COMMONUI_6_1 = "--BP數量文字（分母部分）";
	/// <summary>
	/// The denominator label is numbered before the numerator label, so the running numbers follow
	/// list order, not the order in which the two parts of a count are read.
	/// </summary>
	public const string COMMONUI_7_1 = "--BP數量文字（分子部分）";
	public const string COMMONUI_8_1 = "--BP回復時間";
	/// <summary>
	/// COMMONUI_9_1 and COMMONUI_10_1 start with one hyphen while their neighbours start with two;
	/// the difference exists only in the stored text.
	/// </summary>
	public const string COMMONUI_9_1 = "-SP物件";
	public const string COMMONUI_10_1 = "-SP回復時間";
	public const string COMMONUI_11_1 = "--石頭物件";
	public const string COMMONUI_12_1 = "--鑰匙物件";
	public const string COMMONUI_13_1 = "--鑰匙數量";
	public const string COMMONUI_14_1 = "--魔石數量";
	public const string COMMONUI_15_1 = "--右上方的選單名稱";
	public const string COMMONUI_16_1 = "--右上方的選單icon";
	public const string COMMONUI_17_1 = "--圖表";
	public const string COMMONUI_18_1 = "--SP條";
	public const string COMMONUI_19_1 = "--魔結晶道具";
	/// <summary>
	/// --tap guard is stored again as POPUPBASE_5_1; the English words are part of the value like
	/// the Chinese ones elsewhere.
	/// </summary>
	public const string COMMONUI_20_1 = "--tap guard";
	public const string COMMONUI_21_1 = "--標頭";
	public const string COMMONUI_22_1 = "--首頁";
	public const string COMMONUI_23_1 = "--轉蛋點數";
	public const string COMMONUI_24_1 = "--轉蛋點數文字";
	/// <summary>
	/// The four counter labels differ only in the digit before 數量標籤. Each running number is that
	/// digit plus 24: COMMONUI_25_1 holds 1 and COMMONUI_28_1 holds 4.
	/// </summary>
	public const string COMMONUI_25_1 = "--魔結晶1數量標籤";
	public const string COMMONUI_26_1 = "--魔結晶2數量標籤";
	public const string COMMONUI_27_1 = "--魔結晶3數量標籤";
	public const string COMMONUI_28_1 = "--魔結晶4數量標籤";
	public const string COMMONUI_29_1 = "--顯示於最上層用的位置";

	// TutorialManager
	public const string TUTORIALMANAGER_1_1 = "--強調按鈕的特效";
	public const string TUTORIALMANAGER_2_1 = "--DL畫面prefab";
	public const string TUTORIALMANAGER_3_1 = "進度名稱_流水號";

	// UnitySceneManager
	public const string UNITYSCENEMANAGER_1_1 = "--父物件";

	// AlbumCharaCardSelect
	public const string ALBUMCHARACARDSELECT_1_1 = "--卡片清單管理";

	// AlbumCharaItem
	public const string ALBUMCHARAITEM_1_1 = "--武將名稱";
	public const string ALBUMCHARAITEM_2_1 = "--立繪";

	// AlbumCharaRoll
	public const string ALBUMCHARAROLL_1_1 = "--捲動元件";
	public const string ALBUMCHARAROLL_2_1 = "--root物件";
	public const string ALBUMCHARAROLL_3_1 = "--家紋";
	public const string ALBUMCHARAROLL_4_1 = "--下方的層次";
	public const string ALBUMCHARAROLL_5_1 = "--家紋圖表";
	public const string ALBUMCHARAROLL_6_1 = "--左向箭頭";
	public const string ALBUMCHARAROLL_7_1 = "--右向箭頭";
	public const string ALBUMCHARAROLL_8_1 = "--未顯示物件";

	// AlbumCharaSelect
	public const string ALBUMCHARASELECT_1_1 = "--捲動武將功能";

	// MenuUnionSelect
	public const string MENUUNIONSELECT_1_1 = "--軍勢頁面表格";
	public const string MENUUNIONSELECT_2_1 = "--軍勢icon按鈕群組";
	public const string MENUUNIONSELECT_3_1 = "--軍勢頁面";
	public const string MENUUNIONSELECT_4_1 = "--軍勢icon";
	public const string MENUUNIONSELECT_5_1 = "--層次";
	public const string MENUUNIONSELECT_6_1 = "--家紋";
	public const string MENUUNIONSELECT_7_1 = "--文字圖像";
	public const string MENUUNIONSELECT_8_1 = "--圖表";
	public const string MENUUNIONSELECT_9_1 = "--頁尾軍勢代表色";
    /// <summary>
    /// These two lines are indented with spaces while the rest of the class uses tabs. Indentation
    /// has no effect on the values.
    /// </summary>
    public const string MENUUNIONSELECT_10_1 = "--活動用背景";
    /// <summary>
    /// 活動 is stored again as UNIONBATTLEMAINMENU_37_1; the two do not share storage in source.
    /// </summary>
    public const string MENUUNIONSELECT_11_1 = "活動";

	// MenuUnionSelectItem
	public const string MENUUNIONSELECTITEM_1_1 = "--鍵盤圖像";
	public const string MENUUNIONSELECTITEM_2_1 = "--軍勢名稱";
	public const string MENUUNIONSELECTITEM_3_1 = "--軍勢說明";
	public const string MENUUNIONSELECTITEM_4_1 = "--選擇確定按鈕文字";
	public const string MENUUNIONSELECTITEM_5_1 = "--角色路徑";
	/// <summary>
	/// One placeholder comes before a size tag: 'X' gives X&lt;size=30&gt;軍&lt;/size&gt;. Only the
	/// trailing character is resized, and the inserted text keeps the surrounding size.
	/// </summary>
	public const string MENUUNIONSELECTITEM_6_1 = "{0}<size=30>軍</size>";
	public const string MENUUNIONSELECTITEM_7_1 = "留下";
	public const string MENUUNIONSELECTITEM_8_1 = "遷移";

	// MenuBannerList
	public const string MENUBANNERLIST_1_1 = "---Banner產生處";

	// BattleCardDeck
	public const string BATTLECARDDECK_1_1 = "綜合能力";
	/// <summary>
	/// The placeholder follows the word with no space, so formatting with 2 gives 部隊2.
	/// BATTLECARDDECK_1_1 above holds the same text as PVPINFOWINDOW_1_1 and PVPLISTITEM_1_1.
	/// </summary>
	public const string BATTLECARDDECK_2_1 = "部隊{0}";
	public const string BATTLECARDDECK_3_1 = "--卡片縮圖的父項";

	// BattleCardThum
	public const string BATTLECARDTHUM_1_1 = "--卡片縮圖";
	public const string BATTLECARDTHUM_2_1 = "--卡片外框";
	public const string BATTLECARDTHUM_3_1 = "--卡片背景";
	public const string BATTLECARDTHUM_4_1 = "--卡片屬性類型";
	public const string BATTLECARDTHUM_5_1 = "--卡片等級";
	public const string BATTLECARDTHUM_6_1 = "--卡片稀有度icon";
	public const string BATTLECARDTHUM_7_1 = "--卡片圖表";
	public const string BATTLECARDTHUM_8_1 = "--新的圖表";
	public const string BATTLECARDTHUM_9_1 = "--長按元件";
	public const string BATTLECARDTHUM_10_1 = "--捲動用長按元件";
	public const string BATTLECARDTHUM_11_1 = "--特攻用icon";

	// BattleDeck
	public const string BATTLEDECK_1_1 = "--顯示類型";
	public const string BATTLEDECK_2_1 = "--部隊產生地點";
	public const string BATTLEDECK_3_1 = "--捲動部隊";
	public const string BATTLEDECK_4_1 = "--檢查滑動範圍用";

	// BattleSelectGroup
	public const string BATTLESELECTGROUP_1_1 = "----舞台相關";
	/// <summary>
	/// BATTLESELECTGROUP_1_1 above and 5_1 below start with four dashes while the entries beside
	/// them use two. The extra dashes are stored text, visible wherever the value is shown.
	/// </summary>
	public const string BATTLESELECTGROUP_2_1 = "--舞台按鈕管理用";
	public const string BATTLESELECTGROUP_3_1 = "--捲動功能";
	public const string BATTLESELECTGROUP_4_1 = "--舞台項目";
	public const string BATTLESELECTGROUP_5_1 = "----任務相關";
	public const string BATTLESELECTGROUP_6_1 = "--任務管理用";
	/// <summary>
	/// From BATTLESELECTGROUP_7_1 on, the values drop the leading dashes used by the rest of this
	/// group.
	/// </summary>
	public const string BATTLESELECTGROUP_7_1 = "任務選擇群組";
	public const string BATTLESELECTGROUP_8_1 = "圖表";

	// MenuStageBattleSelect
	public const string MENUSTAGEBATTLESELECT_1_1 = "--強襲的頭目出現中按鈕";
	public const string MENUSTAGEBATTLESELECT_2_1 = "選擇戰鬥";
	public const string MENUSTAGEBATTLESELECT_3_1 = "注意";
	/// <summary>
	/// The \n splits the notice into two lines after the first comma.
	/// </summary>
	public const string MENUSTAGEBATTLESELECT_4_1 = "無此任務，\n請重新進入。";

	// PopUpTroopSelect
	public const string POPUPTROOPSELECT_1_1 = "--牌組顯示的父項";
	public const string POPUPTROOPSELECT_2_1 = "--任務標題";
	public const string POPUPTROOPSELECT_3_1 = "--任務詳細按鈕文字";
	public const string POPUPTROOPSELECT_4_1 = "--通關獎勵標題";
	public const string POPUPTROOPSELECT_5_1 = "--顯示獎勵";
	public const string POPUPTROOPSELECT_6_1 = "--顯示獎勵的父項";
	public const string POPUPTROOPSELECT_7_1 = "--消耗BP";
	public const string POPUPTROOPSELECT_8_1 = "--地區名稱";
	public const string POPUPTROOPSELECT_9_1 = "--牌組";
	public const string POPUPTROOPSELECT_10_1 = "--下方各點";

	// MenuPvPBattleConfirm
	public const string MENUPVPBATTLECONFIRM_1_1 = "確認畫面路徑";
	public const string MENUPVPBATTLECONFIRM_2_1 = "選單按鈕";
	public const string MENUPVPBATTLECONFIRM_3_1 = "--開始按鈕（文字）";
	public const string MENUPVPBATTLECONFIRM_4_1 = "確認玩家資訊";
	public const string MENUPVPBATTLECONFIRM_5_1 = "確認對戰對手資訊";
	/// <summary>
	/// Values in this group are mixed: 3_1 starts with dashes and the others do not. Code comparing
	/// labels must match the exact stored text, dashes included.
	/// </summary>
	public const string MENUPVPBATTLECONFIRM_6_1 = "元件配置prefab";
	public const string MENUPVPBATTLECONFIRM_7_1 = "特效（玩家）";
	public const string MENUPVPBATTLECONFIRM_8_1 = "鼓聲特效（對戰對手）";

	// MenuPvPBattleSelect
	public const string MENUPVPBATTLESELECT_1_1 = "--敵方出現地點";
	public const string MENUPVPBATTLESELECT_2_1 = "--敵方顯示物體";
	public const string MENUPVPBATTLESELECT_3_1 = "--玩家牌組";
	public const string MENUPVPBATTLESELECT_4_1 = "--角色顯示";
	public const string MENUPVPBATTLESELECT_5_1 = "--牌組顯示的icon";
	public const string MENUPVPBATTLESELECT_6_1 = "--部隊編制按鈕文字";

	// PvPCardDrum
	public const string PVPCARDDRUM_1_1 = "切換頁面按鈕";
	public const string PVPCARDDRUM_2_1 = "置頂顯示CanvasTransform";

	// PvPConfirmContent
	public const string PVPCONFIRMCONTENT_1_1 = "卡片prefab";
	public const string PVPCONFIRMCONTENT_2_1 = "卡片群組";
	public const string PVPCONFIRMCONTENT_3_1 = "資訊視窗";
	public const string PVPCONFIRMCONTENT_4_1 = "卡片確認鼓聲";

	// PvPInfoWindow
	public const string PVPINFOWINDOW_1_1 = "綜合能力";

	// PvPListItem
	public const string PVPLISTITEM_1_1 = "綜合能力";
	public const string PVPLISTITEM_2_1 = "--圖表";
	public const string PVPLISTITEM_3_1 = "--icon";
	/// <summary>
	/// The English words in these values are stored as written, lowercase included; a
	/// case-sensitive comparison does not match other casings.
	/// </summary>
	public const string PVPLISTITEM_4_1 = "--icon trance";
	public const string PVPLISTITEM_5_1 = "--玩家名稱";
	public const string PVPLISTITEM_6_1 = "--Rank數值";
	public const string PVPLISTITEM_7_1 = "--綜合能力文字";
	public const string PVPLISTITEM_8_1 = "--綜合能力數值";
	public const string PVPLISTITEM_9_1 = "--勝負";
	public const string PVPLISTITEM_10_1 = "分割線";
	public const string PVPLISTITEM_11_1 = "按鈕";

	// QuestSelectGroup
	public const string QUESTSELECTGROUP_1_1 = "--管理按鈕用";
	public const string QUESTSELECTGROUP_2_1 = "--調整alpha用";
	public const string QUESTSELECTGROUP_3_1 = "圖表";

	// StageSelectItem
	public const string STAGESELECTITEM_1_1 = "--舞台的名稱";
	public const string STAGESELECTITEM_2_1 = "--按鈕管理元件";
	public const string STAGESELECTITEM_3_1 = "--按鈕背景";
	public const string STAGESELECTITEM_4_1 = "--剩餘時間物件";
	public const string STAGESELECTITEM_5_1 = "--剩餘時間標籤";
	/// <summary>
	/// Only the number is resized: 45 gives 剩餘&lt;size=28&gt;45&lt;/size&gt;分鐘. {0} uses the
	/// argument's default text form, so a value of 4.5 shows as 4.5 and is not rounded.
	/// </summary>
	public const string STAGESELECTITEM_6_1 = "剩餘<size=28>{0}</size>分鐘";

	// TroopItem2
	public const string TROOPITEM2_1_1 = "部隊編制";
	public const string TROOPITEM2_2_1 = "推薦編制";
	public const string TROOPITEM2_3_1 = "--標題";
	public const string TROOPITEM2_4_1 = "--角色編制按鈕文字";
	public const string TROOPITEM2_5_1 = "--推薦編制按鈕文字";

	// Boot
	public const string BOOT_1_1 = "已刪除DL檔案，\n請回到標題畫面修復檔案。";

	// MenuCoopMain
	public const string MENUCOOPMAIN_1_1 = "--活動主要圖像";
	public const string MENUCOOPMAIN_2_1 = "--個人排名類";
	public const string MENUCOOPMAIN_3_1 = "--獎勵類";
	public const string MENUCOOPMAIN_4_1 = "--活動時間";
	public const string MENUCOOPMAIN_5_1 = "--Banner資訊";
	public const string MENUCOOPMAIN_6_1 = "--頭目按鈕";
	public const string MENUCOOPMAIN_7_1 = "--任務按鈕";
	public const string MENUCOOPMAIN_8_1 = "--劇情按鈕";

	// MenuCoopRaid
	public const string MENUCOOPRAID_1_1 = "--頭目圖像";
	public const string MENUCOOPRAID_2_1 = "--頭目屬性icon";
	public const string MENUCOOPRAID_3_1 = "--頭目演出";
	public const string MENUCOOPRAID_4_1 = "--逃亡時間";
	public const string MENUCOOPRAID_5_1 = "--逃亡文字";
	public const string MENUCOOPRAID_6_1 = "--等級";
	public const string MENUCOOPRAID_7_1 = "--名稱";
	public const string MENUCOOPRAID_8_1 = "--HP條";
	public const string MENUCOOPRAID_9_1 = "--攻略資訊";
	public const string MENUCOOPRAID_10_1 = "--牌組初始化";
	public const string MENUCOOPRAID_11_1 = "--下方各點";
	public const string MENUCOOPRAID_12_1 = "--屬性icon圖像";
	/// <summary>
	/// The entries of this group run without gaps from 1 to 13, so a new entry would take 14.
	/// </summary>
	public const string MENUCOOPRAID_13_1 = "--特別頭目顯示路徑";

	// MenuEventRewardListBase
	public const string MENUEVENTREWARDLISTBASE_1_1 = "--期間標籤";
	public const string MENUEVENTREWARDLISTBASE_2_1 = "--無獎勵時的文字";

	// MenuEventSelect
	public const string MENUEVENTSELECT_1_1 = "--活動一覽";
	public const string MENUEVENTSELECT_2_1 = "--排序icon";
	public const string MENUEVENTSELECT_3_1 = "--無顯示項目時的文字";

	// MenuUnionBattleRewardList
	public const string MENUUNIONBATTLEREWARDLIST_1_1 = "道具清單";
	public const string MENUUNIONBATTLEREWARDLIST_2_1 = "排名表道具";
	public const string MENUUNIONBATTLEREWARDLIST_3_1 = "點數獎勵清單道具";
	public const string MENUUNIONBATTLEREWARDLIST_4_1 = "標籤切換按鈕";
	public const string MENUUNIONBATTLEREWARDLIST_5_1 = "全部領取按鈕";
	/// <summary>
	/// Values in this group carry no dashes, unlike the MenuEventSelect group above.
	/// </summary>
	public const string MENUUNIONBATTLEREWARDLIST_6_1 = "全部領取按鈕圖像";
	public const string MENUUNIONBATTLEREWARDLIST_7_1 = "全部領取按鈕文字圖像";
	public const string MENUUNIONBATTLEREWARDLIST_8_1 = "圖表";

	// MenuButtonGroup
	public const string MENUBUTTONGROUP_1_1 = "--是否包含非執行中的物件";

	// MenuMovie
	public const string MENUMOVIE_1_1 = "CRI播放功能";
	public const string MENUMOVIE_2_1 = "預設動畫名稱";

	// PagePointerSwitch
	public const string PAGEPOINTERSWITCH_1_1 = "--PagingGrid元件";
	public const string PAGEPOINTERSWITCH_2_1 = "--ON的時候的Sprite";
	public const string PAGEPOINTERSWITCH_3_1 = "--OFF的時候的Sprite";

	// FilterButtonItem
	public const string FILTERBUTTONITEM_1_1 = "--按鈕文字";
	public const string FILTERBUTTONITEM_2_1 = "--按鈕內容";

	// PopUpADVReward
	public const string POPUPADVREWARD_1_1 = "--獎勵道具";
	public const string POPUPADVREWARD_2_1 = "--獎勵道具的父項";
	public const string POPUPADVREWARD_3_1 = "--文字";

	// PopUpAlert
	public const string POPUPALERT_1_1 = "--本文";
	public const string POPUPALERT_2_1 = "--按鈕表格";
	/// <summary>
	/// POPUPALERT_1_1 to 9_1 hold the same texts as POPUPMULTISELECT_1_1 to 9_1, one for one; the
	/// groups are copied, not shared.
	/// </summary>
	public const string POPUPALERT_3_1 = "--按鈕表格Trans";
	public const string POPUPALERT_4_1 = "--原版按鈕";
	public const string POPUPALERT_5_1 = "--按鈕Rect";
	public const string POPUPALERT_6_1 = "--Yes按鈕";
	public const string POPUPALERT_7_1 = "--No按鈕";
	public const string POPUPALERT_8_1 = "--捲動軸";
	public const string POPUPALERT_9_1 = "--捲動軸SE";

	// PopUpAreaDetail
	public const string POPUPAREADETAIL_1_1 = "--獎勵道具";
	public const string POPUPAREADETAIL_2_1 = "--獎勵道具的父項";

	// PopUpAutoUnitEdit
	public const string POPUPAUTOUNITEDIT_1_1 = "--重視的軍勢按鈕管理";
	public const string POPUPAUTOUNITEDIT_2_1 = "--重視的屬性按鈕管理";
	public const string POPUPAUTOUNITEDIT_3_1 = "--軍勢按鈕";
	public const string POPUPAUTOUNITEDIT_4_1 = "--軍勢按鈕父項";

	// PopUpBase
	public const string POPUPBASE_1_1 = "--父物件";
	/// <summary>
	/// --canvas群組 keeps lowercase canvas, unlike other entries that write Canvas with a capital;
	/// the case is part of the value.
	/// </summary>
	public const string POPUPBASE_2_1 = "--canvas群組";
	public const string POPUPBASE_3_1 = "--按鈕輸入管理";
	public const string POPUPBASE_4_1 = "--標頭文字";
	public const string POPUPBASE_5_1 = "--tap guard";
	public const string POPUPBASE_6_1 = "--觸控螢幕物件";

	// PopUpBattleContinue
	public const string POPUPBATTLECONTINUE_1_1 = "--說明文字2下方文字";
	/// <summary>
	/// Takes the count before the arrow as {0} and the count after as {1}, with only the second
	/// colored: 10 and 7 give …：10個→&lt;color=#ff3c3c&gt;7個&lt;/color&gt;. Passing the numbers in
	/// the other order swaps them on screen with no error.
	/// </summary>
	public const string POPUPBATTLECONTINUE_2_1 = "-要消耗持有的戰刻石繼續嗎？\n持有戰刻石：{0}個→<color=#ff3c3c>{1}個</color>";
	/// <summary>
	/// Same opening as POPUPBATTLECONTINUE_2_1 with one placeholder and no arrow. string.Format
	/// ignores extra arguments, so the same two-argument call works for both templates.
	/// </summary>
	public const string POPUPBATTLECONTINUE_3_1 = "-要消耗持有的戰刻石繼續嗎？\n持有戰刻石：{0}個";
	/// <summary>
	/// Like the messages above it, this text starts with a single hyphen that is displayed along
	/// with the sentence.
	/// </summary>
	public const string POPUPBATTLECONTINUE_4_1 = "-將會失去目前獲得的下述獎勵。";

	// PopUpBattleRetireConf
	public const string POPUPBATTLERETIRECONF_1_1 = "--說明文字";
	public const string POPUPBATTLERETIRECONF_2_1 = "--獎勵道具";
	public const string POPUPBATTLERETIRECONF_3_1 = "--獎勵道具的父項";
	public const string POPUPBATTLERETIRECONF_4_1 = "-要從戰鬥中撤退嗎？\n將會失去目前獲得的獎勵。";
	/// <summary>
	/// POPUPBATTLERETIRECONF_5_1 equals the first line of 4_1 without the \n and the second
	/// sentence. Being separate constants, rewording one does not update the other.
	/// </summary>
	public const string POPUPBATTLERETIRECONF_5_1 = "-要從戰鬥中撤退嗎？";

	// PopUpBuyItemPack
	public const string POPUPBUYITEMPACK_1_1 = "購買道具包";
	public const string POPUPBUYITEMPACK_2_1 = "確定購買嗎？";
	/// <summary>
	/// Holds two \n breaks and a color tag that covers the whole last line, including the leading ※
	/// and the closing fullwidth period.
	/// </summary>
	public const string POPUPBUYITEMPACK_3_1 = "已領取道具。\n會直接獲得以下道具。\n<color=#ff3c3c>※若超過持有上限，則會送到禮物盒中。</color>";
	public const string POPUPBUYITEMPACK_4_1 = "已達購買上限，無法購買。";
	/// <summary>
	/// 購買{0}個 with 3 gives 購買3個.
	/// </summary>
	public const string POPUPBUYITEMPACK_5_1 = "購買{0}個";
	/// <summary>
	/// Placeholders appear out of order, as {1}, {0} and {2}: string.Format(value, "X", 5, "Y")
	/// gives 要使用5個X購買Y嗎？. Fewer than three arguments makes string.Format throw a FormatException.
	/// </summary>
	public const string POPUPBUYITEMPACK_6_1 = "要使用{1}個{0}購買{2}嗎？";
	public const string POPUPBUYITEMPACK_7_1 = "--道具包圖像";
	public const string POPUPBUYITEMPACK_8_1 = "--彈出視窗標籤";
	public const string POPUPBUYITEMPACK_9_1 = "--按鈕標籤";

	// PopUpCardFilter
	public const string POPUPCARDFILTER_1_1 = "--重視的軍勢按鈕管理";
	public const string POPUPCARDFILTER_2_1 = "--重視的屬性按鈕管理";
	public const string POPUPCARDFILTER_3_1 = "--軍勢按鈕";
	public const string POPUPCARDFILTER_4_1 = "--軍勢按鈕父項";

	// PopUpCharaFilter
	public const string POPUPCHARAFILTER_1_1 = "--重視的軍勢按鈕管理";
	public const string POPUPCHARAFILTER_2_1 = "--軍勢按鈕";
	public const string POPUPCHARAFILTER_3_1 = "--軍勢按鈕父項";

	// PopUpCheckList
	public const string POPUPCHECKLIST_1_1 = "--上方說明文";
	public const string POPUPCHECKLIST_2_1 = "--下方說明文";
	public const string POPUPCHECKLIST_3_1 = "--清單文字";

	// PopUpCommonConsumeConfirm
	public const string POPUPCOMMONCONSUMECONFIRM_1_1 = "<size=30>使用</size>{0}<size=20>個</size>";
	/// <summary>
	/// The size tags shrink the words around the count while {0} keeps the default size: 5 gives
	/// &lt;size=30&gt;使用&lt;/size&gt;5&lt;size=20&gt;個&lt;/size&gt;.
	/// </summary>
	public const string POPUPCOMMONCONSUMECONFIRM_2_1 = "{0}不足。\n要至商店購買{0}嗎？";
	/// <summary>
	/// {0} appears twice, so one argument fills both spots: 'X' gives X不足。\n要至商店購買X嗎？.
	/// POPUPCOMMONCONSUMECONFIRM_3_1 below keeps only the first sentence.
	/// </summary>
	public const string POPUPCOMMONCONSUMECONFIRM_3_1 = "{0}不足。";
	public const string POPUPCOMMONCONSUMECONFIRM_4_1 = "{0}個";
	public const string POPUPCOMMONCONSUMECONFIRM_5_1 = "--標籤";
	public const string POPUPCOMMONCONSUMECONFIRM_6_1 = "--使用道具";
	public const string POPUPCOMMONCONSUMECONFIRM_7_1 = "--石不足時";
	public const string POPUPCOMMONCONSUMECONFIRM_8_1 = "--道具不足時";

	// PopUpCorrelationRead
	public const string POPUPCORRELATIONREAD_1_1 = "--訊息";
	public const string POPUPCORRELATIONREAD_2_1 = "--按鈕文字";
	public const string POPUPCORRELATIONREAD_3_1 = "--圖表";
	public const string POPUPCORRELATIONREAD_4_1 = "--捲動SE";

	// PopUpDescription
	public const string POPUPDESCRIPTION_1_1 = "標題";
	public const string POPUPDESCRIPTION_2_1 = "顯示圖像";
	public const string POPUPDESCRIPTION_3_1 = "顯示文字";
	public const string POPUPDESCRIPTION_4_1 = "返回按鈕";
	public const string POPUPDESCRIPTION_5_1 = "OK、下一步按鈕";
	/// <summary>
	/// Names a current and a maximum page in fullwidth parentheses but has no placeholders, so no
	/// page numbers are inserted through this text.
	/// </summary>
	public const string POPUPDESCRIPTION_6_1 = "標題名稱（目前頁數／最高頁數）";

	// PopUpEventRewardOpen
	public const string POPUPEVENTREWARDOPEN_1_1 = "獎勵獲得點數文字";
	public const string POPUPEVENTREWARDOPEN_2_1 = "獎勵icon prefab";
	public const string POPUPEVENTREWARDOPEN_3_1 = "獎勵icon生成父項";
	public const string POPUPEVENTREWARDOPEN_4_1 = "獎勵名稱、數量";

	// PopUpGachaConsumeConfirm
	public const string POPUPGACHACONSUMECONFIRM_1_1 = "交換";

	// PopUpGameOption
	public const string POPUPGAMEOPTION_1_1 = "語音";
	public const string POPUPGAMEOPTION_2_1 = "戰鬥演出";
	public const string POPUPGAMEOPTION_3_1 = "--音樂的拖動條";
	/// <summary>
	/// Entries 3_1 to 5_1 start with dashes while 1_1 and 2_1 above do not.
	/// </summary>
	public const string POPUPGAMEOPTION_4_1 = "--文字速度";
	public const string POPUPGAMEOPTION_5_1 = "--演出";

	// PopUpLackCube
	public const string POPUPLACKCUBE_1_1 = "--不足數量";

	// PopUpManager
	public const string POPUPMANAGER_1_1 = "--父物件";
	public const string POPUPMANAGER_2_1 = "--描繪順序最高的父物件";
	public const string POPUPMANAGER_3_1 = "開始下載";
	/// <summary>
	/// Two adjacent \n escapes leave an empty line between the first sentence and the note, and a
	/// third \n splits the note into two lines.
	/// </summary>
	public const string POPUPMANAGER_4_1 = "開始下載。\n\n所需時間因網路環境而異，\n建議在有Wi-Fi的環境下執行。";

	// PopUpMultiSelect
	public const string POPUPMULTISELECT_1_1 = "--本文";
	public const string POPUPMULTISELECT_2_1 = "--按鈕表格";
	public const string POPUPMULTISELECT_3_1 = "--按鈕表格Trans";
	public const string POPUPMULTISELECT_4_1 = "--原版按鈕";
	public const string POPUPMULTISELECT_5_1 = "--按鈕Rect";
	public const string POPUPMULTISELECT_6_1 = "--Yes按鈕";
	public const string POPUPMULTISELECT_7_1 = "--No按鈕";
	public const string POPUPMULTISELECT_8_1 = "--捲動軸";
	public const string POPUPMULTISELECT_9_1 = "--捲動軸SE";
	public const string POPUPMULTISELECT_10_1 = "否";
	/// <summary>
	/// 否 is numbered before 是, the reverse of the Yes/No order of POPUPMULTISELECT_6_1 and 7_1.
	/// Code reads them by name, so this order has no effect on which button gets which word.
	/// </summary>
	public const string POPUPMULTISELECT_11_1 = "是";

	// PopUpNameList
	public const string POPUPNAMELIST_1_1 = "--說明文";
	public const string POPUPNAMELIST_2_1 = "--角色名稱清單文字";

	// PopUpPresentFilter
	public const string POPUPPRESENTFILTER_1_1 = "--按鈕管理";
	public const string POPUPPRESENTFILTER_2_1 = "--按鈕";
	public const string POPUPPRESENTFILTER_3_1 = "--按鈕父項";

	// PopUpRecovery
	public const string POPUPRECOVERY_1_1 = "--訊息";
	public const string POPUPRECOVERY_2_1 = "--警告訊息";
	public const string POPUPRECOVERY_3_1 = "--顯示道具";
	public const string POPUPRECOVERY_4_1 = "--點擊螢幕的物件";

	// PopUpRewardItem
	public const string POPUPREWARDITEM_1_1 = "--獎勵物件";
	public const string POPUPREWARDITEM_2_1 = "--本文";

	// PopUpSelectPeriod
	public const string POPUPSELECTPERIOD_1_1 = "--開關按鈕管理";
	public const string POPUPSELECTPERIOD_2_1 = "--所有按鈕";
	public const string POPUPSELECTPERIOD_3_1 = "--道具的按鈕群組";

	// PopUpStillFilter
	public const string POPUPSTILLFILTER_1_1 = "--軍勢按鈕管理";
	public const string POPUPSTILLFILTER_2_1 = "--種族按鈕管理";
	public const string POPUPSTILLFILTER_3_1 = "--軍勢按鈕";
	public const string POPUPSTILLFILTER_4_1 = "--軍勢按鈕父項";

	// PopUpTermsOfService
	public const string POPUPTERMSOFSERVICE_1_1 = "--核取方塊";
	public const string POPUPTERMSOFSERVICE_2_1 = "--切換Yes按鈕";

	// PopUpUnionBattleTimeExtension
	public const string POPUPUNIONBATTLETIMEEXTENSION_1_1 = "※如果在戰鬥中用盡剩餘時間，則無法取得獎勵。";
	public const string POPUPUNIONBATTLETIMEEXTENSION_2_1 = "--訊息標籤";
	public const string POPUPUNIONBATTLETIMEEXTENSION_3_1 = "--按鈕標籤";
	public const string POPUPUNIONBATTLETIMEEXTENSION_4_1 = "延長確認";
	/// <summary>
	/// 是 and 否 here repeat POPUPMULTISELECT_11_1 and 10_1 in the opposite numbering order.
	/// </summary>
	public const string POPUPUNIONBATTLETIMEEXTENSION_5_1 = "是";
	public const string POPUPUNIONBATTLETIMEEXTENSION_6_1 = "否";

	// PopUpUnlockStory
	public const string POPUPUNLOCKSTORY_1_1 = "--持有付費道具數量文字";
	public const string POPUPUNLOCKSTORY_2_1 = "--使用付費道具數量文字";
	public const string POPUPUNLOCKSTORY_3_1 = "--持有鑰匙道具數量文字";
	public const string POPUPUNLOCKSTORY_4_1 = "--使用鑰匙道具數量文字";
	public const string POPUPUNLOCKSTORY_5_1 = "--教學用按鈕";

	// PopUpUserRegist
	public const string POPUPUSERREGIST_1_1 = "{0}月{1}日為不存在的日期。";
	/// <summary>
	/// POPUPUSERREGIST_1_1 above takes month then day, like GLOBAL_1_1: 2 and 30 give
	/// 2月30日為不存在的日期。. The template does no checking itself; it only shows the numbers it is given.
	/// </summary>
	public const string POPUPUSERREGIST_2_1 = "注意";

	// PresentBoxList
	public const string PRESENTBOXLIST_1_1 = "--未領取獎勵按鈕";
	public const string PRESENTBOXLIST_2_1 = "--未領取獎勵按鈕文字";
	public const string PRESENTBOXLIST_3_1 = "--領取記錄按鈕";
	public const string PRESENTBOXLIST_4_1 = "--領取記錄按鈕文字";
	public const string PRESENTBOXLIST_5_1 = "--標題";
	public const string PRESENTBOXLIST_6_1 = "--副標題";
	public const string PRESENTBOXLIST_7_1 = "--警告內容標題";
	public const string PRESENTBOXLIST_8_1 = "--排序按鈕";
	public const string PRESENTBOXLIST_9_1 = "--排序圖像transform";
	/// <summary>
	/// 篩選 and 排序 label different buttons in this group; their running numbers are not adjacent.
	/// </summary>
	public const string PRESENTBOXLIST_10_1 = "--切換篩選按鈕";
	public const string PRESENTBOXLIST_11_1 = "--篩選按鈕文字";
	public const string PRESENTBOXLIST_12_1 = "--全部領取按鈕";
	public const string PRESENTBOXLIST_13_1 = "--全部領取按鈕圖像";
	public const string PRESENTBOXLIST_14_1 = "--全部領取按鈕文字";
	public const string PRESENTBOXLIST_15_1 = "--清單道具（原檔）";
	public const string PRESENTBOXLIST_16_1 = "--無道具文字";

	// PresentBoxListItem
	public const string PRESENTBOXLISTITEM_1_1 = "--禮物icon";
	public const string PRESENTBOXLISTITEM_2_1 = "--禮物icon座標";
	public const string PRESENTBOXLISTITEM_3_1 = "--禮物名稱";
	public const string PRESENTBOXLISTITEM_4_1 = "--獎勵內容";
	public const string PRESENTBOXLISTITEM_5_1 = "--日期";
	public const string PRESENTBOXLISTITEM_6_1 = "--領取按鈕";
	public const string PRESENTBOXLISTITEM_7_1 = "--按鈕文字";

	// PresentBoxMenu
	public const string PRESENTBOXMENU_1_1 = "--圖表";
	public const string PRESENTBOXMENU_2_1 = "--禮物盒清單";

	// MenuRanking
	public const string MENURANKING_1_1 = "--標題";
	public const string MENURANKING_2_1 = "--排名表";
	public const string MENURANKING_3_1 = "--排名表道具";
	public const string MENURANKING_4_1 = "--捲動軸";

	// MenuRankingItem
	public const string MENURANKINGITEM_1_1 = "--順位文字";
	public const string MENURANKINGITEM_2_1 = "--順位圖像";
	public const string MENURANKINGITEM_3_1 = "--名稱";
	public const string MENURANKINGITEM_4_1 = "--等級";
	public const string MENURANKINGITEM_5_1 = "--等級文字";
	public const string MENURANKINGITEM_6_1 = "--點數";
	public const string MENURANKINGITEM_7_1 = "--卡片縮圖";
	public const string MENURANKINGITEM_8_1 = "--卡片縮圖父項";
	public const string MENURANKINGITEM_9_1 = "--顯示Rank的背景";
	public const string MENURANKINGITEM_10_1 = "--箭頭";
	public const string MENURANKINGITEM_11_1 = "--圖表的圖庫";
	/// <summary>
	/// 點數寫法 holds no format pattern itself; it is plain text like its neighbours.
	/// </summary>
	public const string MENURANKINGITEM_12_1 = "--點數寫法";
	public const string MENURANKINGITEM_13_1 = "--稱號物件";
	public const string MENURANKINGITEM_14_1 = "--稱號圖像";
	public const string MENURANKINGITEM_15_1 = "獲得點數";
	/// <summary>
	/// Ends with a fullwidth colon and has no placeholder, so any total shown with it must be
	/// concatenated after it instead of formatted in.
	/// </summary>
	public const string MENURANKINGITEM_16_1 = "總計點數：";

	// MenuCoopOverallReward
	public const string MENUCOOPOVERALLREWARD_1_1 = "--舉辦時間";
	public const string MENUCOOPOVERALLREWARD_2_1 = "--領取時間";
	public const string MENUCOOPOVERALLREWARD_3_1 = "--主視覺";
	public const string MENUCOOPOVERALLREWARD_4_1 = "--顯示清單";

	// MenuRewardListItem
	public const string MENUREWARDLISTITEM_1_1 = "--點數文字";
	public const string MENUREWARDLISTITEM_2_1 = "--名稱文字";
	public const string MENUREWARDLISTITEM_3_1 = "--領取按鈕";
	public const string MENUREWARDLISTITEM_4_1 = "--領取文字";
	public const string MENUREWARDLISTITEM_5_1 = "--顯示縮圖的父物件";
	public const string MENUREWARDLISTITEM_6_1 = "--按鈕圖像";

	// MenuRewardRankingListItem
	public const string MENUREWARDRANKINGLISTITEM_1_1 = "--順位";
	public const string MENUREWARDRANKINGLISTITEM_2_1 = "--領取按鈕";
	public const string MENUREWARDRANKINGLISTITEM_3_1 = "--領取文字";
	public const string MENUREWARDRANKINGLISTITEM_4_1 = "--獎勵prefab";
	public const string MENUREWARDRANKINGLISTITEM_5_1 = "--獎勵生成父項";
	public const string MENUREWARDRANKINGLISTITEM_6_1 = "--按鈕圖像";

	// ArmyIcon
	public const string ARMYICON_1_1 = "--角色圖像";
	public const string ARMYICON_2_1 = "選擇中圖像";
	public const string ARMYICON_3_1 = "圖表";
	public const string ARMYICON_4_1 = "--按鈕內容";

	// CharaIcon
	public const string CHARAICON_1_1 = "--背景";
	public const string CHARAICON_2_1 = "--角色";
	/// <summary>
	/// Values in this group all start with a double dash except none; the group is uniform.
	/// </summary>
	public const string CHARAICON_3_1 = "--顯示選擇中專用";
	public const string CHARAICON_4_1 = "--外框";
	public const string CHARAICON_5_1 = "--New物件";
	public const string CHARAICON_6_1 = "--圖表";
	public const string CHARAICON_7_1 = "--按鈕";
	public const string CHARAICON_8_1 = "--按鈕元件";

	// MenuStoryCorrelation
	public const string MENUSTORYCORRELATION_1_1 = "--軍勢顯示道具";
	public const string MENUSTORYCORRELATION_2_1 = "--軍勢道具的父項";
	public const string MENUSTORYCORRELATION_3_1 = "--軍勢icon";
	public const string MENUSTORYCORRELATION_4_1 = "--軍勢標題的群組";
	public const string MENUSTORYCORRELATION_5_1 = "--軍勢頁面";

	// MenuStoryCorrelationItem
	public const string MENUSTORYCORRELATIONITEM_1_1 = "--軍勢名稱";
	public const string MENUSTORYCORRELATIONITEM_2_1 = "--軍勢說明";
	public const string MENUSTORYCORRELATIONITEM_3_1 = "--立繪";
	public const string MENUSTORYCORRELATIONITEM_4_1 = "--家紋";
	public const string MENUSTORYCORRELATIONITEM_5_1 = "--我的最愛按鈕圖像";
	public const string MENUSTORYCORRELATIONITEM_6_1 = "--我的最愛按鈕";
	public const string MENUSTORYCORRELATIONITEM_7_1 = "--角色icon";
	public const string MENUSTORYCORRELATIONITEM_8_1 = "--我軍icon父項";
	public const string MENUSTORYCORRELATIONITEM_9_1 = "--武將名稱";
	public const string MENUSTORYCORRELATIONITEM_10_1 = "--武將說明";
	public const string MENUSTORYCORRELATIONITEM_11_1 = "--相關武將icon父項";
	public const string MENUSTORYCORRELATIONITEM_12_1 = "--個人資料路徑";
	public const string MENUSTORYCORRELATIONITEM_13_1 = "--相關武將路徑";
	public const string MENUSTORYCORRELATIONITEM_14_1 = "--個人資料按鈕";
	public const string MENUSTORYCORRELATIONITEM_15_1 = "--相關武將按鈕";
	public const string MENUSTORYCORRELATIONITEM_16_1 = "--個人資料按鈕元件";
	public const string MENUSTORYCORRELATIONITEM_17_1 = "--相關武將按鈕元件";
	public const string MENUSTORYCORRELATIONITEM_18_1 = "--共通圖表";

	// ArmyPageItem
	public const string ARMYPAGEITEM_1_1 = "--章節選擇群組";
	public const string ARMYPAGEITEM_2_1 = "--軍勢名稱";
	public const string ARMYPAGEITEM_3_1 = "--家紋圖像";
	/// <summary>
	/// The lowercase English word line inside this value is stored text, matching the same word in
	/// SERVER_1_1.
	/// </summary>
	public const string ARMYPAGEITEM_4_1 = "--軍勢名稱line圖像";
	public const string ARMYPAGEITEM_5_1 = "--章節背景圖像";
	public const string ARMYPAGEITEM_6_1 = "--章節概要文字";
	public const string ARMYPAGEITEM_7_1 = "--家紋圖表";
	public const string ARMYPAGEITEM_8_1 = "軍";

	// ArmySelect
	public const string ARMYSELECT_1_1 = "--軍勢選擇群組";
	public const string ARMYSELECT_2_1 = "--章節數文字";
	public const string ARMYSELECT_3_1 = "--進度文字";
	public const string ARMYSELECT_4_1 = "--圖表";

	// ArmySelectItem
	public const string ARMYSELECTITEM_1_1 = "--角色縮圖";
	public const string ARMYSELECTITEM_2_1 = "--軍勢名稱圖像";
	public const string ARMYSELECTITEM_3_1 = "--話數的父物件";

	// ChapterSelectGroup
	public const string CHAPTERSELECTGROUP_1_1 = "--管理按鈕用";
	public const string CHAPTERSELECTGROUP_2_1 = "--章節項目prefab";
	public const string CHAPTERSELECTGROUP_3_1 = "--捲動功能";
	public const string CHAPTERSELECTGROUP_4_1 = "--話數選擇群組";
	/// <summary>
	/// One of the longer labels in this section; like the rest, it holds no number, so any speed
	/// value lives elsewhere.
	/// </summary>
	public const string CHAPTERSELECTGROUP_5_1 = "--橫向捲動時停止清單捲動的速度";

	// ChapterSelectItem
	public const string CHAPTERSELECTITEM_1_1 = "--章節編號";
	public const string CHAPTERSELECTITEM_2_1 = "--章節標題";
	public const string CHAPTERSELECTITEM_3_1 = "--按鈕管理元件";
	public const string CHAPTERSELECTITEM_4_1 = "--背景圖像";
	public const string CHAPTERSELECTITEM_5_1 = "--NEW icon";

	// MainStorySelect
	public const string MAINSTORYSELECT_1_1 = "--軍勢頁面";
	public const string MAINSTORYSELECT_2_1 = "--軍勢頁面表格的父項";
	public const string MAINSTORYSELECT_3_1 = "--軍勢頁面項目";
	public const string MAINSTORYSELECT_4_1 = "--軍勢icon的群組";

	// MenuCardStory
	public const string MENUCARDSTORY_1_1 = "--親愛度百分比文字";
	/// <summary>
	/// Unlike its neighbours in this group, this value has no leading dashes.
	/// </summary>
	public const string MENUCARDSTORY_2_1 = "親愛度百分比文字小數點";
	public const string MENUCARDSTORY_3_1 = "--角色名稱文字";
	public const string MENUCARDSTORY_4_1 = "--無限劇情";
	public const string MENUCARDSTORY_5_1 = "--清單顯示道具";
	public const string MENUCARDSTORY_6_1 = "--卡片圖像";
	public const string MENUCARDSTORY_7_1 = "--迷你角色icon";
	public const string MENUCARDSTORY_8_1 = "--家紋";
	public const string MENUCARDSTORY_9_1 = "--共通圖表";
	public const string MENUCARDSTORY_10_1 = "--按鈕管理";
	public const string MENUCARDSTORY_11_1 = "--交流物件";

	// MenuCardStoryItem
	public const string MENUCARDSTORYITEM_1_1 = "--已解鎖物件路徑";
	public const string MENUCARDSTORYITEM_2_1 = "--未解鎖物件路徑";
	public const string MENUCARDSTORYITEM_3_1 = "--已解鎖話數";
	public const string MENUCARDSTORYITEM_4_1 = "--未解鎖話數";
	public const string MENUCARDSTORYITEM_5_1 = "--標題";
	public const string MENUCARDSTORYITEM_6_1 = "--背景";
	public const string MENUCARDSTORYITEM_7_1 = "--解鎖條件";
	public const string MENUCARDSTORYITEM_8_1 = "--外框";
	public const string MENUCARDSTORYITEM_9_1 = "--按鈕";

	// MenuEventStory
	public const string MENUEVENTSTORY_1_1 = "--無限劇情";
	public const string MENUEVENTSTORY_2_1 = "--清單顯示道具";
	public const string MENUEVENTSTORY_3_1 = "--主視覺形象";
	public const string MENUEVENTSTORY_4_1 = "--概要";
	public const string MENUEVENTSTORY_5_1 = "--期限";
	public const string MENUEVENTSTORY_6_1 = "--按鈕管理";
	public const string MENUEVENTSTORY_7_1 = "活動劇情";

	// MenuEventStoryItem
	public const string MENUEVENTSTORYITEM_1_1 = "--話數";
	public const string MENUEVENTSTORYITEM_2_1 = "--標題";
	public const string MENUEVENTSTORYITEM_3_1 = "--背景";
	public const string MENUEVENTSTORYITEM_4_1 = "--按鈕";
	/// <summary>
	/// Only the number is resized: 12 gives 第&lt;size=38&gt;12&lt;/size&gt;話.
	/// </summary>
	public const string MENUEVENTSTORYITEM_5_1 = "第<size=38>{0}</size>話";

	// MenuStillStory
	public const string MENUSTILLSTORY_1_1 = "--Banner按鈕";
	public const string MENUSTILLSTORY_2_1 = "--目前的頁數文字";
	public const string MENUSTILLSTORY_3_1 = "--最高頁數文字";
	public const string MENUSTILLSTORY_4_1 = "--退回箭頭";
	public const string MENUSTILLSTORY_5_1 = "--次進箭頭";
	public const string MENUSTILLSTORY_6_1 = "--無符合條件時的顯示";

	// MenuStillStoryItem
	public const string MENUSTILLSTORYITEM_1_1 = "--still image";
	public const string MENUSTILLSTORYITEM_2_1 = "--標題";
	public const string MENUSTILLSTORYITEM_3_1 = "--canvas";
	/// <summary>
	/// This value writes canvas in lowercase, like STORYMENUSELECT-adjacent MENUSTILLSTORYITEM_3_1;
	/// the case is part of the text.
	/// </summary>
	public const string MENUSTILLSTORYITEM_4_1 = "--透過專用canvas群組";

	// StoryMenuSelect
	public const string STORYMENUSELECT_1_1 = "--劇情選單按鈕群組";

	// StorySelectGroup
	public const string STORYSELECTGROUP_1_1 = "--調整alpha用";
	public const string STORYSELECTGROUP_2_1 = "--圖表";

	// UnionBattleMainMenu
	public const string UNIONBATTLEMAINMENU_1_1 = "--活動劇情按鈕切換物件";
	public const string UNIONBATTLEMAINMENU_2_1 = "--軍勢排名獎勵按鈕切換物件";
	public const string UNIONBATTLEMAINMENU_3_1 = "--排名按鈕切換物件";
	public const string UNIONBATTLEMAINMENU_4_1 = "--獎勵一覽按鈕切換物件";
	public const string UNIONBATTLEMAINMENU_5_1 = "--活動戰鬥按鈕切換物件";
	public const string UNIONBATTLEMAINMENU_6_1 = "--切換Banner物件";
	public const string UNIONBATTLEMAINMENU_7_1 = "--軍勢選擇按鈕物件";
	public const string UNIONBATTLEMAINMENU_8_1 = "--軍勢選擇前活動規則按鈕物件";
	public const string UNIONBATTLEMAINMENU_9_1 = "--活動規則按鈕物件";
	public const string UNIONBATTLEMAINMENU_10_1 = "--Banner圖像";
	public const string UNIONBATTLEMAINMENU_11_1 = "--主視覺圖像";
	public const string UNIONBATTLEMAINMENU_12_1 = "--舉辦時間標籤";
	public const string UNIONBATTLEMAINMENU_13_1 = "--獎勵一覽未領取徽章";
	public const string UNIONBATTLEMAINMENU_14_1 = "--軍勢排名獎勵未領取徽章";
	public const string UNIONBATTLEMAINMENU_15_1 = "--閃爍用物件";
	public const string UNIONBATTLEMAINMENU_16_1 = "--軍勢排名統計中用文字";
	public const string UNIONBATTLEMAINMENU_17_1 = "--軍勢排名道具prefab";
	public const string UNIONBATTLEMAINMENU_18_1 = "--軍勢排名道具配置父位置";
	public const string UNIONBATTLEMAINMENU_19_1 = "--主推軍勢情報切換開關";
	public const string UNIONBATTLEMAINMENU_20_1 = "--主推軍勢貢獻度標籤";
	public const string UNIONBATTLEMAINMENU_21_1 = "--主推軍勢點數標籤";
	public const string UNIONBATTLEMAINMENU_22_1 = "--家紋圖表";
	public const string UNIONBATTLEMAINMENU_23_1 = "--家紋圖像";
	public const string UNIONBATTLEMAINMENU_24_1 = "--個人排名順位標籤";
	public const string UNIONBATTLEMAINMENU_25_1 = "--下一個獎勵切換開關";
	public const string UNIONBATTLEMAINMENU_26_1 = "--期間標題";
	public const string UNIONBATTLEMAINMENU_27_1 = "--個人排名獲得點數";
	public const string UNIONBATTLEMAINMENU_28_1 = "--個人排名下一階點數";
	public const string UNIONBATTLEMAINMENU_29_1 = "--獎勵道具prefab";
	public const string UNIONBATTLEMAINMENU_30_1 = "--獎勵道具配置父位置";
	public const string UNIONBATTLEMAINMENU_31_1 = "--軍勢排名父物件";
	public const string UNIONBATTLEMAINMENU_32_1 = "--個人獎勵父物件";
	/// <summary>
	/// The inserted text sits directly before the phrase with no separator: 'X' gives X個人貢獻度：,
	/// ending on a fullwidth colon.
	/// </summary>
	public const string UNIONBATTLEMAINMENU_33_1 = "{0}個人貢獻度：";
	/// <summary>
	/// 34_1 and 35_1 are fullwidth-parenthesised suffixes with no placeholder; any label combining
	/// them with other text must concatenate.
	/// </summary>
	public const string UNIONBATTLEMAINMENU_34_1 = "（前半）";
	public const string UNIONBATTLEMAINMENU_35_1 = "（後半）";
	/// <summary>
	/// 3 gives 3&lt;size=36&gt;名&lt;/size&gt;; the number keeps the default size and only the
	/// suffix character is resized.
	/// </summary>
	public const string UNIONBATTLEMAINMENU_36_1 = "{0}<size=36>名</size>";
	public const string UNIONBATTLEMAINMENU_37_1 = "活動";

	// UnionBattleRankingItem
	public const string UNIONBATTLERANKINGITEM_1_1 = "--Rank icon切換物件";
	public const string UNIONBATTLERANKINGITEM_2_1 = "--軍勢名稱標籤";
	public const string UNIONBATTLERANKINGITEM_3_1 = "--總共獲得點數標籤";

	// UnionBattleUnionRewardMenu
	public const string UNIONBATTLEUNIONREWARDMENU_1_1 = "--軍勢勝利獎勵清單";
	public const string UNIONBATTLEUNIONREWARDMENU_2_1 = "--軍勢勝利獎勵道具";
	public const string UNIONBATTLEUNIONREWARDMENU_3_1 = "--軍勢敗北獎勵清單";
	public const string UNIONBATTLEUNIONREWARDMENU_4_1 = "--軍勢敗北獎勵道具";
	public const string UNIONBATTLEUNIONREWARDMENU_5_1 = "--切換群組";
	/// <summary>
	/// 軍勢獎勵 has no dashes, unlike the other five entries of this group.
	/// </summary>
	public const string UNIONBATTLEUNIONREWARDMENU_6_1 = "軍勢獎勵";

	// CardSelectBase
	public const string CARDSELECTBASE_1_1 = "--卡片一覽prefab";
	public const string CARDSELECTBASE_2_1 = "--卡片一覽的父物件";
	public const string CARDSELECTBASE_3_1 = "--選單按鈕管理";
	public const string CARDSELECTBASE_4_1 = "--執行按鈕";
	public const string CARDSELECTBASE_5_1 = "--無顯示卡片時的顯示";
	public const string CARDSELECTBASE_6_1 = "--卡片張數";
	public const string CARDSELECTBASE_7_1 = "--選擇退出開關物件";
	public const string CARDSELECTBASE_8_1 = "--相簿登錄開關物件";

	// CharaSelectBase
	public const string CHARASELECTBASE_1_1 = "--順序排列按鈕icon";

	// UnitEdit
	public const string UNITEDIT_1_1 = "--部隊情報群組";
	public const string UNITEDIT_2_1 = "--頁面物件";
	public const string UNITEDIT_3_1 = "--下方各點";

	// UnitEditGroup
	public const string UNITEDITGROUP_1_1 = "--卡片一覽";
	public const string UNITEDITGROUP_2_1 = "--卡片一覽的父物件";
	public const string UNITEDITGROUP_3_1 = "--部隊編號";
	public const string UNITEDITGROUP_4_1 = "--綜合能力";
	public const string UNITEDITGROUP_5_1 = "--選單畫面的路徑物件";

	// EventStoryBannerItem
	public const string EVENTSTORYBANNERITEM_1_1 = "--Banner圖像";

	// EventStoryBannerList
	public const string EVENTSTORYBANNERLIST_1_1 = "--按鈕管理";
	public const string EVENTSTORYBANNERLIST_2_1 = "--是否顯示new";

	// EventStoryVoiceMenu
	public const string EVENTSTORYVOICEMENU_1_1 = "--活動一覽";
	public const string EVENTSTORYVOICEMENU_2_1 = "--順序排列按鈕icon";
	/// <summary>
	/// EVENTSTORYVOICEMENU_2_1 holds the same text as CHARASELECTBASE_1_1.
	/// </summary>
	public const string EVENTSTORYVOICEMENU_3_1 = "--無顯示物時的顯示物";

	// MainStoryVoiceMenu
	public const string MAINSTORYVOICEMENU_1_1 = "--軍勢按鈕群組";

	// GameOptionOnOffSlider
	public const string GAMEOPTIONONOFFSLIDER_1_1 = "--標題";
	public const string GAMEOPTIONONOFFSLIDER_2_1 = "--拖動條";
	public const string GAMEOPTIONONOFFSLIDER_3_1 = "--文字";

	// GameOptionParameterSlider
	public const string GAMEOPTIONPARAMETERSLIDER_1_1 = "靜音";
	public const string GAMEOPTIONPARAMETERSLIDER_2_1 = "--標題";
	public const string GAMEOPTIONPARAMETERSLIDER_3_1 = "--拖動條";
	public const string GAMEOPTIONPARAMETERSLIDER_4_1 = "--按鈕";
	public const string GAMEOPTIONPARAMETERSLIDER_5_1 = "--按鈕文字";
	public const string GAMEOPTIONPARAMETERSLIDER_6_1 = "--數值文字";
	/// <summary>
	/// GAMEOPTIONPARAMETERSLIDER_1_1 above, 靜音, has no dashes while the rest of the group does.
	/// </summary>
	public const string GAMEOPTIONPARAMETERSLIDER_7_1 = "--靜音按鈕";

	// OptionGameOption
	public const string OPTIONGAMEOPTION_1_1 = "--捲動領域";
	public const string OPTIONGAMEOPTION_2_1 = "--數值拖動條元件座標";
	public const string OPTIONGAMEOPTION_3_1 = "--ON/OFF拖動條prefab元件座標";
	public const string OPTIONGAMEOPTION_4_1 = "--數值拖動條prefab";
	public const string OPTIONGAMEOPTION_5_1 = "--ON/OFF拖動條prefab";
	public const string OPTIONGAMEOPTION_6_1 = "--文字按鈕群組";
	public const string OPTIONGAMEOPTION_7_1 = "--預設按鈕";
	public const string OPTIONGAMEOPTION_8_1 = "--決定按鈕";
	public const string OPTIONGAMEOPTION_9_1 = "--外部文件";

	// OptionItemList
	public const string OPTIONITEMLIST_1_1 = "--道具清單";
	public const string OPTIONITEMLIST_2_1 = "--道具清單道具prefab";
	public const string OPTIONITEMLIST_3_1 = "--無道具文字";

	// OptionItemListItem
	public const string OPTIONITEMLISTITEM_1_1 = "--道具icon";
	public const string OPTIONITEMLISTITEM_2_1 = "--道具icon RectTransform";
	public const string OPTIONITEMLISTITEM_3_1 = "--道具名稱";
	public const string OPTIONITEMLISTITEM_4_1 = "--道具資訊";
	public const string OPTIONITEMLISTITEM_5_1 = "--道具期限";
	public const string OPTIONITEMLISTITEM_6_1 = "道具名稱";
	/// <summary>
	/// Begins with the multiplication sign ×, not the letter x. OPTIONITEMLISTITEMDATA_2_1 holds
	/// the same text, and 8_1 here equals OPTIONITEMLISTITEMDATA_4_1.
	/// </summary>
	public const string OPTIONITEMLISTITEM_7_1 = "×個數";
	public const string OPTIONITEMLISTITEM_8_1 = "日期";

	// OptionItemListItemData
	public const string OPTIONITEMLISTITEMDATA_1_1 = "道具名稱";
	public const string OPTIONITEMLISTITEMDATA_2_1 = "×個數";
	public const string OPTIONITEMLISTITEMDATA_3_1 = "期限";
	public const string OPTIONITEMLISTITEMDATA_4_1 = "日期";

	// PopUpOptionMain
	public const string POPUPOPTIONMAIN_1_1 = "--碰觸畫面外的操作按鈕";
	public const string POPUPOPTIONMAIN_2_1 = "--文字";

	// ShopItem
	public const string SHOPITEM_1_1 = "<size=24>NTD</size>{0:#,#}";

	// OptionSnsContents
	public const string OPTIONSNSCONTENTS_1_1 = "--外部文件";
	/// <summary>
	/// SHOPITEM_1_1 above uses the custom pattern #,#: 1500 gives
	/// &lt;size=24&gt;NTD&lt;/size&gt;1,500, and 0 gives the size tag followed by nothing, because
	/// # drops an insignificant zero.
	/// </summary>
	public const string OPTIONSNSCONTENTS_2_1 = "--已領取貼圖";

	// PopUpOptionSns
	public const string POPUPOPTIONSNS_1_1 = "--訊息";
	/// <summary>
	/// POPUPOPTIONSNS_1_2 sits inside the _1 series with a _2 suffix, the same pattern as API_1_2.
	/// </summary>
	public const string POPUPOPTIONSNS_1_2 = "戰刻夜想曲";
	public const string POPUPOPTIONSNS_2_1 = "--訊息（無獎勵）";
	public const string POPUPOPTIONSNS_3_1 = "--外部文件";

	// PopUpOptionSnsRecieved
	public const string POPUPOPTIONSNSRECIEVED_1_1 = "--訊息";
	public const string POPUPOPTIONSNSRECIEVED_2_1 = "--按鈕文字";

	// OptionCredit
	public const string OPTIONCREDIT_1_1 = "--捲動Content";
	public const string OPTIONCREDIT_2_1 = "--開發者名單";
	public const string OPTIONCREDIT_3_1 = "--開發者標頭";

	// StoryComText
	public const string STORYCOMTEXT_1_1 = "<主人公>";

	// StoryEffect
	public const string STORYEFFECT_1_1 = "--SE播放ID清單";
	public const string STORYEFFECT_2_1 = "--SE播放時間清單";
	public const string STORYEFFECT_3_1 = "--動作粒子的父項";
	/// <summary>
	/// Several StoryEffect labels are longer phrases, but none has a placeholder.
	/// </summary>
	public const string STORYEFFECT_4_1 = "--是否出現結束跨越狀態效果的演出";
	public const string STORYEFFECT_5_1 = "--結束演出名稱";
	public const string STORYEFFECT_6_1 = "--明確指出必須消除的flag";

	// StoryScenario
	public const string STORYSCENARIO_1_1 = "--角色管理腳本";
	public const string STORYSCENARIO_2_1 = "--背景管理腳本";
	public const string STORYSCENARIO_3_1 = "--特效管理腳本";
	public const string STORYSCENARIO_4_1 = "--文字管理腳本";
	public const string STORYSCENARIO_5_1 = "--道具管理腳本（未使用）";
	public const string STORYSCENARIO_6_1 = "--聲音管理腳本";
	public const string STORYSCENARIO_7_1 = "--劇本讀取腳本";
	public const string STORYSCENARIO_8_1 = "--選單管理腳本";
	public const string STORYSCENARIO_9_1 = "--觸碰區";
	public const string STORYSCENARIO_10_1 = "--劇本結束時顯示物";
	public const string STORYSCENARIO_11_1 = "--Flash圖像";
	public const string STORYSCENARIO_12_1 = "--懷舊特效";
	public const string STORYSCENARIO_13_1 = "--劇本結束時顯示文字";
	public const string STORYSCENARIO_14_1 = "--劇本結束時顯示文字的動作管理";

	// HyphenationJpn
	public const string HYPHENATIONJPN_1_1 = "一二三四五六七八九十一二三四五六七八九十一二三";
	/// <summary>
	/// HYPHENATIONJPN_1_1 above is a 23-character run of the numerals one to ten repeated, so it
	/// holds duplicate characters. This value holds five dash-, hyphen- and wave-like marks,
	/// including the ー that UIVERTICALTEXT_1_1 holds alone.
	/// </summary>
	public const string HYPHENATIONJPN_2_1 = "‐゠–〜ー";
	/// <summary>
	/// Three characters: a katakana middle dot, then an ASCII colon and semicolon, not their
	/// fullwidth forms.
	/// </summary>
	public const string HYPHENATIONJPN_3_1 = "・:;";

	// LoginBonusGroup
	public const string LOGINBONUSGROUP_1_1 = "--項目prefab S尺寸";
	public const string LOGINBONUSGROUP_2_1 = "--項目prefab M尺寸";
	public const string LOGINBONUSGROUP_3_1 = "--項目表格";
	public const string LOGINBONUSGROUP_4_1 = "--最後一天的項目";
	public const string LOGINBONUSGROUP_5_1 = "--登入禮最後一天image";
	/// <summary>
	/// The day numbers 7 and 10 are inside the text; they have no link to the running numbers 6 and
	/// 7.
	/// </summary>
	public const string LOGINBONUSGROUP_6_1 = "--登入禮最後一天第7天的圖像";
	public const string LOGINBONUSGROUP_7_1 = "--登入禮最後一天第10天的圖像";

	// LoginBonusMenu
	public const string LOGINBONUSMENU_1_1 = "--一般登入禮一覽prefab";
	public const string LOGINBONUSMENU_2_1 = "--新手登入禮一覽prefab";
	public const string LOGINBONUSMENU_3_1 = "--特別登入禮一覽prefab";
	public const string LOGINBONUSMENU_4_1 = "--登入禮一覽物件的父項";
	public const string LOGINBONUSMENU_5_1 = "--背景圖像";
	public const string LOGINBONUSMENU_6_1 = "--獲得時專用項目prefab";
	public const string LOGINBONUSMENU_7_1 = "--書信";

	// RewardLetter
	public const string REWARDLETTER_1_1 = "--書信圖像";

	// Billing
	public const string BILLING_1_1 = "注意";
	public const string BILLING_2_1 = "已取消購買。";
	/// <summary>
	/// The second \n puts the ※ note on its own line. The fullwidth quotes around 購買 are part of
	/// the value.
	/// </summary>
	public const string BILLING_3_1 = "無法完成結帳。\n請等待一段時間後，再次點擊相同額度的「購買」按鈕。\n※沒有因重新交易而增加付費金額。";
	public const string BILLING_4_1 = "因有未結帳的道具而進行處理。";
	public const string BILLING_5_1 = "收據錯誤";
	public const string BILLING_6_1 = "無法處理的收據情報。";
	public const string BILLING_7_1 = "確認";
	public const string BILLING_8_1 = "因包含處理完畢的資料而進行刪除。";
	public const string BILLING_9_1 = "繼續";
	public const string BILLING_10_1 = "錯誤";
	/// <summary>
	/// The three error messages carry their codes inside the text, and the codes do not follow the
	/// running numbers: 11_1 holds 9001, 12_1 holds 9003 and 13_1 holds 9002. Choose the constant
	/// by its text, not by counting.
	/// </summary>
	public const string BILLING_11_1 = "發生錯誤（9001）。";
	public const string BILLING_12_1 = "發生錯誤（9003）。";
	public const string BILLING_13_1 = "發生錯誤（9002）。";
	public const string BILLING_14_1 = "確認購買";
	/// <summary>
	/// Two \n breaks after the first two clauses and a double \n before the ※ note give four lines
	/// with an empty third line.
	/// </summary>
	public const string BILLING_15_1 = "因有未處理的已結帳道具，\n因此繼續進行結帳。\n\n※本處理不會新增付費金額。";
	public const string BILLING_16_1 = "完成購買";
	public const string BILLING_17_1 = "已購買未處理的戰刻石";

	// DeformationalImage
	public const string DEFORMATIONALIMAGE_1_1 = "--材質";
	public const string DEFORMATIONALIMAGE_2_1 = "--頂點座標";

	// PagingGrid
	public const string PAGINGGRID_1_1 = "--置中所需時間";
	public const string PAGINGGRID_2_1 = "--是否自動捲動";
	public const string PAGINGGRID_3_1 = "--自動捲動速度";

	// PagingListBase
	public const string PAGINGLISTBASE_1_1 = "--項目prefab";
	public const string PAGINGLISTBASE_2_1 = "--表格";
	public const string PAGINGLISTBASE_3_1 = "--1頁的項目數量";
	/// <summary>
	/// These labels hold no page numbers, and this class does not check a current page against a
	/// maximum.
	/// </summary>
	public const string PAGINGLISTBASE_4_1 = "--現在頁數";
	public const string PAGINGLISTBASE_5_1 = "--最高頁數";
	public const string PAGINGLISTBASE_6_1 = "--操作頁面用";
	public const string PAGINGLISTBASE_7_1 = "--左向箭頭";
	public const string PAGINGLISTBASE_8_1 = "--右向箭頭";

	// PagingScroll
	public const string PAGINGSCROLL_1_1 = "--開始置中後的捲動速度";
	public const string PAGINGSCROLL_2_1 = "--置中所需時間";

	// PolygonalUIBase
	public const string POLYGONALUIBASE_1_1 = "--材質";
	public const string POLYGONALUIBASE_2_1 = "--頂點數量";

	// SenkokuUtil
	public const string SENKOKUUTIL_1_1 = "年";
	public const string SENKOKUUTIL_2_1 = "月";
	public const string SENKOKUUTIL_3_1 = "日";
	/// <summary>
	/// SENKOKUUTIL_4_1 and 5_1 start with a single hyphen like the BattleManager and
	/// PopUpBattleContinue messages; the \n in 5_1 splits it into two lines.
	/// </summary>
	public const string SENKOKUUTIL_4_1 = "-繼續戰鬥";
	public const string SENKOKUUTIL_5_1 = "-找到戰鬥中斷資料。\n繼續戰鬥。";

	// SwitchMultiObject
	public const string SWITCHMULTIOBJECT_1_1 = "--顯示索引";
	public const string SWITCHMULTIOBJECT_2_1 = "--切換物件";

	// SwitchObject
	public const string SWITCHOBJECT_1_1 = "--OnOff";
	public const string SWITCHOBJECT_2_1 = "--ON物件";
	public const string SWITCHOBJECT_3_1 = "--OFF物件";

	// ToggleContents
	public const string TOGGLECONTENTS_1_1 = "--ON物件";
	public const string TOGGLECONTENTS_2_1 = "--OFF物件";
	public const string TOGGLECONTENTS_3_1 = "--非活性時的物件";
	/// <summary>
	/// The advice to use 0 is text only; nothing in this class enforces it.
	/// </summary>
	public const string TOGGLECONTENTS_4_1 = "--OFFSE（用於切換群組時建議指定為0（不使用））";

	// ToggleGroupContents
	public const string TOGGLEGROUPCONTENTS_1_1 = "--是否包含非執行中的物件";

	// DownloadTextGui
	public const string DOWNLOADTEXTGUI_1_1 = "--文字鍵";
	public const string DOWNLOADTEXTGUI_2_1 = "文字檔案";
	public const string DOWNLOADTEXTGUI_3_1 = "任意鍵";
	public const string DOWNLOADTEXTGUI_4_1 = "鍵";

	// UIFlipTrigger
	public const string UIFLIPTRIGGER_1_1 = "--往上滑動時的事件";
	public const string UIFLIPTRIGGER_2_1 = "--往下滑動時的事件";
	public const string UIFLIPTRIGGER_3_1 = "--往左滑動時的事件";
	public const string UIFLIPTRIGGER_4_1 = "--往右滑動時的事件";

	// UIGauge
	public const string UIGAUGE_1_1 = "--進度條專用物件";
	public const string UIGAUGE_2_1 = "--進度條的增加方向";
	public const string UIGAUGE_3_1 = "--進度條計量";

	// UIPositionRoll
	public const string UIPOSITIONROLL_1_1 = "--位置物件";
	public const string UIPOSITIONROLL_2_1 = "--可移動物件";
	public const string UIPOSITIONROLL_3_1 = "--移動時間";
	public const string UIPOSITIONROLL_4_1 = "--移動motion";

	// UIUVScroll
	public const string UIUVSCROLL_1_1 = "--1格的捲動量";

	// UIUVTilingScroll
	public const string UIUVTILINGSCROLL_1_1 = "--捲動量X";
	public const string UIUVTILINGSCROLL_2_1 = "--捲動量Y";

	// UIVerticalText
	public const string UIVERTICALTEXT_1_1 = "ー";

	// UtilButton
	public const string UTILBUTTON_1_1 = "SE編號";

	// UtilScrollRectSe
	public const string UTILSCROLLRECTSE_1_1 = "--距離";
	/// <summary>
	/// The （s） is stored in fullwidth parentheses as part of the label.
	/// </summary>
	public const string UTILSCROLLRECTSE_2_1 = "--間隔（s）";

	// UtilSlider
	public const string UTILSLIDER_1_1 = "--拖動條方向桿OFF圖像";

	// UtilTextAdjustSize
	public const string UTILTEXTADJUSTSIZE_1_1 = "--可顯示的最大字型尺寸";
	public const string UTILTEXTADJUSTSIZE_2_1 = "--可顯示的最小字型尺寸";
	public const string UTILTEXTADJUSTSIZE_3_1 = "--縮小字型變化值";

	// UtilWebView
	public const string UTILWEBVIEW_1_1 = "虛擬\n網域";
	/// <summary>
	/// Each two-word button label here uses \n to place one word per line. UTILWEBVIEW_1_1 above
	/// shares its first line with UTILWEBVIEWBASE_17_1 to 19_1.
	/// </summary>
	public const string UTILWEBVIEW_2_1 = "單一\nEVENT";
	public const string UTILWEBVIEW_3_1 = "單";
	public const string UTILWEBVIEW_4_1 = "多";
	public const string UTILWEBVIEW_5_1 = "強化";
	public const string UTILWEBVIEW_6_1 = "進化";
	public const string UTILWEBVIEW_7_1 = "公國";
	public const string UTILWEBVIEW_8_1 = "禮物BOX";
	public const string UTILWEBVIEW_9_1 = "好友\n轉蛋";
	public const string UTILWEBVIEW_10_1 = "轉蛋";
	public const string UTILWEBVIEW_11_1 = "劇情";
	public const string UTILWEBVIEW_12_1 = "付費";
	public const string UTILWEBVIEW_13_1 = "標題\n「測試1」";
	/// <summary>
	/// Each path pairs with the label just before it, 14_1 with 13_1 and 16_1 with 15_1, and the
	/// quoted word in the label matches the last path segment, so changing one side alone makes the
	/// pair disagree.
	/// </summary>
	public const string UTILWEBVIEW_14_1 = "/set_title/測試1";
	public const string UTILWEBVIEW_15_1 = "標題\n「測試2」";
	public const string UTILWEBVIEW_16_1 = "/set_title/測試2";

	// UtilWebViewBase
	public const string UTILWEBVIEWBASE_1_1 = "石\n更新";
	/// <summary>
	/// UTILWEBVIEWBASE_2_1 to 16_1 equal UTILWEBVIEW_2_1 to 16_1 one for one, while 1_1 differs and
	/// 17_1 to 21_1 have no counterpart. The groups are separate constants, so edits must be copied
	/// by hand.
	/// </summary>
	public const string UTILWEBVIEWBASE_2_1 = "單一\nEVENT";
	public const string UTILWEBVIEWBASE_3_1 = "單";
	public const string UTILWEBVIEWBASE_4_1 = "多";
	public const string UTILWEBVIEWBASE_5_1 = "強化";
	public const string UTILWEBVIEWBASE_6_1 = "進化";
	public const string UTILWEBVIEWBASE_7_1 = "公國";
	public const string UTILWEBVIEWBASE_8_1 = "禮物BOX";
	public const string UTILWEBVIEWBASE_9_1 = "好友\n轉蛋";
	public const string UTILWEBVIEWBASE_10_1 = "轉蛋";
	public const string UTILWEBVIEWBASE_11_1 = "劇情";
	public const string UTILWEBVIEWBASE_12_1 = "付費";
	public const string UTILWEBVIEWBASE_13_1 = "標題\n「測試1」";
	public const string UTILWEBVIEWBASE_14_1 = "/set_title/測試1";
	public const string UTILWEBVIEWBASE_15_1 = "標題\n「測試2」";
	public const string UTILWEBVIEWBASE_16_1 = "/set_title/測試2";
	public const string UTILWEBVIEWBASE_17_1 = "虛擬\n網域A";
	public const string UTILWEBVIEWBASE_18_1 = "虛擬\n網域B";
	public const string UTILWEBVIEWBASE_19_1 = "虛擬\n網域C";
	public const string UTILWEBVIEWBASE_20_1 = "虛擬\n訪客";
	public const string UTILWEBVIEWBASE_21_1 = "我的主頁\n更新";

	// ImageAnimation
	public const string IMAGEANIMATION_1_1 = "目標";
	public const string IMAGEANIMATION_2_1 = "圖表";
	public const string IMAGEANIMATION_3_1 = "開始編號";
	public const string IMAGEANIMATION_4_1 = "結束編號";
	public const string IMAGEANIMATION_5_1 = "是否於開始時播放";
	public const string IMAGEANIMATION_6_1 = "播放間隔（秒）";
	public const string IMAGEANIMATION_7_1 = "Sprite名稱的格式";
	/// <summary>
	/// A heading line is followed, after \n, by three lines, each naming one option and its effect.
	/// The names Prefix, Postfix and Format are plain text here and are tied to nothing by this
	/// class.
	/// </summary>
	public const string IMAGEANIMATION_8_1 = "指定為Sprite名稱格式的類型\nPrefix：結合前方字串\nPostfix：結合後方字串\nFormat：以string.Format指定";
	public const string IMAGEANIMATION_9_1 = "是否顯示Sprite的原本尺寸";

	// DecryptFileView
	public const string DECRYPTFILEVIEW_1_1 = "目錄：";
	/// <summary>
	/// Ends with a single ellipsis character, not three periods.
	/// </summary>
	public const string DECRYPTFILEVIEW_2_1 = "讀取中…";

	// DebugMenu
	public const string DEBUGMENU_1_2 = "除錯工具";
	/// <summary>
	/// This second DebugMenu header continues the _2 series, so DEBUGMENU_1_2 and DEBUGMENU_1_1
	/// coexist with different text; running numbers restart at 1 for each suffix.
	/// </summary>
	public const string DEBUGMENU_2_2 = "冒險檢查";
	public const string DEBUGMENU_3_2 = "聲音檢查";
	public const string DEBUGMENU_4_2 = "每秒幀數測試";
	public const string DEBUGMENU_5_2 = "刪除消費資料";
	public const string DEBUGMENU_6_2 = "跳過教學";
	public const string DEBUGMENU_7_2 = "切換帳戶";
	public const string DEBUGMENU_8_2 = "切換外部/內部資源";
	public const string DEBUGMENU_9_2 = "一次下載全部更新檔";

	// GachaPageItem
	public const string GACHAPAGEITEM_1_2 = "{0} <color=#A8932C>{1}<size=14>{2}</size></color>為止";

	// PopUpTakeOverDataLink
	public const string POPUPTAKEOVERDATALINK_1_2 = "帳號繼承";

	// PopUpTakeOverUserLink
	public const string POPUPTAKEOVERUSERLINK_1_2 = "繼承碼資訊";

	// PopUpUnionBattleTimeExtension
	public const string POPUPUNIONBATTLETIMEEXTENSION_1_2 = "敵軍來襲剩餘時間\n要延長<color=red>10分鐘</color>嗎？\n\n";
	public const string POPUPUNIONBATTLETIMEEXTENSION_2_2 = "可延長回合數(剩餘{0}回合)\n消費戰刻石\u3000{1}個";

	// GlobalTextId
	public const string GLOBALTEXTID_1_2 = "復原存檔資料";
	public const string GLOBALTEXTID_2_2 = "存檔資料可能已經損毀，\n可以讀取備份檔案。\n\n要讀取備份檔案嗎？";
	public const string GLOBALTEXTID_3_2 = "讀取失敗";
	public const string GLOBALTEXTID_4_2 = "備份資料讀取失敗。\n請重新登錄用戶。";
	public const string GLOBALTEXTID_5_2 = "刪除暫存檔";
	public const string GLOBALTEXTID_6_2 = "一旦刪除儲存的資料\n會再次下載。";
	/// <summary>
	/// GLOBALTEXTID_7_2 to 10_2 continue 6_2: 7_2 opens with two \n so a blank line follows 6_2,
	/// and 7_2, 8_2 and 9_2 each end mid-sentence. The text reads correctly only when joined in
	/// order 6, 7, 8, 9, 10 with nothing between the parts.
	/// </summary>
	public const string GLOBALTEXTID_7_2 = "\n\n※遊戲進行中頻繁發生強制結束遊戲等，\n檔案可能有毀損的情況，";
	public const string GLOBALTEXTID_8_2 = "可能以此改善。\n※因資料再次下載";
	public const string GLOBALTEXTID_9_2 = "需要花費一些時間，\n建議於Wi-Fi環境下執行。\n※玩家的";
	public const string GLOBALTEXTID_10_2 = "遊戲資料不會被刪除。\n\n確定要刪除暫存檔？";
	public const string GLOBALTEXTID_11_2 = "繼承資料";
	/// <summary>
	/// 12_2 to 15_2 follow the same pattern after 11_2: 12_2 and 13_2 end at a comma, and 15_2
	/// begins with two \n. They read as one message only when joined in order.
	/// </summary>
	public const string GLOBALTEXTID_12_2 = "繼承資料必須重新「繼承密碼登錄」。\n根據您繼承的資料，";
	public const string GLOBALTEXTID_13_2 = "您可以接續遊玩\n已登錄的資料。\n\n選擇「繼承帳號」後，";
	public const string GLOBALTEXTID_14_2 = "會顯示引繼帳號登錄畫面，\n輸入引繼帳號的玩家ID與引繼碼之後，請依畫面指示引繼帳號。";
	public const string GLOBALTEXTID_15_2 = "\n\n執行繼承資料？";
	public const string GLOBALTEXTID_16_2 = "繼承資料完畢";
	public const string GLOBALTEXTID_17_2 = "已完成繼承資料。即將返回標題畫面。";
	/// <summary>
	/// Same value as GLOBALTEXTID_11_2; the two are separate constants.
	/// </summary>
	public const string GLOBALTEXTID_18_2 = "繼承資料";
	public const string GLOBALTEXTID_19_2 = "繼承資料失敗。";
	public const string GLOBALTEXTID_20_2 = "請輸入";
	public const string GLOBALTEXTID_21_2 = "確認";
	public const string GLOBALTEXTID_22_2 = "要結束遊戲嗎？";
	public const string GLOBALTEXTID_23_2 = "使用規範‧隱私權政策";

	// Adjust
	public static string GetAdjustEventToken(string key)
	{
		// Maps ten fixed event keys to token strings by exact, case-sensitive ordinal comparison:
		// "purchase" returns ADJUST_TOKEN_PURCHASE, while "Purchase" or " purchase" matches no
		// case. A null key is allowed in a string switch and matches no case, so it reaches the
		// fallback instead of throwing.
		switch (key)
		{
		// Each key maps to exactly one token. Matching is on the whole string, so "tutorial" and
		// "tutorial_complete" are separate cases and neither matches by prefix.
		case "account_make":
			return "ADJUST_TOKEN_ACCOUNT_MAKE";
		case "character_make":
			return "ADJUST_TOKEN_CHARACTER_MAKE";
		case "level_up":
			return "ADJUST_TOKEN_LEVEL_UP";
		case "patch_complete":
			return "ADJUST_TOKEN_PATCH_COMPLETE";
		case "purchase":
			return "ADJUST_TOKEN_PURCHASE";
		// Matches only the key spelled exactly stage_archieved; any other spelling falls through
		// to the empty result.
		case "stage_archieved":
			return "ADJUST_TOKEN_STAGE_ARCHIEVED";
		case "stone_use":
			return "ADJUST_TOKEN_STONE_USE";
		case "tutorial":
			return "ADJUST_TOKEN_TUTORIAL";
		case "tutorial_complete":
			return "ADJUST_TOKEN_TUTORIAL_COMPLETE";
		// The last listed key. A new event needs its own case here, or it silently falls through
		// to the empty result.
		case "set_user_id":
			return "ADJUST_TOKEN_SET_USER_ID";
		}
		// Reached for null or any unlisted key. Callers get string.Empty instead of an exception,
		// so an empty token is the only sign that a key had no mapping.
		return string.Empty;
	}
}
