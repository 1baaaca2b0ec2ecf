/// <summary>
/// Sub group of a resource key (ResourceObj.MakeResourceFlg, bits 40-55): the kind of file within
/// its group. Kinds that eSubGroupId names take its value; the others follow after its last value,
/// so every kind has its own value and two kinds never share a key.
/// </summary>
public static class ResourceType
{
	/// <summary>
	/// Several kinds have names unlike their enum member (stand is Chara, card is CardStatus, raid
	/// is EventKeyVisual), so trace a key by the constant, not by the member name.
	/// </summary>
	public const uint stand					= (uint)eSubGroupId.Chara;
	public const uint en_stand				= (uint)eSubGroupId.Enemy;
	public const uint card_list_thum		= (uint)eSubGroupId.CardListThum;
	public const uint card					= (uint)eSubGroupId.CardStatus;
	public const uint card_flame			= (uint)eSubGroupId.CardStatusFlame;
	public const uint card_stand			= (uint)eSubGroupId.CardStand;
	public const uint card_name				= (uint)eSubGroupId.CardFrameName;
	public const uint sCard_name			= (uint)eSubGroupId.SCardFrameName;
	public const uint chara_name			= (uint)eSubGroupId.BushoName;
	public const uint gacha					= (uint)eSubGroupId.GachaKeyVisual;
	public const uint item					= (uint)eSubGroupId.Item;
	public const uint item_mini				= (uint)eSubGroupId.ItemMini;
	public const uint item_pack				= (uint)eSubGroupId.ItemPack;
	public const uint honor					= (uint)eSubGroupId.Honor;
	public const uint bg					= (uint)eSubGroupId.BattleBg;
	public const uint story_bg				= (uint)eSubGroupId.StoryBg;
	public const uint story_still			= (uint)eSubGroupId.Still;
	public const uint raid					= (uint)eSubGroupId.EventKeyVisual;
	public const uint announce_key			= (uint)eSubGroupId.EventAnnounceKeyVisual;
	public const uint banner				= (uint)eSubGroupId.Banner;
	public const uint chara_letter			= (uint)eSubGroupId.Letter;
	/// <summary>
	/// card_thum, card_list_thum and card_btl_thum are three kinds with three values; card_thum and
	/// card_list_thum come from the enum, card_btl_thum from the extra range below.
	/// </summary>
	public const uint card_thum				= (uint)eSubGroupId.Icon;
	public const uint battle_effect			= (uint)eSubGroupId.BattleEffect;
	public const uint battle_cardskill		= (uint)eSubGroupId.BattleCardSkillEffect;
	public const uint battle_op_cardskill	= (uint)eSubGroupId.BattlePvPEnCardSkillEffect;
	public const uint main_picture			= (uint)eSubGroupId.MainMenuBackground;
	public const uint chapter_bg			= (uint)eSubGroupId.ChapterBG;
	public const uint adv_effect			= (uint)eSubGroupId.ADVEffect;
	public const uint tutorial				= (uint)eSubGroupId.Tutorial;
	public const uint text					= (uint)eSubGroupId.Text;
	/// <summary>
	/// scenario takes ADVText, the member FIRST_FREE counts up from, so the first extra kind sits
	/// directly after it.
	/// </summary>
	public const uint scenario				= (uint)eSubGroupId.ADVText;

	// eSubGroupId にない種類
	private const uint FIRST_FREE			= (uint)eSubGroupId.ADVText + 1;
	/// <summary>
	/// Each extra kind is FIRST_FREE plus a fixed offset, 0 to 19 in order: if ADVText is N, json
	/// is N + 1, master N + 2 and tutorial_text N + 20.
	/// </summary>
	public const uint json					= FIRST_FREE;
	public const uint master				= FIRST_FREE + 1;
	public const uint chara_thum			= FIRST_FREE + 2;
	public const uint chara_mini			= FIRST_FREE + 3;
	public const uint chara_stand			= FIRST_FREE + 4;
	public const uint card_btl_thum			= FIRST_FREE + 5;
	public const uint en_thum				= FIRST_FREE + 6;
	public const uint battle_e_effect		= FIRST_FREE + 7;
	public const uint presentitem			= FIRST_FREE + 8;
	public const uint battle_army			= FIRST_FREE + 9;
	public const uint story_emotion			= FIRST_FREE + 10;
	public const uint list_banner			= FIRST_FREE + 11;
	/// <summary>
	/// announce_txt is an extra kind of its own, apart from announce_key, which takes the enum's
	/// EventAnnounceKeyVisual.
	/// </summary>
	public const uint announce_txt			= FIRST_FREE + 12;
	public const uint rule					= FIRST_FREE + 13;
	/// <summary>
	/// raid_boss and raid_boss_thum are extra kinds, apart from raid.
	/// </summary>
	public const uint raid_boss				= FIRST_FREE + 14;
	public const uint raid_boss_thum		= FIRST_FREE + 15;
	public const uint card_stand_mini		= FIRST_FREE + 16;
	public const uint union_battle			= FIRST_FREE + 17;
	public const uint tutorial_key			= FIRST_FREE + 18;
	/// <summary>
	/// A new kind goes after this one at FIRST_FREE + 20; changing an existing offset changes that
	/// kind's value and so every resource key built with it.
	/// </summary>
	public const uint tutorial_text			= FIRST_FREE + 19;
}
