/// <summary>
/// ユーザ消費アイテムデータ
/// </summary>
public class Data_UserItem : DataBase
{
    //ベースのDataクラスにこの一文を入れる
    public Data_UserItem(object obj) : base(obj) { }

	public Data_UserItem() {}

    //--チャートを取得する編-------------------------------------
    /// <summary>
    /// 消費アイテム個別キーID
    /// </summary>
    public uint Id { get; private set; }
    /// <summary>
    /// ユーザID
    /// </summary>
    public uint UserId { get; private set; }
    /// <summary>
    /// 消費アイテムID
    /// </summary>
    public uint ItemId { get; private set; }
    /// <summary>
    /// 所持数
    /// </summary>
    public int Count { get; private set; }

    /// <summary>
    /// Stone through GachaPoint take the values 1 to 4, and the four MagicQuarts entries take 10 to
    /// 13, so 5 to 9 have no name here.
    /// </summary>
    public enum eItemType
    {
        Stone = 1,
        PayStone,
        Key,
        GachaPoint,
        MagicQuarts1 = 10,
        MagicQuarts2 = 11,
        MagicQuarts3 = 12,
        MagicQuarts4 = 13,
    }

    /// <summary>
    /// Maps the row id, owner id, master item id and count. Count is a signed int, while the ids
    /// are uint.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);

        this.Id = this.getValue<uint>("id");
        this.UserId = this.getValue<uint>("user_id");
        this.ItemId = this.getValue<uint>("mst_item_id");
        this.Count = this.getValue<int>("count");
    }
    //---------------------------------------------------------
}
