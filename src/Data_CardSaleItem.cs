/// <summary>
/// Holds one item obtained from a card, read in Init from "mst_item_id" and "count". Data_CardParam
/// builds its SaleItemList from these when "get_item_list" is present.
/// </summary>
public class Data_CardSaleItem : DataBase
{

    public Data_CardSaleItem(object obj)
        : base( obj )
	{}
	public Data_CardSaleItem()
	{}

	/// <summary>
	/// アイテムのマスターID
	/// </summary>
	public uint MstItemId{ get ; private set; }

	/// <summary>
	/// アイテムの個数
	/// </summary>
	public int ItemCount{ get ; private set ; }

	public override void Init( object obj )
	{
		base.Init( obj );

		MstItemId = getValue<uint>( "mst_item_id" );
		ItemCount = getValue<int>( "count" );
	}
}
