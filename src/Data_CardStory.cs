/// <summary>
/// カードストーリー情報保持クラス
/// </summary>
public class Data_CardStory : DataBase
{
    public Data_CardStory(object obj)
        : base( obj )
	{
        // Parses immediately on construction, in the same way as Data_CardDeck.
        Init(obj);
	}
	
	public Data_CardStory()
	{}
	
	/// <summary>
	/// カードマスターID
	/// </summary>
	public uint mst_card_id{ get ; private set; }
	
	/// <summary>
	/// カードのNo.
	/// </summary>
	public uint card_no{ get ; private set ; }
	
	/// <summary>
	/// カードのレアリティ
	/// </summary>
	public int card_rare{ get ; private set ; }
	
	/// <summary>
	/// カードの愛称
	/// </summary>
	public string card_nickname{ get ; private set; }
	
	/// <summary>
	/// カードの名前
	/// </summary>
	public string card_name{ get ; private set; }
	
	/// <summary>
	/// キャラID
	/// </summary>
	public uint mst_chara_id{ get ; private set; }
	
	/// <summary>
	/// カードの個性値
	/// </summary>
	public float personal{ get ; private set ; }
	
	/// <summary>
	/// サブキャラリスト
	/// </summary>
	public System.Collections.Generic.List<uint> subCharaList{ get ; private set; }
	
	/// <summary>
	/// カードストリーデータリスト
	/// </summary>
	public System.Collections.Generic.List<Data_CardStoryData> cardStoryList{ get ; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        // The card's identity fields come from the nested "cardData" object, wrapped in a plain
        // DataBase for reading. personal, subCharaList and cardStoryList come from the outer
        // object.
        DataBase card = new DataBase(getValue<object>("cardData"));
        mst_card_id = card.getValue<uint>("mst_card_id");
        card_no =  card.getValue<uint>("card_no");
        card_rare = card.getValue<int>("card_rare");
        card_nickname = card.getValue<string>("card_nickname");
        card_name = card.getValue<string>("card_name");
        mst_chara_id = card.getValue<uint>("mst_chara_id");

        personal = getValue<float>("personal");
        // GetCodes yields the sub-character IDs as unsigned values.
        subCharaList = GetCodes("subCharaList");
        // Each element is parsed as a Data_CardStoryData carrying its own open and new flags.
        cardStoryList = CreateList<Data_CardStoryData>("cardStoryList");
    }
}
