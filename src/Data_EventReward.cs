//////////////////////////
//  ミニイベント.
//////////////////////////
public class Data_EventReward : DataBase
{
    public Data_EventReward(object obj) : base(obj) { }

    public Data_EventReward() : base() { }

    // 達成ID
    public uint      achieve_id     { get; private set; }

    // 条件文字列(達成(最大) or チャプター名or 次回開催)
    public string    border_count   { get; private set; }

    // 達成時or更新時のダミーテキスト
    public string    border_text    { get; private set; }

    // 受取可能/受取済/未達成
    public Configuration.eReceiveButtonType receive_type { get; set; }

    /// <summary>
    /// Built in Init from the same obj as this record, so the reward fields are read at the same
    /// level as achieve_id, not from a nested key.
    /// </summary>
    public Data_RewardData reward_data { get; private set; }
    
    public override void Init(object obj)
    {
        base.Init(obj);
        achieve_id = getValue<uint>("achieve_id");
        border_count = getValue<string>("border_count");
        border_text = getValue<string>("border_text");
        // receive_type is the only property here with a public setter, so callers may change the
        // button state after parsing.
        receive_type = getValue<Configuration.eReceiveButtonType>("receive_type");
        reward_data = new Data_RewardData(obj);
    }
}
