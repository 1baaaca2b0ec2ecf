/// <summary>
/// Wraps a remaining time in seconds, read from remainingSeconds. GetRemainingMinutes passes it to
/// UtilBattle.ConvertToMinutesForUnionBattle, which decides how seconds become minutes.
/// </summary>
public class Data_ExtendOtherUnionAttack : DataBase
{
    public Data_ExtendOtherUnionAttack(object obj) : base(obj) { }

    public Data_ExtendOtherUnionAttack() : base() { }

    /// <summary>
    ///	残り時間(秒)
    /// </summary>
    public int RemainingSeconds { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        RemainingSeconds = getValue<int>("remainingSeconds");
    }

    public int GetRemainingMinutes()
    {
        return UtilBattle.ConvertToMinutesForUnionBattle( RemainingSeconds );
    }
}
