
//////////////////////////////////////////////////////////////////////////////////////
// ガチャリストパラメータ
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaUnionParam : DataBase
{
    public Data_GachaUnionParam(object obj) : base(obj) { }
    public Data_GachaUnionParam() { }

    public uint MstUnionId						{ get; private set; }   // 表示ID
    public Data_GachaTypeParam SingleGachaData	{ get; private set; }   // タイプ単発ガチャデータ	
    public Data_GachaTypeParam MultiGachaData	{ get; private set; }   // タイプ複数ガチャデータ	

    public override void Init(object obj)
    {
        base.Init(obj);
        // mst_union_id gives the union id under which the two draw options below are grouped.
        MstUnionId = getValue<uint>("mst_union_id");
        // Unlike Data_GachaListParam, single and multi are not checked with Contains here. Both
        // Data_GachaTypeParam objects are always constructed from whatever getValue returns.
        SingleGachaData = new Data_GachaTypeParam(getValue<object>("single"));
        MultiGachaData = new Data_GachaTypeParam(getValue<object>("multi"));
    }
}
