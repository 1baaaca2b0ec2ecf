/*
 * Parses the union block of the menu data. Init turns the "unionRanking" array into
 * UnionBattleMenuRankingData items through CreateList, then reads the chosen union id, the union
 * point total and the reward badge flag. Each ranking item is a second DataBase class in this
 * file, mapping one union's id, points and rank. Points are kept as strings in both classes, while
 * rank is an int.
 */
using System.Collections.Generic;

//No.56 document.results.data.eventUnionData
public class Data_UnionBattleMenuUnionData : DataBase
{
    public Data_UnionBattleMenuUnionData(object obj) : base(obj) { }

	public Data_UnionBattleMenuUnionData() { }

    //--チャートを取得する編-------------------------------------
    /// <summary>
    /// ユニオンの順位
    /// </summary>
    public List<UnionBattleMenuRankingData> RankingDataList { get; private set; }

    /// <summary>
    /// 選択ユニオンID
    /// </summary>
    public uint SelectUnionId { get; private set; }

    /// <summary>
    /// ユニオンポイント
    /// </summary>
    public string UnionPoint { get; private set; }

    /// <summary>
    /// 報酬を受け取っていない時はtrue 報酬なし，終了後やガチャ期間はfalse
    /// </summary>
    public bool ReceiveRankingRewardFlg { get; private set; }
        
    public override void Init(object obj)
    {
        base.Init(obj);

        // CreateList builds one UnionBattleMenuRankingData per element of "unionRanking", with
        // null as its second argument.
        this.RankingDataList = this.CreateList<UnionBattleMenuRankingData>("unionRanking", null);
        this.SelectUnionId = this.getValue<uint>("mstUnionID");
        this.UnionPoint = this.getValue<string>("getUnionPoint");
        // The "unionRewardBadge" key fills ReceiveRankingRewardFlg through getBool.
        this.ReceiveRankingRewardFlg = this.getBool("unionRewardBadge");
    }
    //---------------------------------------------------------
}

//No.56 document.results.data.eventUnionData
public class UnionBattleMenuRankingData : DataBase
{
    public UnionBattleMenuRankingData(object obj) : base(obj) { }

    public UnionBattleMenuRankingData() { }

    /// <summary>
    /// ユニオンID
    /// </summary>
    public uint UnionId { get; private set; }
    /// <summary>
    /// ポイント
    /// </summary>
    public string Point { get; private set; }
    /// <summary>
    /// 順位
    /// </summary>
    public int Rank { get; private set; }

    //--チャートを取得する編-------------------------------------
    public override void Init(object obj)
    {
        // Maps one ranking row: "mst_union_id" as a uint, "point" as a string and "rank" as an
        // int.
        base.Init(obj);
        this.UnionId = this.getValue<uint>("mst_union_id");
        this.Point = this.getValue<string>("point");
        this.Rank = this.getValue<int>("rank");
    }
    //---------------------------------------------------------
}
