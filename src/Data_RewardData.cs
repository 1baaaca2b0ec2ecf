using UnityEngine;

/// <summary>
/// 報酬
/// 
/// Data_RewardData.
/// 受け取ったデータをクラスに格納.
/// </summary>
public class Data_RewardData : DataBase
{

	public Data_RewardData(object obj) : base(obj){}

	public Data_RewardData() : base(){}

    /// <summary>
	/// 報酬タイプ
	/// </summary>
    public int reward_type { get; set; }

	/// <summary>
	/// 報酬ID
	/// </summary>
    public uint reward_type_value { get; set; }

	/// <summary>
	/// 報酬数
	/// </summary>
    public int reward_count { get; set; }

    /// <summary>
    /// 表示用報酬タイプ
    /// </summary>
    public int present_type { get; private set; }

    /// <summary>
	/// 報酬ID
    /// </summary>
    public uint present_value { get; private set; }

    /// <summary>
	/// 報酬数
    /// </summary>
    public int present_count { get; private set; }


    /// <summary>
    /// Not read from the reply; it is filled in by display code.
    /// </summary>
    public Sprite icon { get; set; }


    public string item_name { get; set; }


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);
		
		// reward_* hold the actual reward, and present_* hold the version shown on screen; both
		// triples are read separately and can differ.
		reward_type = getValue<int>("reward_type");
        reward_type_value = getValue<uint>("reward_type_value");
		reward_count = getValue<int>("reward_count");

        present_type = getValue<int>("present_type");
		present_value = getValue<uint>("present_value");
		present_count = getValue<int>("present_count");
	}
}
