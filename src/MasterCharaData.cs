/*
 * Holds one character row and builds the character table from a JSON array, keyed by CharaId text,
 * with files under the card folder. Two static helpers read the filled table through s_Instance.
 * GetCharaList picks one union's characters in union_sort order. GetAllCharaList returns every
 * character in the dictionary's own order.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// キャラ情報.
/// </summary>
public class MasterCharaData : MasterBase<MasterCharaData> {

	/// <summary>
	/// union_sort and the two eye position fields are not set here and stay zero.
	/// </summary>
	public MasterCharaData ( )
    {
		CharaId		= 0;
		CharaName	= string.Empty;
		CharaType	= 0;
		UnionId		= 0;
		CharaDesc	= string.Empty;
		CharaBirthDay = string.Empty;
    }
	
	public MasterCharaData ( object obj )
	{
		Init (obj);
		CharaId			= GetValue<uint>("mst_chara_id");
        union_sort = GetValue<int>("union_sort");
        CharaName		= GetValue<string>("chara_name");
		CharaType		= GetValue<int>("chara_type");
		UnionId			= GetValue<uint>("mst_union_id");
		CharaDesc		= GetValue<string>("chara_description");
		CharaBirthDay	= GetValue<string>("chara_birthday");
		Chara_eye_pos_x	= GetValue<int>("chara_eye_pos_x");
		Chara_eye_pos_y	= GetValue<int>("chara_eye_pos_y");
	}
	
	/// <summary>
	/// キャラID.
	/// </summary>
	public uint	CharaId	{ get; private set; }

	/// <summary>
	/// キャラ名.
	/// </summary>
	public string CharaName { get; private set; }

	/// <summary>
	/// キャラ種別.
	/// </summary>
	public int CharaType { get; private set; }


    /// <summary>
    /// 連合ID.
    /// </summary>
    public uint UnionId { get; private set; }

    /// <summary>
    /// ユニオンソート値
    /// </summary>
    public int union_sort { get; private set; }

	/// <summary>
	/// 説明文.
	/// </summary>
	public string CharaDesc { get; private set; }

	/// <summary>
	/// 誕生日.
	/// </summary>
	public string CharaBirthDay { get; private set; }

	/// <summary>
	/// アイキャッチ位置X座標.
	/// </summary>
	public int Chara_eye_pos_x { get; private set; }
	
	/// <summary>
	/// アイキャッチ位置Y座標.
	/// </summary>
	public int Chara_eye_pos_y { get; private set; }




	protected override string makeFullPath(string fileName) {
		return ("card/" + fileName);
	}
	protected override bool onParse( string json ) {

		List<object> dataList = Json.Deserialize(json) as List<object>;
		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterCharaData	dat = new MasterCharaData( valDic );
			m_Dic.Add( dat.CharaId.ToString(), dat );
		}

		return (true);
	}

    /// <summary>
    /// Returns a new list that is empty when no character has this UnionId. s_Instance must already
    /// exist.
    /// </summary>
    public static List<MasterCharaData> GetCharaList(uint _unionId)
    {
        List<MasterCharaData> _list = new List<MasterCharaData>();
        var values = new List<MasterCharaData>(s_Instance.m_Dic.Values);
        // まずは要素を絞る
        for (int i = 0; i < values.Count; ++i)
        {
            if (values[i].UnionId == _unionId)
            {
                _list.Add(values[i]);
            }
        }

        // ユニオンソート値順にソート
        _list.Sort((a, b) => a.union_sort - b.union_sort);
        // Ordered by the subtraction comparer above: union_sort 2 against 7 gives -5, so 2 comes
        // first. List.Sort is not stable, so entries with equal union_sort may come out in any
        // order.
        return _list;
    }


    public static List<MasterCharaData> GetAllCharaList()
    {
        // The list is a fresh copy, so adding or removing items leaves m_Dic untouched, but the
        // entries themselves are the same objects.
        List<MasterCharaData> _list = new List<MasterCharaData>(s_Instance.m_Dic.Values);
        
        return _list;
    }


}
