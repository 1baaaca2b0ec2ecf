/// <summary>
/// Holds the result of a skinship action, read from the nested "skinshipResult" object through a
/// plain DataBase wrapper. Bonus IDs and new story names are copied from raw object lists. Each
/// list is created only when its key is present; it stays empty if the value is null, and null
/// entries are skipped. Bonus IDs are parsed from their string form with uint.Parse, so a
/// non-numeric entry throws. When a key is absent, its list property stays null rather than empty.
/// The evolution flag, script ID and card data are always read. BottleType is read only when
/// "bottleType" exists and otherwise stays 0. For example, getPersonalBonusIDs [3, null, 7] yields
/// a list holding 3 and 7.
/// </summary>
public class Data_SkinShipResult : DataBase
{
    public Data_SkinShipResult(object obj) : base(obj)
    {}
    
    public Data_SkinShipResult() 
    {}

    /// <summary>
    /// 改入発生フラグ
    /// </summary>
    public int EvolutionFlg { get; private set;}
    /// <summary>
    /// 入手したボーナスのマスタIdのリスト
    /// </summary>
    public System.Collections.Generic.List<uint> GetPersonalBonusIdList { get; private set;}
    /// <summary>
    /// 新規に追加されたストーリー名
    /// </summary>
    public System.Collections.Generic.List<string> StoryNameList { get; private set;}
    /// <summary>
    /// シナリオスクリプトのUUID
    /// </summary>
    public string ScenarioScriptId { get; private set;}
    /// <summary>
    /// カードの情報データ
    /// </summary>
    public Data_CardParam CardParamData { get; private set;}
    
    #region スキンシップボトル機能対応
    /// <summary>
    /// ボトルの種類。(0 = アイテム補充、1 = 艦船お気に入りアプローチ)
    /// </summary>
    public int BottleType { get; private set;}
    #endregion // スキンシップボトル機能対応


	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

        DataBase dbClass = new DataBase(getValue<object>("skinshipResult"));
        EvolutionFlg = dbClass.getValue<int>("evolutionFlg");
        if(dbClass.Contains("getPersonalBonusIDs"))
        {
            GetPersonalBonusIdList = new System.Collections.Generic.List<uint>();
            System.Collections.Generic.List<object> bonusIdList = dbClass.getValue<System.Collections.Generic.List<object>>("getPersonalBonusIDs");
            if(bonusIdList != null)
            {
                for(int i=0; i<bonusIdList.Count; i++)
                {
                    if(bonusIdList[i] == null)
                        continue;
                    GetPersonalBonusIdList.Add(uint.Parse(bonusIdList[i].ToString()));
                }
            }
        }
        if(dbClass.Contains("newStoryNames"))
        {
            StoryNameList = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<object> list = dbClass.getValue<System.Collections.Generic.List<object>>("newStoryNames");
            if(list != null)
            {
                for(int i=0; i<list.Count; i++)
                {
                    if(list[i] == null)
                        continue;
                    StoryNameList.Add(list[i].ToString());
                }
            }
        }
        ScenarioScriptId = dbClass.getValue<string>("script");
        CardParamData = new Data_CardParam(dbClass.getValue<object>("userCardData"));
        
        #region スキンシップボトル機能対応
        if (dbClass.Contains("bottleType"))
        {
            BottleType = dbClass.getValue<int>("bottleType");
        }
        #endregion // スキンシップボトル機能対応
	}
}
