/*
 * Splits a friend payload into two lists, read from the followList and followerList keys. Init
 * parses each entry of both lists as a Data_FriendListParam.
 */
using System.Collections.Generic;


//////////////////////////////////////////////////////////////////////////////////////
// フレンドフォローリスト
//////////////////////////////////////////////////////////////////////////////////////

public class Data_FriendList : DataBase
{
    public Data_FriendList(object obj) : base(obj) {   }
    public Data_FriendList() { }

    public List<Data_FriendListParam> FollowListParam    { get; private set; }
    public List<Data_FriendListParam> FollowerListParam  { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        FollowListParam = CreateList<Data_FriendListParam>("followList");
        FollowerListParam = CreateList<Data_FriendListParam>("followerList");
    }
}
