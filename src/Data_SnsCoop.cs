using UnityEngine;

/// <summary>
/// SNS連携のデータ管理
/// 
/// Data_SnsCoop.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_SnsCoop : DataBase
{
	public Data_SnsCoop(object obj) : base(obj){}
    public Data_SnsCoop() {}

    /// <summary>
    /// 報酬の受け取り状態
    /// </summary>
    public eRecieveType recieve_type { get; set; }

    /// <summary>
    /// Twitter文章
    /// </summary>
    public string twitter_text { get; private set; }

    /// <summary>
    /// LINE文章
    /// </summary>
    public string line_text { get; private set; }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)	{
		base.Init(obj);

        // Read as uint and cast straight to the enum; values above 2 become unnamed enum values.
        recieve_type = (eRecieveType)getValue<uint>("sns_reward_type");

		twitter_text = getValue<string>("twitter_text");
		line_text = getValue<string>("line_text");		
	}


    #region ENUM
    /// <summary>
    /// The order matters: None=0, Yet=1, Recieved=2 must match the server's sns_reward_type
    /// numbers.
    /// </summary>
    public enum eRecieveType : int
    {
        None,                   // 報酬対象外
        Yet,                    // 報酬未受け取り
        Recieved,               // 報酬受け取り済
    }
    #endregion
}
