/// <summary>
/// Holds the result of a skinship evolution. Init unwraps the nested "evolutionDetail" object with
/// a plain DataBase, reads its scenario script ID, and builds a Data_CardParam from its
/// "userCardData" entry.
/// </summary>
public class Data_SkinShipEvolutionResult : DataBase
{
    public Data_SkinShipEvolutionResult(object obj) : base(obj)
    {}
    
    public Data_SkinShipEvolutionResult() 
    {}

    /// <summary>
    /// 改入時に流すシナリオスクリプトのUUID
    /// </summary>
    public string EvolutionScriptId { get; private set;}
    /// <summary>
    /// カードの情報データ
    /// </summary>
    public Data_CardParam CardParamData { get; private set;}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

        DataBase dbClass = new DataBase(getValue<object>("evolutionDetail"));
        EvolutionScriptId = dbClass.getValue<string>("evolution_script");
        CardParamData = new Data_CardParam(dbClass.getValue<object>("userCardData"));
	}
	
}
