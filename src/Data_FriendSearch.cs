//////////////////////////////////////////////////////////////////////////////////////
// フレンド検索
//////////////////////////////////////////////////////////////////////////////////////

public class Data_FriendSearch : DataBase
{
    public Data_FriendSearch(object obj) : base(obj) {   }
    public Data_FriendSearch() { }

    public int FriendSearchResultType	{ get; private set; }	// フレンド検索結果
    public int FriendType				{ get; private set; }	// フレンド設定値
    public uint UserId					{ get; private set; }	// ユーザーID
    public uint LeaderCardId			{ get; private set; }	// リーダーカードID
    public string UserName				{ get; private set; }	// ユーザー名
    public int UserLevel				{ get; private set; }	// ユーザーレベル
    public string LastLoginDisp			{ get; private set; }	// 最終ログイン表示
    public int iconType                 { get; private set; }   // ユーザーアイコン
    public int specialSkillDropMagnify  { get; private set; }   // フレンドキャラ特技ドロップ確率(倍率)

    public override void Init(object obj)
    {
        // Every top-level key is checked with Contains first. A partial response, such as one
        // without followResultType, leaves the matching property at 0 or null instead of reading
        // it.
        base.Init(obj);
        if ( Contains("followResultType") ) {
            // The result code shares the followResultType key with Data_FriendFollow.
            FriendSearchResultType = getValue<int>("followResultType");
        }
        if (Contains("friendType") ) {
            FriendType = getValue<int>("friendType");
        }
        if (Contains("simpleUserData") ) {
            // Reads the same nested simpleUserData object as Data_FriendProfile, minus nickname
            // and birthday. No deck is parsed here.
            DataBase simple_user_data = new DataBase(getValue<object>("simpleUserData"));
            if (simple_user_data != null) {
                // The inner keys are not checked with Contains; only the presence of
                // simpleUserData itself is.
                UserId = simple_user_data.getValue<uint>("user_id");
                UserName = simple_user_data.getValue<string>("user_name");
                LeaderCardId = simple_user_data.getValue<uint>("mst_card_id");
                UserLevel = simple_user_data.getValue<int>("user_level");
                LastLoginDisp = simple_user_data.getValue<string>("last_login_str");
                iconType = simple_user_data.getValue<int>("iconType");
                specialSkillDropMagnify = simple_user_data.getValue<int>("specialSkillDropMagnify");
            }
        }
    }
}
