/*
 * Holds one card level row, tying a level and rarity to a cumulative experience total. It builds
 * the table from a JSON array under the card folder, where onParse runs the object constructor per
 * element and keys each entry by its CardLevelId text.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カードのレベル情報.
/// </summary>
public class MasterCardLevelData : MasterBase<MasterCardLevelData> {

	public MasterCardLevelData ( ) 
	{
		CardLevelId	= 0	;
		CardLevel	= 0	;
		CardRare 	= 0	;
		TotalExp	= 0	;
	}
	
	public MasterCardLevelData ( object obj )
	{
		Init (obj);
		CardLevelId 	= GetValue<uint>("mst_card_level_id");
		CardLevel 		= GetValue<uint>("card_lv");
		// Read as uint here, while MasterCardData reads card_rare as int, so comparing the two
		// needs a conversion.
		CardRare 		= GetValue<uint>("card_rare");
		TotalExp 		= GetValue<uint>("total_exp");
	}
	
	/// <summary> カードレベルID. </summary>
	public uint CardLevelId 	{ get; private set; }

	/// <summary>カードのレベル  </summary>
	public uint CardLevel 	{ get; private set; }
	/// <summary>カードレア   </summary>
	public uint CardRare 	{ get; private set; }
	/// <summary> トータル経験値  </summary>
	public uint TotalExp 	{ get; private set; }

	
	protected override string makeFullPath(string fileName) {
		return ("card/" + fileName);
	}
	protected override bool onParse( string json ) {
		List<object> dataList = Json.Deserialize(json) as List<object>;

		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterCardLevelData	dat = new MasterCardLevelData( valDic );
			m_Dic.Add( dat.CardLevelId.ToString(), dat );
		}
		
		return (true);
	}
}
