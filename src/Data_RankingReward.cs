using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// ランキング報酬
/// 
/// Data_RankingReward.
/// 受け取ったデータをクラスに格納
/// </summary>
public class Data_RankingReward : DataBase {
	public Data_RankingReward(object obj) : base(obj){
	}

	public Data_RankingReward() : base(){
	}
	/// <summary>
	/// 報酬アチーブID.
	/// </summary>
	public uint achieve_id { get; private set;}
	/// <summary>
	/// 開始ランク
	/// </summary>
	public ulong start_rank {get; private set;}
	/// <summary>
	/// 終端ランク
	/// </summary>
	public ulong end_rank { get; private set;}
	/// <summary>
	/// 報酬受け取りで使われている文字
	/// </summary>
	public string rankText { get; private set;}
	/// <summary>
	/// 報酬受け取り状態
	/// </summary>
	public Configuration.eReceiveButtonType receive_type { get; set; }
	/// <summary>
	/// 報酬配列
	/// </summary>
	public List<Data_RewardData> presentList { get; private set; }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="obj"></param>
	public override void Init(object obj)
	{
		base.Init(obj);

		achieve_id = getValue<uint>("achieve_id");
		start_rank = getValue<ulong>("start_rank");
		end_rank = getValue<ulong>("end_rank");
		// "rankText" takes priority over "border_text"; if neither key is present, rankText stays
		// null.
		if(Contains("rankText"))
		{
			rankText = getValue<string>("rankText");
		}else if(Contains("border_text")){
			rankText = getValue<string>("border_text");
		}
		// receive_type has a public setter so screens can change the button state after claiming a
		// reward.
		receive_type = getValue<Configuration.eReceiveButtonType>("receive_type");
		presentList = this.CreateList<Data_RewardData>("presentList", null);
	}
}
