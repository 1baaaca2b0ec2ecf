//////////////////////////////////////////////////////////////////////////////////////
// フレンドプロフィール
//////////////////////////////////////////////////////////////////////////////////////

public class Data_FriendProfile : DataBase
{
    public Data_FriendProfile(object obj) : base(obj) {   }
    public Data_FriendProfile() { }

    public int FriendType            { get; private set; }   // フレンドセットリストに登録されているかを確認するフラグ
    public uint UserId               { get; private set; }   // ユーザID
    public string UserName           { get; private set; }   // ユーザ名
    public string UserNickName       { get; private set; }   // ユーザニックネーム
    public string Birthday           { get; private set; }   // 誕生日
    public uint LeaderCardId         { get; private set; }   // リーダーカードID
    public int UserLevel             { get; private set; }   // ユーザレベル
    public string LastLoginDisp      { get; private set; }   // 最終ログイン表示
    public Data_CardDeck UserCardDeck      { get; private set; }   // ユーザーに紐付くデッキデータ
    public int iconType              { get; private set; }    // ユーザーアイコン
    public int specialSkillDropMagnify    { get; private set; }   // フレンドキャラ特技ドロップ確率(倍率)
    public override void Init(object obj)
    {
        base.Init(obj);
        // FriendType is read from the top level of the payload. Every user field comes from the
        // nested simpleUserData object.
        FriendType = getValue<int>("friendType");
        // When simpleUserData is absent, the user fields are not touched. On a fresh object they
        // stay 0 or null, and only FriendType and the deck get set.
        if (Contains("simpleUserData")) {
            // The nested object is wrapped in a plain DataBase so that its keys can be read with
            // the same getValue accessor.
            DataBase simple_user_data = new DataBase(getValue<object>("simpleUserData"));
            if (simple_user_data != null) {
                UserId = simple_user_data.getValue<uint>("user_id");
                UserName = simple_user_data.getValue<string>("user_name");
                // Nickname and birthday are read here but not by Data_FriendSearch, which
                // otherwise uses the same nested keys.
                UserNickName = simple_user_data.getValue<string>("user_nickname");
                Birthday = simple_user_data.getValue<string>("birthday");
                LeaderCardId = simple_user_data.getValue<uint>("mst_card_id");
                UserLevel = simple_user_data.getValue<int>("user_level");
                LastLoginDisp = simple_user_data.getValue<string>("last_login_str");
                iconType = simple_user_data.getValue<int>("iconType");
                specialSkillDropMagnify = simple_user_data.getValue<int>("specialSkillDropMagnify");
            }
        }
        // The deck is built whether or not simpleUserData exists, from the top-level userDeckData
        // key.
        UserCardDeck = new Data_CardDeck(getValue<object>("userDeckData"));
    }
}
