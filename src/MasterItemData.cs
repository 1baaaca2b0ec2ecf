/*
 * Holds one item row and builds the item table from a JSON array under the item folder, keyed by
 * ItemId text. onParse runs the object constructor for each element. Besides name and description,
 * each row carries its type, value, limits, resource ID and a viewing time window.
 */
using System;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム情報.
/// </summary>
public class MasterItemData : MasterBase<MasterItemData> {

	/// <summary>
	/// ItemType is a plain int, so it matches these members only through a cast; for example,
	/// (int)eItemType.SP is 8. Values run without gaps from 0 to 15.
	/// </summary>
	public enum eItemType
	{
		PURCHASE 							= 0 ,
		PURCHASE_FREE 						= 1 ,
		ITEM 								= 2 ,
		STORY_KEY							= 3 ,
		GACHA_POINT 						= 4 ,
		MAGIC_CRYSTAL 						= 5 ,
		GACHA_UNION_TICKET					= 6 ,
		BP									= 7	,
		SP									= 8	,
		EVENT_POINT							= 9	,
		UNION_BATTLE_GOLD_GACHA_TICKET		= 10,
		UNION_BATTLE_SILVER_GACHA_TICKET	= 11,
		SCOUT_GACHA_TICKET					= 12,
		GOLD_BP_RECOVERY					= 13,
		GOLD_SP_RECOVERY					= 14,
		NEW_YEAR_GACHA_TICKET				= 15,
	}
	/// <summary>
	/// Leaves every property at its default: numbers zero, strings null and both datetimes
	/// DateTime.MinValue.
	/// </summary>
	public MasterItemData ( )
	{
	}
	
	public MasterItemData ( object obj )
	{
		Init (obj);
		ItemId				= GetValue<uint>("mst_item_id");
		ItemName			= GetValue<string>("item_name");
		ItemDesc			= GetValue<string>("item_description");
		ItemType			= GetValue<int>("item_type");
		ItemValue			= GetValue<int>("item_value");
		ItemLimitTime		= GetValue<int>("item_limit_time");
		ItemLimitCount		= GetValue<int>("item_limit_count");
		ItemOneDayUserd		= GetValue<int>("item_oneday_used");
		ItemResourceId		= GetValue<uint>("item_resource_id");
		view_start_datetime	= GetValue<DateTime>("view_start_datetime");
		view_end_datetime	= GetValue<DateTime>("view_end_datetime");
	}

	/// <summary> アイテムID  </summary>
	public uint ItemId { get; private set; }

	/// <summary> アイテム名  </summary>
	public string ItemName { get; private set; }

	/// <summary> アイテムの説明  </summary>
	public string ItemDesc { get; private set; }

	/// <summary> アイテムの種類  </summary>
	public int ItemType { get; private set; }

	/// <summary> アイテムの値 </summary>
	public int ItemValue { get; private set; }
	
	/// <summary> アイテムの有効範囲 </summary>
	public int ItemLimitTime { get; private set; }
	
	/// <summary> アイテムの有効個数 </summary>
	public int ItemLimitCount { get; private set; }
	
	/// <summary> 1日に使えるアイテム数 </summary>
	public int ItemOneDayUserd { get; private set; }

	/// <summary> アイテムの見た目 </summary>
	public uint ItemResourceId { get; private set; }

	/// <summary> アイテム開始時間  </summary>
	public DateTime view_start_datetime { get; private set; }

	/// <summary> アイテム終了時間  </summary>
	public DateTime view_end_datetime { get; private set; }

	protected override string makeFullPath(string fileName) {
		return ("item/" + fileName);
	}
	protected override bool onParse( string json ) {

		// If the top-level JSON value is not an array, dataList is null and the loop's Count read
		// throws.
		List<object> dataList = Json.Deserialize(json) as List<object>;
		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterItemData	dat = new MasterItemData( valDic );
			m_Dic.Add( dat.ItemId.ToString(), dat );
		}

		return (true);
	}
}
