using UnityEngine;

/// <summary>
/// ストーリー用の設定を集めておくクラス
/// </summary>
public class StoryConfig
{
	/// <summary> 画面の幅.</summary>
	public static readonly int CHARA_SCREEN_WIDTH = 1000;
	
	/// <summary> 画面の高さ.</summary>
	public static readonly int CHAEA_SCREEN_HEIGHT = 1242;

	/// <summary> 画面の端での空きスペース.</summary>
	public static readonly int EFFECT_SCREEN_WIDTH = 1000;

	/// <summary> 画面の端での空きスペース.</summary>
	public static readonly int EFFECT_SCREEN_HEIGHT = 750;
	
	/// <summary>文字を早送りする時に使用.</summary>
	public static readonly float SPEEDUP_TIME = 0.2f;
}
