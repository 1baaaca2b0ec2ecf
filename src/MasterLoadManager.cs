/*
 * Runs the same eighteen master tables through four static steps. DataIsFileExist checks each
 * table's file, DataAllLoad creates each table from its file name, IsDataLoadComplete asks whether
 * each has finished reading, and DataAllRelease releases them. All four list the tables in the
 * same order with the same file names, so a table added to one list must be added to the others
 * for its checks to cover it. The class holds no state of its own.
 */
using UnityEngine;

/// <summary>
/// 全マスタのロードと保持管理する
/// </summary>
public class MasterLoadManager : MonoBehaviour 
{
	/// <summary>
	/// The numbers are set explicitly, so reordering members does not change them. Each table
	/// passes its own member to Create in DataAllLoad.
	/// </summary>
	public enum eMasterType
	{
		eCardLevel 		= 0,// カードレベル		//
		eCard 			= 1,// カード			//
		eCharaMessage 	= 2,// キャラメッセージ		//
		eChara			= 3,// キャラ				//
		eSkill			= 4,// スキル				//
		eUnion			= 5,// 連合					//
		eUnitskill		= 6,// ユニットスキル			//
		eItem			= 7,// アイテム				//
		eHonor			= 8,// 称号					//
		eUserLevel		= 9,// ユーザーレベル			//
		eAreaMission	= 10,//	mst_area_mission.scheme			
		eArea			= 11,// mst_area.scheme							
		eMissionrequirement=12,// mst_mission_requirement.scheme			
		eQuest			= 13,// mst_quest.scheme						
		eReward			= 14,// mst_reward.scheme						
		ePersonalBonus	= 15,// mst_personal_bonus.scheme				
		ePersonalStatus	= 16,// mst_personal_status.scheme				
		ePersonal		= 17,// mst_personal.scheme						
		eMainStory		= 18,// メインストーリー
		eDlTxt			= 19,// テキスト解凍する必要のあるもの
	}

    /// <summary>
    /// 必要ファイルの存在チェック
    /// </summary>
    /// <returns></returns>
    public static bool DataIsFileExist()
    {
        // Stops at the first missing file and returns false, so the result tells only that some
        // file is missing, not which. With all eighteen present it returns true.
        if (!MasterCardData.IsFileExist("mst_card")) { return false; }
        if (!MasterPersonalData.IsFileExist("mst_personal")) { return false; }
        if (!MasterPersonalStatusData.IsFileExist("mst_personal_status")) { return false; }
        if (!MasterPersonalBonusData.IsFileExist("mst_personal_bonus")) { return false; }
        if (!MasterSkillData.IsFileExist("mst_skill")) { return false; }

        if (!MasterQuest.IsFileExist("mst_quest")) { return false; }
        if (!MasterArea.IsFileExist("mst_area")) { return false; }
        if (!MasterAreaMission.IsFileExist("mst_area_mission")) { return false; }
        if (!MasterAreaMissionRequirement.IsFileExist("mst_mission_requirement")) { return false; }
        if (!MasterItemData.IsFileExist("mst_item")) { return false; }
        if (!MasterHonorData.IsFileExist("mst_honor")) { return false; }
        if (!MasterCharaData.IsFileExist("mst_chara")) { return false; }
        if (!MasterCharaMessageData.IsFileExist("mst_chara_message")) { return false; }
        if (!MasterUnionData.IsFileExist("mst_union")) { return false; }
        if (!MasterUnitSkillData.IsFileExist("mst_unit_skill")) { return false; }
        if (!MasterCardLevelData.IsFileExist("mst_card_level")) { return false; }
        if (!MasterUserLevelData.IsFileExist("mst_user_level")) { return false; }
        if (!MasterMainStory.IsFileExist("mst_main_story")) { return false; }

        return true;
    }

    /// <summary>
    /// 各マスターデータをロード
    /// </summary>
    public static void DataAllLoad()
    {
        // Each Create pairs a table with its eMasterType member and the file name DataIsFileExist
        // checks, for example MasterCardData with eCard and mst_card. The call order differs from
        // the enum's numeric order.
        MasterCardData.Create(eMasterType.eCard, "mst_card");
        MasterPersonalData.Create(eMasterType.ePersonal, "mst_personal");
        MasterPersonalStatusData.Create(eMasterType.ePersonalStatus, "mst_personal_status");
        MasterPersonalBonusData.Create(eMasterType.ePersonalBonus, "mst_personal_bonus");
        MasterSkillData.Create(eMasterType.eSkill, "mst_skill");

        MasterQuest.Create(eMasterType.eQuest, "mst_quest");
        MasterArea.Create(eMasterType.eArea, "mst_area");
        MasterAreaMission.Create(eMasterType.eAreaMission, "mst_area_mission");
        MasterAreaMissionRequirement.Create(eMasterType.eMissionrequirement, "mst_mission_requirement");
        MasterItemData.Create(eMasterType.eItem, "mst_item");
        MasterHonorData.Create(eMasterType.eHonor, "mst_honor");
        MasterCharaData.Create(eMasterType.eChara, "mst_chara");
        MasterCharaMessageData.Create(eMasterType.eCharaMessage, "mst_chara_message");
        MasterUnionData.Create(eMasterType.eUnion, "mst_union");
        MasterUnitSkillData.Create(eMasterType.eUnitskill, "mst_unit_skill");
        MasterCardLevelData.Create(eMasterType.eCardLevel, "mst_card_level");
        MasterUserLevelData.Create(eMasterType.eUserLevel, "mst_user_level");
        MasterMainStory.Create(eMasterType.eMainStory, "mst_main_story");
    }

    /// <summary>
    /// 全てのデータがロードされたかどうか
    /// </summary>
    /// <returns>The data load complete.</returns>
    public static bool IsDataLoadComplete()
    {
        // Returns false as soon as one table is not finished, so true means all eighteen reported
        // complete. DataAllLoad returns void, so this is where load status is read, and it can be
        // called repeatedly until it returns true.
        if (!MasterCardData.IsReadComplete()) { return false; }
        if (!MasterPersonalData.IsReadComplete()) { return false; }
        if (!MasterPersonalStatusData.IsReadComplete()) { return false; }
        if (!MasterPersonalBonusData.IsReadComplete()) { return false; }
        if (!MasterSkillData.IsReadComplete()) { return false; }
        
        if(!MasterQuest.IsReadComplete()) { return false; }
        if(!MasterArea.IsReadComplete()) { return false; }
        if(!MasterAreaMission.IsReadComplete()) { return false; }
        if(!MasterAreaMissionRequirement.IsReadComplete()) { return false; }
        if(!MasterItemData.IsReadComplete()) { return false; }
        if(!MasterHonorData.IsReadComplete()) { return false; }
        if(!MasterCharaData.IsReadComplete()) { return false; }
        if(!MasterCharaMessageData.IsReadComplete()) { return false; }
        if(!MasterUnionData.IsReadComplete()) { return false; }
        if(!MasterUnitSkillData.IsReadComplete()) { return false; }
        if(!MasterCardLevelData.IsReadComplete()) { return false; }
        if(!MasterUserLevelData.IsReadComplete()) { return false; }
        if (!MasterMainStory.IsReadComplete()) { return false; }
        
        return true;
    }
    
    /// <summary>
    /// 全データ破棄
    /// </summary>
    public static void DataAllRelease()
    {
        // Releases the same eighteen tables, in the same order they are created in DataAllLoad.
        MasterCardData.Release();
        MasterPersonalData.Release();
        MasterPersonalStatusData.Release();
        MasterPersonalBonusData.Release();
        MasterSkillData.Release();

        MasterQuest.Release();
        MasterArea.Release();
        MasterAreaMission.Release();
        MasterAreaMissionRequirement.Release();
        MasterItemData.Release();
        MasterHonorData.Release();
        MasterCharaData.Release();
        MasterCharaMessageData.Release();
        MasterUnionData.Release();
        MasterUnitSkillData.Release();
        MasterCardLevelData.Release();
        MasterUserLevelData.Release();
        MasterMainStory.Release();
    }
	
}
