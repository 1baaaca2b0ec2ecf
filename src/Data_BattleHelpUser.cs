/*
 * Carries one helper player offered for a battle: identity, levels, friend status, the card and
 * deck they lend, their total power, help points, equipped honors, icon type and a drop-rate
 * value. Init reads every field without presence checks. It builds a Data_CardDeck from the
 * "deckData" entry and a Data_Honor list from "userEquippedHonorList".
 */
using System.Collections.Generic;

public class Data_BattleHelpUser : DataBase
{
	public Data_BattleHelpUser( object obj )
		: base( obj )
	{
	}

	public Data_BattleHelpUser()
	{
	}

	/// <summary>
	/// User_ID
	/// </summary>
	public uint userID { get; private set; }

	/// <summary>
	/// master card ID
	/// </summary>
	public uint mstCardID { get; private set; }

	/// <summary>
	/// User_Name
	/// </summary>
	public string userName { get; private set; }

	/// <summary>
	/// User_Level
	/// </summary>
	public int userLevel { get; private set; }

	public int cardLevel { get; private set; }

	/// <summary>
	/// Friend_Flg
	/// </summary>
	public bool friendFlg { get; private set; }

	/// <summary>
	/// デッキ情報を持たせる
	/// </summary>
	public Data_CardDeck deckData { get; private set; }

	/// <summary>
	/// ヘルパーゲストのトータル戦闘力
	/// </summary>
	public int totalPower { get; private set; }

	public int helpPoint { get; private set; }

	public uint itemID{get;private set;}

	public uint friendType { get; private set; }

	public List<Data_Honor> equippedHonorList { get; private set; }
	
	/// <summary>
	/// ★３以上は9となる、昔の主人公は9ではなかった。
	/// </summary>
	public int iconType { get; private set; }

	public int specialSkillDropMagnify { get; private set; }

	public override void Init( object obj )
	{
		base.Init( obj );

		userID = getValue<uint>( "userID" );
		mstCardID = getValue<uint>( "mstCardID" );
		userName = getValue<string>( "userName" );
		cardLevel = getValue<int>( "cardLevel" );
		friendFlg = getBool( "friendFlg" );
		userLevel = getValue<int>( "userLevel" );
		// Data_CardDeck's object constructor calls its own Init after the base constructor, so the
		// deck is fully parsed here without a further call.
		deckData = new Data_CardDeck( getValue<object>( "deckData" ) );
		totalPower = getValue<int>( "totalPower" );
		helpPoint = getValue<int>( "helpPoint" );
		// itemID is filled from the "mstItemID" key, not from a key named itemID.
		itemID = getValue<uint>( "mstItemID" );
		friendType = getValue<uint>( "friendType" );
		equippedHonorList = CreateList<Data_Honor>( "userEquippedHonorList" );
		iconType = getValue<int>( "iconType" );
		specialSkillDropMagnify = getValue<int>( "specialSkillDropMagnify" );
	}

}
