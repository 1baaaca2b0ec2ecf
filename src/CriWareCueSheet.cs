/// <summary>
/// Cues of the gacha sound sheet. The values are the numbers SoundManager takes: PlaySE(n) plays
/// cue "se_%04d", PlayJingle(n) plays "jingle%03d".
/// </summary>
public class CriWareCueSheet
{
	public enum CueId
	{
		/// <summary>ガチャジングル</summary>
		jingle_gacha_rare = (int)Configuration.eJingleNo.Gacha,
		/// <summary>決定音</summary>
		SE_0002 = 2,
		/// <summary>勾玉を持ち上げる</summary>
		se_gacha_ren1 = 16,
		/// <summary>光オーラ (SE17)</summary>
		se_gacha_ren2 = 17,
		/// <summary>周辺に飛び出した光</summary>
		se_gacha_ren3 = 18,
		/// <summary>飛び出してくる (SE20)</summary>
		se_gacha_ren5 = 20,
		/// <summary>5連華咲く音 (SE21)</summary>
		se_gacha_ren6 = 21,
		/// <summary>飛び出した光 (SE22)</summary>
		se_gacha_ren7 = 22,
		/// <summary>拡散する光 (SE23)</summary>
		se_gacha_ren8 = 23,
		/// <summary>銅鑼 (SE39)</summary>
		se_gacha_003 = 39,
		/// <summary>チャイム (SE40)</summary>
		se_gacha_004 = 40,
		/// <summary>鼓 (SE41)</summary>
		se_gacha_005 = 41,
		se_gacha_006 = 42,
		/// <summary>ガチャ演出開始</summary>
		se_gacha_welcome00 = (int)Configuration.eSENo.GachaAnimStart,
	}
}
