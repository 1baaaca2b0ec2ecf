/// <summary>
/// Maps one in-scenario union voice line record: its text set id, character id, move type, text,
/// union id and description, each read from the key of the same name.
/// </summary>
public class Data_SupporterUnionMove : DataBase
{
    public Data_SupporterUnionMove(object obj) : base(obj) { }

	public Data_SupporterUnionMove() { }

    //--チャートを取得する編-------------------------------------
    //No14 シナリオ内キャラ表示ユニオンボイス
    public uint mst_event_supporter_unionmove_text_id { get; private set; }
    public uint unionmove_text_set_id { get; private set; }
    public uint mst_chara_id { get; private set; }
    public uint unionmove_type { get; private set; }
    public string unionmove_text { get; private set; }
    public int mst_union_id { get; private set; }
    public string supporter_union_desc { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        this.mst_event_supporter_unionmove_text_id = this.getValue<uint>("mst_event_supporter_unionmove_text_id");
        this.unionmove_text_set_id = this.getValue<uint>("unionmove_text_set_id");
        this.mst_chara_id = this.getValue<uint>("mst_chara_id");
        this.unionmove_type = this.getValue<uint>("unionmove_type");
        this.unionmove_text = this.getValue<string>("unionmove_text");
        // mst_union_id is read as a signed int here, while the other ids in this class are uint.
        this.mst_union_id = this.getValue<int>("mst_union_id");
        this.supporter_union_desc = this.getValue<string>("supporter_union_desc");
    }
    //---------------------------------------------------------
}
