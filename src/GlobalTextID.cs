/// <summary>
/// Holds the string values that screens use to fetch or show text, grouped by the prefixes COMMON,
/// STATUS, CARD_STATUS, SKINSHIP, FRIEND, SHOP, BILLING, PROFILE, GACHA, DATA, BATTLE, TUTORIAL,
/// UNION_BATTLE and TITLE. Most values are lowercase keys that repeat the field name, so a field
/// and its key are easy to match, though some differ in spelling or word order. Later fields
/// instead hold format strings with {0}-style placeholders, single separator characters, or display
/// text written directly in Traditional Chinese. Every field is static readonly rather than const,
/// so values are read at run time and cannot be used as switch case labels.
/// </summary>
public class GlobalTextID {

    //-- 共通 --
    public static readonly string COMMON_NO  = "common_no";
    public static readonly string COMMON_YES = "common_yes";
    public static readonly string COMMON_ITEM_COUNT_MAI = "common_item_count_mai";
    public static readonly string COMMON_ITEM_COUNT_PT  = "common_item_count_pt";
    public static readonly string COMMON_SENGOKUISHI    = "common_sengokuishi";
    public static readonly string COMMON_PAY_SENGOKUISHI= "common_pay_sengokuishi";
    public static readonly string COMMON_ALERT    = "common_alert";
    public static readonly string COMMON_ALL_ARMY = "common_all_army";
    public static readonly string COMMON_CONF     = "common_conf";
    /// <summary>
    /// The key does not follow the field name: it reads common_recieve_popup_title, with popup
    /// placed before title, so a search for this key has to use the value text.
    /// </summary>
    public static readonly string COMMON_TITLE_RECIEVE = "common_recieve_popup_title";
    public static readonly string COMMON_FILTER = "common_filter";
    public static readonly string COMMON_EXCHANGE = "common_exchange";

    //-- ステータス --
    public static readonly string STATUS_GETCARD_COUNT = "status_getcard_count";
    public static readonly string STATUS_BEFORE_EVOLUTION = "status_before_evolution";
    /// <summary>
    /// Code must use the field spelling STAUTS_AFTER_EVOLUTION, while the key it carries is
    /// status_after_evolution, the partner of STATUS_BEFORE_EVOLUTION above.
    /// </summary>
    public static readonly string STAUTS_AFTER_EVOLUTION  = "status_after_evolution";
    public static readonly string STATUS_STORY_RELEASE = "status_story_release";

    //-- 武将ステータス画面 --
    public static readonly string CARD_STATUS_WINDOW_TITLE        = "card_status_window_title";
    public static readonly string CARD_STATUS_TAKEOUT_ALBUM_TITLE = "card_status_takeout_album_title";
    public static readonly string CARD_STATUS_TAKEOUT_ALBUM_CONTENT = "card_status_takeout_album_content";

    //-- 武将スキンシップ --
    public static readonly string SKINSHIP_EVOLUTION_CONFIRM_POPUP_TITLE   = "skinship_evolution_confirm_popup_title";
    public static readonly string SKINSHIP_EVOLUTION_CONFIRM_POPUP_CONTENT = "skinship_evolution_confirm_popup_content";
    public static readonly string SKINSHIP_STATUSUP_POPUP_TITLE  = "skinship_statusup_popup_title";
    public static readonly string SKINSHIP_WINDOW_TITLE          = "skinship_window_title";
    public static readonly string SKINSHIP_PERSONAL_MAP_CHANGE_BTN = "skinship_personal_map_change_btn";
    public static readonly string SKINSHIP_STATUS_CHANGE_BTN     = "skinship_status_change_btn";
    public static readonly string SKINSHIP_TRANSFER_POPUP_TITLE  = "skinship_transfer_popup_title";
    public static readonly string SKINSHIP_MAGIC_QUARTZ_RED      = "skinship_magic_quartz_red";
    public static readonly string SKINSHIP_MAGIC_QUARTZ_YELLOW   = "skinship_magic_quartz_yellow";
    public static readonly string SKINSHIP_MAGIC_QUARTZ_BLUE     = "skinship_magic_quartz_blue";
    public static readonly string SKINSHIP_MAGIC_QUARTZ_GREEN    = "skinship_magic_quartz_green";

    public static readonly string SKINSHIP_BREAKAWAY_LIST_POPUP_TITLE   = "skinship_breakaway_list_popup_title";
    /// <summary>
    /// The value ends in titlte rather than the title ending used by its neighbours, so any text
    /// entry it names must carry that exact spelling to match.
    /// </summary>
    public static readonly string SKINSHIP_BREAKAWAY_RELEASE_POPUP_TITLE = "skinship_breakaway_release_popup_titlte";
    public static readonly string SKINSHIP_BREAKAWAY_RELEASE_POPUP_CONTENT = "skinship_breakaway_release_popup_content";
    public static readonly string SKINSHIP_CARDSTORY_RELEASE_POPUP_TITLE = "skinship_cardstory_release_popup_title";

    //-- 武将ＳＮＳ--
    public static readonly string FRIEND_WINDOW_TITLE           = "friend_window_title";
    public static readonly string FRIEND_LIST_NOT_FOLLOW        = "friend_list_not_follow";
    public static readonly string FRIEND_LIST_NOT_FOLLOWER      = "friend_list_not_follower";
    public static readonly string FRIEND_FOLLOW_COUNT           = "friend_follow_count";
    public static readonly string FRIEND_FOLLOWER_COUNT         = "friend_follower_count";
    public static readonly string FRIEND_SORT_POPUP_TITLE       = "friend_sort_popup_title";
    public static readonly string FRIEND_SEARCH_RESULT_POPUP_NOT_FOUND = "friend_search_result_popup_not_found";
    public static readonly string FRIEND_SEARCH_RESULT_POPUP_MYID = "friend_search_result_popup_myId";
    public static readonly string FRIEND_FOLLOW_FAILD_TITLE  	= "friend_follow_faild_title";
    public static readonly string FRIEND_SEARCH_RESULT_POPUP_TITLE = "friend_search_result_popup_title";
    public static readonly string FRIEND_FOLLOW                 = "friend_follow";
    /// <summary>
    /// FOLLOW_RELEASE and FOLLOWER_RELEASE differ only by ER, as do their keys, and FOLLOW_LIMIT
    /// and FOLLOWER_LIMIT below repeat the pattern, so picking the wrong field silently returns the
    /// other key with no error.
    /// </summary>
    public static readonly string FRIEND_FOLLOW_RELEASE         = "friend_follow_release";
    public static readonly string FRIEND_FOLLOWER_RELEASE       = "friend_follower_release";
    public static readonly string FRIEND_FOLLOWER_RELEASE_CONFIRM_CONTENT = "friend_follower_release_confirm_content";
    public static readonly string FRIEND_FOLLOW_SUCCESS_TITLE   = "friend_follow_success_title";
    public static readonly string FRIEND_FOLLOW_SUCCESS = "friend_follow_success";
    public static readonly string FRIEND_FOLLOW_RELEASE_SUCCESS = "friend_follow_release_success";
    public static readonly string FRIEND_FOLLOWER_RELEASE_SUCCESS = "friend_follower_release_success";
    public static readonly string FRIEND_FOLLOW_LIMIT = "friend_follow_limit";
    public static readonly string FRIEND_FOLLOWER_LIMIT = "friend_follower_limit";
    /// <summary>
    /// The field ends in LIMIMT while the key ends in limit; refer to it in code by the field's own
    /// spelling.
    /// </summary>
    public static readonly string FRIEND_FOLLOW_AND_FOLLOWER_LIMIMT = "friend_follow_and_follower_limit";

    //-- ショップ --
    public static readonly string SHOP_AGE_CONFIRM_POPUP_TITLE      = "shop_age_confirm_popup_title";
    public static readonly string SHOP_AGE_CONFIRM_POPUP_CONTENT    = "shop_age_confirm_popup_content";
    public static readonly string SHOP_MINOR_CONFIRM_POPUP_TITLE    = "shop_minor_confirm_popup_title";
    public static readonly string SHOP_MINOR_POPUP_CONTENT1         = "shop_minor_popup_content1";
    public static readonly string SHOP_MINOR_POPUP_CONTENT2         = "shop_minor_popup_content2";
    public static readonly string SHOP_SPECIFIED_POPUP_TITLE        = "shop_specified_popup_title";
    public static readonly string SHOP_SETTLEMENT_POPUP_TITLE       = "shop_settlement_popup_title";
    public static readonly string SHOP_AGE_CONFIRM_BILLING_OVER_POPUP1_TITLE    = "shop_age_confirm_billing_over_popup1_title";
    public static readonly string SHOP_AGE_CONFIRM_BILLING_OVER_POPUP1_CONTENT  = "shop_age_confirm_billing_over_popup1_content";
    public static readonly string SHOP_AGE_CONFIRM_BILLING_OVER_POPUP2_TITLE    = "shop_age_confirm_billing_over_popup2_title";
    public static readonly string SHOP_AGE_CONFIRM_BILLING_OVER_POPUP2_CONTENT  = "shop_age_confirm_billing_over_popup2_content";
    public static readonly string SHOP_LIST_POPUP_TITLE             = "shop_list_popup_title";
    public static readonly string SHOP_BILLING_SUCCESS_POPUP_TITLE  = "shop_billing_success_popup_title";
    public static readonly string SHOP_BILLING_SUCCESS_POPUP_CONTENT= "shop_billing_success_popup_content";
    public static readonly string SHOP_STONE_BREAKDOWN_POPUP_TITLE  = "shop_stone_breakdown_popup_title";
    /// <summary>
    /// The BILLING keys use short TTL, MSG and BTN endings instead of the popup_title and
    /// popup_content endings above, and each TTL key has a MSG key with the same stem.
    /// </summary>
    public static readonly string BILLING_ILL_RCPT_DEL_CONF_TTL     = "billing_ill_rcpt_del_conf_ttl";
    public static readonly string BILLING_ILL_RCPT_DEL_CONF_MSG     = "billing_ill_rcpt_del_conf_msg";
    public static readonly string BILLING_ILL_RCPT_DEL_CONF_BTN     = "billing_ill_rcpt_del_conf_btn";
    public static readonly string BILLING_IOS_STORE_UPD_ERROR_TTL   = "billing_ios_store_upd_error_ttl";
    public static readonly string BILLING_IOS_STORE_UPD_ERROR_MSG   = "billing_ios_store_upd_error_msg";
    public static readonly string BILLING_AND_STORE_UPD_ERROR_TTL   = "billing_and_store_upd_error_ttl";
    public static readonly string BILLING_AND_STORE_UPD_ERROR_MSG   = "billing_and_store_upd_error_msg";
    public static readonly string BILLING_USEID_ERROR_TTL           = "billing_useid_error_ttl";
    public static readonly string BILLING_USEID_ERROR_MSG           = "billing_useid_error_msg";

    //-- プロフィール--
    public static readonly string PROFILE_WINDOW_TITLE        = "profile_window_title";
    public static readonly string PROFILE_NAME_CHANGE_POPUP_TITLE     = "profile_name_change_popup_title";
    public static readonly string PROFILE_NAME_CHANGE_POPUP_INVALID_LENGTH   = "profile_name_change_popup_invalid_length";
    public static readonly string PROFILE_NAME_CHANGE_POPUP_SUCCESS     = "profile_name_change_popup_success";

    //-- ガチャ --
    public static readonly string GACHA_WINDOW_TITLE        = "gacha_window_title";
    public static readonly string GACHA_DETAIL_POPUP_TITLE	= "gacha_detail_popup_title";
    public static readonly string GACHA_DISCHARGE           = "gacha_discharge";
    public static readonly string GACHA_UNION_CHANGE_POPUP_TITLE    = "gacha_union_change_popup_title";
    /// <summary>
    /// The key adds a present segment, gacha_result_present_popup_title, which the field name does
    /// not show.
    /// </summary>
    public static readonly string GACHA_RESULT_POPUP_TITLE = "gacha_result_present_popup_title";
    public static readonly string GACHA_CONSUME_ITEM_KO = "gacha_consume_item_ko";
    public static readonly string GACHA_CONSUME_ITEM_MAI ="gacha_consume_item_mai";
    public static readonly string GACHA_CONSUME_ITEM_PT = "gacha_consume_item_pt";
    public static readonly string GACHA_DISCHARGE_RARE_ITEM = "gacha_discharge_rare_item";
    public static readonly string GACHA_CONSUME_CONFIRM_POPUP_TITLE    = "gacha_consume_confirm_popup_title";
    public static readonly string GACHA_CONSUME_CONFIRM_POPUP_GET_BATTLE  = "gacha_consume_confirm_popup_get_battle";

    public static readonly string GACHA_CONSUME_CONFIRM_POPUP_GET_EVENT  = "gacha_consume_confirm_popup_get_event";
    public static readonly string GACHA_CONSUME_CONFIRM_POPUP_USE_ITEM    = "gacha_consume_confirm_popup_use_item";
    /// <summary>
    /// Same ending as GACHA_CONSUME_CONFIRM_POPUP_USE_ITEM with scout inserted, so the two are
    /// separate keys and one does not stand in for the other.
    /// </summary>
    public static readonly string GACHA_SCOUT_CONSUME_CONFIRM_POPUP_USE_ITEM = "gacha_scout_consume_confirm_popup_use_item";
    public static readonly string GACHA_CONSUME_CONFIRM_POPUP_NOT_BILLING_ITEM  = "gacha_consume_confirm_popup_not_billing_item";
    public static readonly string GACHA_CONSUME_CONFIRM_POPUP_NOT_ITEM    = "gacha_consume_confirm_popup_not_item";
    public static readonly string GACHA_CONSUME_CONFIRM_POPUP_NOT_BILLING_ITEM_COUNT = "gacha_consume_confirm_popup_not_billing_item_count";
    public static readonly string GACHA_DISCHARGE_POPUP_DECISION_RATE  = "gacha_discharge_popup_decision_rate";
    public static readonly string GACHA_DISCHARGE_POPUP_NORMAL_RATE    = "gacha_discharge_popup_normal_rate";
    public static readonly string GACHA_DISCHARGE_POPUP_TOP_EXPLAIN    = "gacha_discharge_popup_top_explain";
    public static readonly string GACHA_DISCHARGE_POPUP_BOTTOM_EXPLAIN = "gacha_discharge_popup_bottom_explain";
    public static readonly string GACHA_ONCE_LIMIT_POPUP_TITLE      = "gacha_once_limit_popup_title";
    public static readonly string GACHA_ONCE_LIMIT_POPUP_CONTENT    = "gacha_once_limit_popup_content";
    public static readonly string GACHA_ONCE_LIMIT_RESULT_POPUP_TITLE       = "gacha_once_limit_result_popup_title";
    public static readonly string GACHA_ONCE_LIMIT_RESULT_POPUP_CONTENT     = "gacha_once_limit_result_popup_content";
    public static readonly string GACHA_SCOUT_LIST_TITLE = "gacha_scout_list_title";
    public static readonly string GACHA_SCOUT_POPUP_CONFIRM = "gacha_scout_popup_confirm";

    //-- リダイレクト --
    public static readonly string DATA_REGIST_POPUP_TITLE   = "data_regist_popup_title";
    /// <summary>
    /// These DATA_ fields hold lowercase keys, while the later DATA_CONNECT, DATA_REPAIR and
    /// DATA_TAKEOVER_CONNECT fields hold literal text, so under this one prefix the two kinds
    /// cannot be told apart by name.
    /// </summary>
    public static readonly string DATA_REGIST_POPUP_CONTENT = "data_regist_popup_content";
    public static readonly string DATA_TAKEOVER_POPUP_TITLE     = "data_takeover_popup_title";
    public static readonly string DATA_TAKEOVER_POPUP_CONTENT   = "data_takeover_popup_content";
    /// <summary>
    /// Both button keys insert a data segment before set or connect, as in
    /// data_takeover_popup_data_set_btn, which the field names leave out.
    /// </summary>
    public static readonly string DATA_TAKEOVER_POPUP_SET_BTN   = "data_takeover_popup_data_set_btn";
    public static readonly string DATA_TAKEOVER_POPUP_CONNECT_BTN = "data_takeover_popup_data_connect_btn";
    public static readonly string DATA_TAKEOVER_REGIST_SUCCESS_TITLE    = "data_takeover_regist_success_title";
    public static readonly string DATA_TAKEOVER_REGIST_SUCCESS_CONTENT  = "data_takeover_regist_success_content";
    public static readonly string DATA_TAKEOVER_REGIST_FAILD_TITLE      = "data_takeover_regist_faild_title";
    public static readonly string DATA_TAKEOVER_REGIST_FAILD_CONTENT    = "data_takeover_regist_faild_content";

    //-- ユニット編成--
    public static readonly string CARDSTORY_TITLE           = "cardstory_title";
    public static readonly string UNITEDIT_MENU_TITLE       = "unitedit_menu_title";

    //-- バトル --
    public static readonly string BATTLE_LOSE_MESSAGE1 = "battle_lose_message1";
    public static readonly string BATTLE_LOSE_MESSAGE2 = "battle_lose_message2";
    public static readonly string BATTLE_LOSE_MESSAGE2_NOT_HAVE_STONE   = "battle_lose_message2_not_have_stone";
    public static readonly string BATTLE_CONTINUE_TITLE     = "battle_continue_title";
    public static readonly string BATTLE_CONTINUE_MESSAGE   = "battle_continue_message";
    public static readonly string BATTLE_RAIDLOSE_TITLE     = "battle_raidlose_title";
    public static readonly string BATTLE_RAIDLOSE_MESSAGE   = "battle_raidlose_message";

    public static readonly string BATTLE_HEAL_POINT  = "battle_heal_point";
    public static readonly string BATTLE_WAVE_REWARD_TITLE   = "battle_wave_reward_title";
    public static readonly string BATTLE_MENU_TITLE          = "battle_menu_title";

    public static readonly string BATTLE_OPTION_BUTTON = "battle_option_button";
    public static readonly string BATTLE_HISPEED_BUTTON = "battle_hispeed_button";
    public static readonly string BATTLE_SKIP_BUTTON = "battle_skip_button";
    public static readonly string BATTLE_RETIRE_BUTTON = "battle_retire_button";
    public static readonly string BATTLE_RETIRE_TITLE = "battle_retire_title";
    public static readonly string BATTLE_RETIRE_MESSAGE = "battle_retire_message";
    public static readonly string BATTLE_RETIRE_MESSAGE_NO_REWARD = "battle_retire_message_no_reward";
    public static readonly string BATTLE_RETRY_TITLE = "battle_retry_title";
    public static readonly string BATTLE_RETRY_MESSAGE = "battle_retry_message";
    public static readonly string BATTLE_RESULT_AREAREWARD_TITLE = "battle_result_areareward_title";
    /// <summary>
    /// The key starts with battlemenu_ as one word, unlike the battle_ keys around it.
    /// </summary>
    public static readonly string BATTLEMENU_TROOPSELECT_NON_CARD           = "battlemenu_troopselect_non_card";

    public static readonly string BATTLE_RAID_TITLE = "battle_raid_title";

    public static readonly string BATTLE_RESULT_EVENTPOINT_TITLE = "battle_result_eventpoint_title";
    public static readonly string BATTLE_RESULT_EVENTPOINT_TEXT = "battle_result_eventpoint_text";
    public static readonly string BATTLE_RESULT_EVENTPOINT_FORMAT = "battle_result_eventpoint_format";
    public static readonly string BATTLE_RESULT_EVENTPOINT_POINT_FORMAT = "battle_result_eventpoint_point_format";
    public static readonly string BATTLE_RESULT_EVENTPOINT_RATE_TEXT = "battle_result_eventpoint_rate_text";

    /// <summary>
    /// Both EVENTREWAER fields carry keys spelled eventreward: battle_result_eventreward_title and
    /// battle_result_eventreward_point.
    /// </summary>
    public static readonly string BATTLE_RESULT_EVENTREWAER_TITLE = "battle_result_eventreward_title";
    public static readonly string BATTLE_RESULT_EVENTREWAER_POINT = "battle_result_eventreward_point";

    public static readonly string ADV_OPTION_SKIP = "adv_option_skip";
    public static readonly string ADV_SKIP_CONF_MESSAGE = "adv_skip_conf_message";
    /// <summary>
    /// The key is result_reward_title_reward although the field spells REWAED.
    /// </summary>
    public static readonly string RESULT_REWAED_TITLE_REWARD = "result_reward_title_reward";
    public static readonly string RESULT_MISSION_INFO = "result_mission_info";
    public static readonly string ADV_LAST_CONTINUE = "adv_last_continue";

    // チュートリアル
    public static readonly string TUTORIAL_START_MESSAGE = "Tutorial_Start_Message";
    /// <summary>
    /// Tutorial keys are mixed case, such as Tutorial_Start_Message, unlike the lowercase keys
    /// above, so the capitals must be kept if keys are compared case-sensitively. This field says
    /// TIME, but its key is Tutorial_Start_Title.
    /// </summary>
    public static readonly string TUTORIAL_START_TIME = "Tutorial_Start_Title";

    /// <summary>
    /// The field uses POP and spells UINONSELECT, while the key is
    /// popup_tutorial_unionselect_message.
    /// </summary>
    public static readonly string POP_TUTORIAL_UINONSELECT_MESSAGE = "popup_tutorial_unionselect_message";

    public static readonly string TUTORIAL_SKIP_SKINSHIP= "Tutorial_Skip_Skinship";
    public static readonly string TUTORIAL_SKIP_BATTLE  = "Tutorial_Skip_Battle";
    public static readonly string TUTORIAL_SKIP_STORY   = "Tutorial_Skip_Story";
    /// <summary>
    /// The EFFOR fields carry keys ending in Error and Error_Title, in the same mixed case as the
    /// tutorial keys.
    /// </summary>
    public static readonly string SKINSHIPITEMTRANSFER_EFFOR = "SkinshipItemTransfer_Error";
    public static readonly string SKINSHIPITEMTRANSFER_EFFOR_TITLE = "SkinshipItemTransfer_Error_Title";

    // 常時抗戦
    public static readonly string COOP_MAIN_RANKING_GETPOINT_TITLE = "coop_main_ranking_getpoint_title";

    //-- 戦力データ --
    public static readonly string UNION_BATTLE_TITLE = "unionbattle_title";
    /// <summary>
    /// Every UNION_BATTLE key writes unionbattle as one word, and this one orders the words as
    /// top_contribute_union rather than following the field's TOP_UNION_CONTRIBUTE.
    /// </summary>
    public static readonly string UNION_BATTLE_TOP_UNION_CONTRIBUTE_FORMAT = "unionbattle_top_contribute_union_format";
    public static readonly string UNION_BATTLE_TOP_USER_RANKING_FORMAT = "unionbattle_top_user_ranking_format";
    public static readonly string UNION_BATTLE_TOP_BEFORE_PERIOD = "unionbattle_top_before_period";
    public static readonly string UNION_BATTLE_TOP_AFTER_PERIOD = "unionbattle_top_after_period";
    public static readonly string UNION_BATTLE_UNION_REWARD_TITLE = "unionbattle_union_reward_title";
    public static readonly string UNION_BATTLE_RANKING_GETPOINT_TITLE_COLON = "unionbattle_ranking_getpoint_title_colon";
    /// <summary>
    /// From here the values stop being lookup keys: this one is a format string whose {0} is filled
    /// by string.Format, and most later fields are literal display text.
    /// </summary>
    public static readonly string TITLE_APP_VERSION_FORMAT = "APPver={0}";
    /// <summary>
    /// string.Format(TITLE_USER_ID_FORMAT, 12345) gives UseID=12345, so the printed label reads
    /// UseID even though the field says USER_ID.
    /// </summary>
    public static readonly string TITLE_USER_ID_FORMAT = "UseID={0}";

    //-- タイトル 呼び戻し --
    public static readonly string TITLE_BACKUP_LOAD_POPUP_TITLE    = "復原存檔資料";
    /// <summary>
    /// Display text, not a key: each \n is a line break in the popup body, so a rewording must keep
    /// them where the lines should break.
    /// </summary>
    public static readonly string TITLE_BACKUP_LOAD_POPUP_CONTENT  = "存檔資料可能已經損毀，\n可以讀取備份檔案。\n\n要讀取備份檔案嗎？";
    public static readonly string TITLE_BACKUP_LOAD_FAILED_POPUP_TITLE   = "讀取失敗";
    public static readonly string TITLE_BACKUP_LOAD_FAILED_POPUP_CONTENT = "備份資料讀取失敗。\n請重新登錄用戶。";
    public static readonly string DATA_REPAIR_POPUP_TITLE   = "刪除暫存檔";
    /// <summary>
    /// The longest body text; each \n is a hard line break, and each doubled \n\n leaves a blank
    /// line between paragraphs.
    /// </summary>
    public static readonly string DATA_REPAIR_POPUP_CONTENT = "一旦刪除儲存的資料\n會再次下載。\n\n※遊戲進行中頻繁發生強制結束遊戲等，\n檔案可能有毀損的情況，可能以此改善。\n※因資料再次下載需要花費一些時間，\n建議於Wi-Fi環境下執行。\n※玩家的遊戲資料不會被刪除。\n\n確定要刪除暫存檔？";
    public static readonly string DATA_CONNECT_POPUP_TITLE  = "繼承資料";
    public static readonly string DATA_CONNECT_POPUP_CONTENT= "繼承資料必須重新「繼承密碼登錄」。\n根據您繼承的資料，您可以接續遊玩\n已登錄的資料。\n\n選擇「繼承帳號」後，會顯示引繼帳號登錄畫面，\n輸入引繼帳號的玩家ID與引繼碼之後，請依畫面指示引繼帳號。\n\n執行繼承資料？";
    public static readonly string DATA_TAKEOVER_CONNECT_SUCCESS_TITLE   = "繼承資料完畢";
    public static readonly string DATA_TAKEOVER_CONNECT_SUCCESS_CONTENT = "已完成繼承資料。即將返回標題畫面。";
    /// <summary>
    /// Holds the same text as DATA_CONNECT_POPUP_TITLE, but the two are separate fields, so
    /// changing one leaves the other unchanged.
    /// </summary>
    public static readonly string DATA_TAKEOVER_CONNECT_FAILD_TITLE  = "繼承資料";
    public static readonly string DATA_TAKEOVER_CONNECT_FAILD_CONTENT = "繼承資料失敗。";
    public static readonly string USER_REGIST_POPUP_TITLE = "請輸入";

    /// <summary>
    /// string.Format(CARD_NICKNAME_FORMAT, "a", "b") gives [a] b: {0} goes inside the brackets,
    /// then a space, then {1}.
    /// </summary>
    public static readonly string CARD_NICKNAME_FORMAT = "[{0}] {1}";
    /// <summary>
    /// Despite the _FORMAT ending, these four each hold a single literal character with no
    /// placeholder, so string.Format returns them unchanged.
    /// </summary>
    public static readonly string SLASH_FORMAT = "/";
    public static readonly string PERCENT_FORMAT = "%";
    public static readonly string NEW_LINE_FORMAT = "\n";
    public static readonly string CANNMA_FORMAT = ",";

    //-- アプリ終了 --
    public static readonly string APP_EXIT_POPUP_TITLE   = "確認";
    /// <summary>
    /// Like the title section, this is literal body text shown under the title above, with no key
    /// lookup involved.
    /// </summary>
    public static readonly string APP_EXIT_POPUP_CONTENT = "要結束遊戲嗎？";

    //-- 使用規約 --
    public static readonly string TERMS_OF_SERVICE_POPUP_TITLE = "使用規範‧隱私權政策";
}
