/*
 * Holds a guaranteed-draw lineup. Init turns the lineup key into a list of
 * Data_GachaScoutListParam entries, one per lineup item.
 */
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////
// 確定枠情報
//////////////////////////////////////////////////////////////////////////////////////

public class Data_GachaScoutList : DataBase
{
	public Data_GachaScoutList( object obj ) : base( obj ) { }
	public Data_GachaScoutList() { }

	public List<Data_GachaScoutListParam> ScoutList								{ get; private set; }	// ガチャナンバーリスト

	public override void Init( object obj )
	{
		base.Init( obj );
		ScoutList = CreateList<Data_GachaScoutListParam>( "lineup" );
	}
}
