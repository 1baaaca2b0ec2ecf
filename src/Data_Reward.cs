using UnityEngine;

/// <summary>
/// ミッション報酬
/// 
/// Data_Reward.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_Reward : DataBase
{
	public Data_Reward(object obj) : base(obj){}

	public Data_Reward() : base(){}

	/// <summary>
	/// 報酬タイプ. 
	/// </summary>
	public int RewardType { get; private set; }

	/// <summary>
	/// 報酬ID.
	/// </summary>
	public int RewardID { get; private set; }

	/// <summary>
	/// 報酬数.
	/// </summary>
	public int RewardCount { get; private set; }

	/// <summary>
	/// 報酬名.
	/// </summary>
	public string RewardName { get; private set; }

    /// <summary>
    /// 報酬画像.
    /// </summary>
    public Sprite RewardSprite { get; private set; }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		RewardType = getValue<int> ("rewardType");		
		RewardID = getValue<int> ("rewardID");		
		RewardCount = getValue<int> ("rewardCount");	

        // Name and sprite are set only inside the callback; if GetRewardData completes later, both
        // stay null right after Init returns.
        Global.GetRewardData((Configuration.eRewardType)RewardType, (uint)RewardID, (name, key, sprite)=> {
            RewardName = name;
            RewardSprite = sprite;
        });

	}	
}
