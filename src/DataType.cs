/// <summary>
/// Resource group of a resource key (ResourceObj.MakeResourceFlg, bits 56-63). The values are the
/// eResGroupID groups; Texture has no group of its own there and takes the next free value.
/// Chara is the group that ResourceManager always loads as an asset bundle.
/// </summary>
public static class DataType
{
	public const uint JSON			= (uint)eResGroupID.Json;
	public const uint CSV			= (uint)eResGroupID.Txt;
	public const uint MST			= (uint)eResGroupID.Master;
	public const uint Scenario		= (uint)eResGroupID.Story;
	public const uint Animation		= (uint)eResGroupID.CharaStand;
	public const uint Char			= (uint)eResGroupID.Chara;
	public const uint UnionBattle	= (uint)eResGroupID.UnionBattleKeyVisual;
	public const uint Texture		= (uint)eResGroupID.UnionBattleKeyVisual + 1;
}
