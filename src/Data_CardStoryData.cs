/// <summary>
/// カードストーリー情報保持クラス
/// </summary>
public class Data_CardStoryData : DataBase
{

    public Data_CardStoryData(object obj)
        : base(obj)
	{
        // Parses immediately on construction, like Data_CardStory.
        Init(obj);
	}

	public Data_CardStoryData()
	{}

	/// <summary>
	/// 個性値のストーリーデータID
	/// </summary>
	public ulong mst_card_story_id{ get ; private set; }
	
	/// <summary>
	/// 個性値のストーリー名
	/// </summary>
	public string card_story_name{ get ; private set; }
	
	public bool open_flg{ get ; private set; }
	
	/// <summary>
	/// 個性値のストーリーを解除するために必要な個性の値
	/// </summary>
	public string necessary_personal{ get ; private set; }
	
	/// <summary>
	/// 個性値のストーリーの番号
	/// </summary>
	public int card_story_number{ get ; private set; }
	
	/// <summary>
	/// 個性値のストーリーのリスト用画像ファイル名
	/// </summary>
	public string list_image{ get ; private set; }

	/// <summary>
	/// 個性値のストーリーが新規開放かどうか
	/// </summary>
	public bool new_flg{ get ; private set; }
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init( object obj )
	{
		base.Init( obj );
		
		// The story ID is read as ulong, which is wider than the uint master IDs used elsewhere
		// here.
		mst_card_story_id = getValue<ulong>( "mst_card_story_id" );
		card_story_name = getValue<string>( "card_story_name" );
		open_flg = getBool( "open_flg" );
		// Kept as a string and not converted to a number, so any comparison with a card's personal
		// value must parse it first.
		necessary_personal = getValue<string>( "necessary_personal" );
		card_story_number = getValue<int>( "card_story_number" );
		list_image = getValue<string>( "list_image" );
		new_flg = getBool( "new_flg" );
	}
}
