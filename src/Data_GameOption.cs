/*
 * Holds a single option flag, receive_flg, read as a uint in Init. Its public setter lets callers
 * change the flag locally after parsing.
 */
using UnityEngine;


//////////////////////////////////////////////////////////////////////////////////////
// ゲームオプション
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GameOption : DataBase
{
    public Data_GameOption(object obj) : base(obj) { }
    public Data_GameOption() { }

    //受取りフラグ
    //リッチボイス最初の４つをオンオフする
    public uint receive_flg { get; set; }
    
    /// 初期化.
    public override void Init(object obj)
    {
        base.Init(obj);

        receive_flg = getValue<uint>("receive_flg");
    }
}
