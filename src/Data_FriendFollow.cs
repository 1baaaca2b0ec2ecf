//////////////////////////////////////////////////////////////////////////////////////
// フレンドフォローリクエスト
//////////////////////////////////////////////////////////////////////////////////////

public class Data_FriendFollow : DataBase
{
    public Data_FriendFollow(object obj) : base(obj) {   }
    public Data_FriendFollow() { }

    public int FriendFollowResultType { get; private set; }		// フォロー結果
    public int FriendType { get; private set; }					// フレンド設定値

    /// <summary>
    /// Both values stay raw ints. Their meaning is decided by the code that reads them.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);
        // The key is followResultType, while the property is named FriendFollowResultType.
        FriendFollowResultType = getValue<int>("followResultType");
        FriendType = getValue<int>("friendType");
    }
}
