/*
 * Parses user profile data from an object and publishes part of it to the static Global class.
 * Init maps each key into a property and reads the follow counts and the two timestamps only when
 * their keys exist. It ends by calling GlobalUserDataUpdate, so Global matches the last object
 * that Init finished parsing. Only UserAdditionalBp and the two fill-cure times have public
 * setters, so other code can change those after parsing while the rest stay as read.
 */
using System;

/// <summary>
/// ユーザーデータ
/// </summary>
public class Data_User : DataBase
{
    public Data_User(object obj) : base(obj) { }

    //ユーザID
    /// <summary>
    /// ユーザーID
    /// </summary>
    public uint UserId { get; private set; }
    /// <summary>
    /// プレイヤーID
    /// </summary>
    public uint PlayerId { get; private set; }
    /// <summary>
    /// ユーザーニックネーム
    /// </summary>
    public string UserNickName { get; private set; }
    /// <summary>
    /// ユーザーネーム
    /// </summary>
    public string UserName { get; private set; }

    /// <summary>
    /// ユーザ生年月日
    /// </summary>
    public string BirthDay { get; private set; }

    //ユーザーユニオンID
    /// <summary>
    /// ユニオンID
    /// </summary>
    public uint UnionId { get; private set; }

    //ユーザーメインカードID
    /// <summary>
    /// ユーザーのメインカードID
    /// </summary>
    public uint MainCardId { get; private set; }
    /// <summary>
    /// どのサポートキャラを一番気に入ったか
    /// </summary>
    public uint FavoriteCharaId { get; private set; }

    /// <summary>
    /// ユーザー評価値
    /// </summary>
    public int UserExp { get; private set; }
    /// <summary>
    /// ユーザーレベル
    /// </summary>
    public uint UserLevel { get; private set; }
    /// <summary>
    /// Read from the camelCase key "maxLevel", unlike the snake_case keys around it.
    /// </summary>
    public uint UserMaxLevel { get; private set; }
    /// <summary>
    /// 最大bp
    /// </summary>
    public int UserMaxBp { get; private set; }
    /// <summary>
    /// 追加bp
    /// </summary>
    public int UserAdditionalBp { get; set; }
    /// <summary>
    /// 最大追加bp
    /// </summary>
    public int UserMaxAdditionalBp { get; private set; }
    /// <summary>
    /// bp回復時間
    /// </summary>
    public DateTime UserBpFillCureTime { get; set; }
    /// <summary>
    /// 全快にかかる時間
    /// </summary>
    public int BpRecoverTime { get; private set; }

    /// <summary>
    /// 最大sp
    /// </summary>
    public int UserMaxSp { get; private set; }
    /// <summary>
    /// sp回復時間
    /// </summary>
    public DateTime UserSpFillCureTime { get; set; }
    /// <summary>
    /// 全快にかかる時間
    /// </summary>
    public int SpRecoverTime { get; private set; }

    /// <summary>
    /// フォロワー数の最大数
    /// </summary>
    public int UserMaxFollower { get; private set; }
    /// <summary>
    /// フォロワー数
    /// </summary>
    public int UserFollower { get; private set; }

    /// <summary>
    /// Set only when "user_max_follow" is present; see Init.
    /// </summary>
    public int UserMaxFollow { get; private set; }
    public int UserFollow { get; private set; }

    /// <summary>
    /// 噛んだ時のスクリプト
    /// </summary>
    public string BiteMarkScript { get; private set; }

    /// <summary>
    /// Read from "last_evolution_card_id".
    /// </summary>
    public uint LastEvolutionCardId { get; private set; }


    //ダウンロードするバージョン
    public int DownloadVersion { get; private set; }
    /// <summary>
    /// アプリバージョン
    /// </summary>
    public string AppVersion { get; private set; }
    /// <summary>
    /// デバイスコード
    /// </summary>
    public int DeviceCode { get; private set; }
    /// <summary>
    /// デバイス名
    /// </summary>
    public string DeviceName { get; private set; }
    /// <summary>
    /// デバイスバージョン
    /// </summary>
    public string DeviceVersion { get; private set; }
    /// <summary>
    /// ログインハッシュ値
    /// </summary>
    public string LoginHash { get; private set; }

    /// <summary>
    /// 最終データ取得時刻
    /// </summary>
    public DateTime InfoTime { get; private set; }
    /// <summary>
    /// 最終ログイン時刻
    /// </summary>
    public DateTime LastLoginTime { get; private set; }

    /// <summary>
    /// 初心者ミッション受取タイプ
    /// </summary>
    public int BeginnerMissionReceiveType { get; private set; }


    public override void Init(object obj)
    {
        base.Init(obj);

        this.UserId = this.getValue<uint>("user_id");
        this.PlayerId = this.getValue<uint>("player_id");//プレイヤーID
        this.UserNickName = this.getValue<string>("user_nickname");
        this.UserName = this.getValue<string>("user_name");
        this.BirthDay = this.getValue<string>("birthday");
        // The union id comes from "mst_union_id" and the main card id from "mst_card_id".
        this.UnionId = this.getValue<uint>("mst_union_id");
        this.MainCardId = this.getValue<uint>("mst_card_id");
        this.FavoriteCharaId = this.getValue<uint>("favorite_chara_id");
        this.UserExp = this.getValue<int>("user_exp");
        this.UserLevel = this.getValue<uint>("user_level");
        this.UserMaxLevel = this.getValue<uint>("maxLevel");
        this.UserMaxBp = this.getValue<int>("user_max_bp");
        this.UserMaxAdditionalBp = this.getValue<int>("user_max_additional_bp");

        this.UserAdditionalBp = this.getValue<int>("user_additional_bp");
        this.UserBpFillCureTime = this.getValue<DateTime>("user_bp_fill_cure_time");
        // BpRecoverTime and SpRecoverTime are read from PascalCase keys, unlike the other keys
        // here.
        this.BpRecoverTime = this.getValue<int>("BpRecoverTime");

        this.UserMaxSp = this.getValue<int>("user_max_sp");
        this.UserSpFillCureTime = this.getValue<DateTime>("user_sp_fill_cure_time");
        this.SpRecoverTime = this.getValue<int>("SpRecoverTime");

        this.UserMaxFollower = this.getValue<int>("user_max_follower");
        this.UserFollower = this.getValue<int>("user_follower");
        // An absent key leaves UserMaxFollow or UserFollow at its current value: 0 if it has never
        // been set.
        if (Contains("user_max_follow")) 
        {
            this.UserMaxFollow = this.getValue<int>("user_max_follow");
        }
        if (Contains("user_follow")) 
        {
            this.UserFollow = this.getValue<int>("user_follow");
        }

        this.BiteMarkScript = this.getValue<string>("bite_mark_script");
        this.LastEvolutionCardId = this.getValue<uint>("last_evolution_card_id");

        this.DownloadVersion = this.getValue<int>("download_version");

        this.AppVersion = this.getValue<string>("app_version");
        this.DeviceCode = this.getValue<int>("device_code");
        this.DeviceName = this.getValue<string>("device_name");
        this.DeviceVersion = this.getValue<string>("device_version");
        this.LoginHash = this.getValue<string>("login_hash");

        // With no "info_time" key the value falls back to new DateTime(), which equals
        // DateTime.MinValue; the same rule holds for LastLoginTime below.
        if (Contains("info_time")) 
        {
            this.InfoTime = this.getValue<DateTime>("info_time");
        }
        else
        {
            this.InfoTime = new DateTime();
        }

        if (Contains("last_login_time")) 
        {
            this.LastLoginTime = this.getValue<DateTime>("last_login_time");
        }
        else 
        {
            this.LastLoginTime = new DateTime();
        }

        this.BeginnerMissionReceiveType = this.getValue<int>("beginner_mission_receive_type");

        // Must stay last, because it copies properties that are set only in the lines above.
        this.GlobalUserDataUpdate();
    }

	/// <summary>
	/// Copies six values into static Global fields: both ids, both names, the download version and
	/// the favorite character id.
	/// </summary>
	private void GlobalUserDataUpdate()
	{
		Global.UserId = this.UserId;
		Global.PlayerId = this.PlayerId;
		Global.UserName = this.UserName;
		Global.UserNickName = this.UserNickName;
		Global.download_version = this.DownloadVersion;
	    Global.FavoCharaId = this.FavoriteCharaId;
	}
}
