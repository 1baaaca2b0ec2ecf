/// <summary>
/// Parses a PvP battle as exactly one wave. After the base Data_Battle parsing, Init builds a
/// Data_Battle_Wave from the same source object, stores it as the only wave, sets max_battle_num to
/// 1, and then marks the last attack in that wave's log.
/// </summary>
public class Data_Battle_PvP : Data_Battle
{
    public Data_Battle_PvP(object obj)
        : base(obj)
    {
    }

    public Data_Battle_PvP()
    {
    }

    public override void Init(object obj)
    {
        base.Init(obj);

        var wave = new Data_Battle_Wave(obj);
        battle_wave = new System.Collections.Generic.List<global::Data_Battle_Wave>();
        battle_wave.Add(wave);
        max_battle_num = 1;
        battle_wave[0].SetLastAttackFlag(true);
    }
}
