/*
 * Parses one friend row from the payload into read-only properties. These include a login
 * timestamp and a list of equipped honors.
 */
using System;
using System.Collections.Generic;


//////////////////////////////////////////////////////////////////////////////////////
// フレンドパラメータ
//////////////////////////////////////////////////////////////////////////////////////

public class Data_FriendListParam : DataBase
{
    public Data_FriendListParam(object obj) : base(obj) {   }
    public Data_FriendListParam() { }

    public uint UserId					{ get; private set; }	// ユーザID
    public uint LeaderCardId			{ get; private set; }	// リーダーカードID
    public string UserName				{ get; private set; }	// ユーザ名
    public int UserLevel				{ get; private set; }	// ユーザレベル
    public DateTime LastLoginTime		{ get; private set; }	// 最終ログイン時刻
    public string LastLoginDisp			{ get; private set; }	// 最終ログイン表示
    public int FriendType				{ get; private set; }	// フレンドセット
    public List<Data_Honor> equippedHonorList { get; private set; } // フレンドセットのユーザー称号情報
    public int iconType              { get; private set; }    // ユーザーアイコン
    public int specialSkillDropMagnify    { get; private set; }   // フレンドキャラ特技ドロップ確率(倍率)
    public override void Init(object obj)
    {
        base.Init(obj);
        UserId = getValue<uint>("user_id");
        LeaderCardId = getValue<uint>("mst_card_id");
        UserName = getValue<string>("user_name");
        UserLevel = getValue<int>("user_level");
        // last_login_time is optional. When present, its long value is converted through
        // Global.FromUnixTime. Otherwise LastLoginTime gets new DateTime(), which equals
        // DateTime.MinValue, and callers can test for that value.
        if ( Contains("last_login_time") ) {
            long t = getValue<long>("last_login_time");
            LastLoginTime = Global.FromUnixTime(t);
        } else {
            LastLoginTime = new DateTime();
        }
        // LastLoginDisp is a ready-made display string taken from last_login_str, independent of
        // the LastLoginTime conversion above.
        LastLoginDisp = getValue<string>("last_login_str");
        FriendType = getValue<int>("friend_type");
        // Each entry becomes a Data_Honor, whose object constructor calls its own Init.
        equippedHonorList = CreateList<Data_Honor>("userEquippedHonorList");
        iconType = getValue<int>("iconType");
        specialSkillDropMagnify = getValue<int>("specialSkillDropMagnify");
    }
}
