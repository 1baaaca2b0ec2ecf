//No.55 document.results.data.eventUserData
public class Data_UnionBattleMenuUserData : DataBase
{
    public Data_UnionBattleMenuUserData(object obj) : base(obj) { }

	public Data_UnionBattleMenuUserData() { }

    //--チャートを取得する編-------------------------------------
    /// <summary>
    /// ユーザーのランク
    /// </summary>
    public string Rank { get; private set; }

    /// <summary>
    /// ポイント
    /// </summary>
    public string PeriodPoint { get; private set; }
    
    /// <summary>
    /// 次のプレゼント受け取りに必要なポイント
    /// </summary>
    public string NextRewardPoint { get; private set; }

    /// <summary>
    /// エディションタイプ
    /// </summary>
    public enum eEditionType
    {
        /// <summary>
        /// BEFORE is 1 and AFTER is 2. Data_UnionBattleMenu reuses this enum for EventPeriodType.
        /// </summary>
        BEFORE = 1,
        AFTER,
    }
    public eEditionType EditionType { get; private set; }
    /// <summary>
    /// 次のプレゼントの種類
    /// </summary>
    public int NextPresentType { get; private set; }
    /// <summary>
    /// 次のプレゼントの値
    /// </summary>
    public uint NextPresentValue { get; private set; }
    /// <summary>
    /// 次のプレゼントの量
    /// </summary>
    public uint NextPresentCount { get; private set; }

    /// <summary>
    /// 報酬を受け取っていない時はtrue 通常時はfalse
    /// </summary>
    public bool ReceiveRewardFlg { get; private set; }

    /// <summary>
    /// falseの場合ユニオン配置不可
    /// </summary>
    public bool IsOtherUnionAtack { get; private set; }


    /// <summary>
    /// Maps the event user keys to properties. Rank and the two point values stay strings, while
    /// the next present's type, value and count are numeric.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);
        
        this.Rank = this.getValue<string>("rank");
        this.PeriodPoint = this.getValue<string>("point");
        // The point still needed for the next reward comes from "nextRewardNecessaryPoint".
        this.NextRewardPoint = this.getValue<string>("nextRewardNecessaryPoint");
        this.EditionType = this.getValue<eEditionType>("editionType");
        this.NextPresentType = this.getValue<int>("presentType");
        this.NextPresentValue = this.getValue<uint>("presentValue");
        this.NextPresentCount = this.getValue<uint>("presentCount");
        this.ReceiveRewardFlg = this.getBool("userRewardBadge");
        // Both flags go through getBool; the "eventBattleFlg" key is what fills IsOtherUnionAtack.
        this.IsOtherUnionAtack = this.getBool("eventBattleFlg");
    }
    //---------------------------------------------------------
}
