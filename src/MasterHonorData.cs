/*
 * Holds one honor row (ID, name, rarity and description) and builds the table from a JSON array
 * under the honor folder, keyed by HonorId text.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 称号情報.
/// </summary>
public class MasterHonorData : MasterBase<MasterHonorData> {

	/// <summary> 称号ID. </summary>
	public uint HonorId { get; set; }
	
	/// <summary>
	/// HonorDescription is not set here and stays null.
	/// </summary>
	public MasterHonorData ( )
	{
		HonorId		= 0;
		HonorName	= string.Empty;
		HonorRare	= 0;
	}
	
	public MasterHonorData ( object obj )
	{
		Init (obj);
		HonorId = GetValue<uint>("mst_honor_id");
		HonorName = GetValue<string>("honor_name");
		HonorRare = GetValue<int>("honor_rare");
		HonorDescription = GetValue<string>("honor_description");
	}

	/// <summary>
	/// Unlike the other master rows here, these properties have public setters, so any caller can
	/// change a loaded entry.
	/// </summary>
	public string HonorName { get; set; }
	public int HonorRare { get; set; }
	public string HonorDescription { get; set; }
	
	protected override string makeFullPath(string fileName) {
		return ("honor/" + fileName);
	}
	protected override bool onParse( string json ) {
		List<object> dataList = Json.Deserialize(json) as List<object>;

		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterHonorData	dat = new MasterHonorData( valDic );
			m_Dic.Add( dat.HonorId.ToString(), dat );
		}
		
		return (true);
	}
}
