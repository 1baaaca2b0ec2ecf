/// <summary>
/// Holds a title, body text, union id and button label. Init copies each one, after the base
/// initialization, from the payload key spelled exactly like its property.
/// </summary>
public class Data_CorrelationRead : DataBase
{
    public Data_CorrelationRead(object obj) : base(obj) { }
    public Data_CorrelationRead() { }

	public string correlationTitle	{ get; private set; }
	public string correlationTxt	{ get; private set; }
	public uint mstUnionID			{ get; private set; }
	public string buttonTxt			{ get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        correlationTitle	= getValue<string>("correlationTitle");
        correlationTxt		= getValue<string>("correlationTxt");
        mstUnionID			= getValue<uint>("mstUnionID");
        buttonTxt			= getValue<string>("buttonTxt");
	}
}
