/*
 * Holds one character message row: its speaker, optional card, placement type, text, voice file
 * name, weight and valid time window. It builds the message table from a JSON array under the card
 * folder, where onParse runs the object constructor per element and keys each entry by its
 * CharaMessageId text.
 */
using System;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラメッセージ情報.
/// </summary>
public class MasterCharaMessageData : MasterBase<MasterCharaMessageData> {
    
	/// <summary>
	/// MessageType is stored as a plain int, so comparing it with these members needs a cast; for
	/// example, (int)eMessageType.TITLE_CALL is 15. Numbers 3 to 12 have no name here.
	/// </summary>
	public enum eMessageType
	{
		GACHA		= 1,
		EVOLUTION	= 2,
		BATTLE_HEAL_REQUEST	= 13,
		BATTLE_HEAL_THANK	= 14,
		TITLE_CALL	= 15
	}
	public MasterCharaMessageData ( )
    {
		CharaMessageId	= 0;
		CharaId			= 0;		
		CardId			= 0;	
		MessageType		= 0;	
		Message		 	= string.Empty;			
		VoiceId		 	= string.Empty;
		MessageWeight	= 0;
		// new DateTime() equals DateTime.MinValue, so a default-built entry's window starts and
		// ends at that same instant.
		MessageStartDate = new DateTime();
		MessageEndDate	= new DateTime();
    }
	
	/// <summary>
	/// Each field is read by its JSON key into the matching property, and the two time window
	/// values are read directly as DateTime.
	/// </summary>
	public MasterCharaMessageData ( object obj )
	{
		Init (obj);
		CharaMessageId	= GetValue<uint>("mst_chara_message_id");
		CharaId			= GetValue<uint>("mst_chara_id");
		CardId			= GetValue<uint>("mst_card_id");
		MessageType		= GetValue<int>("chara_message_type");
		Message			= GetValue<string>("chara_message");
		VoiceId			= GetValue<string>("chara_voice_file_name");
		MessageWeight	= GetValue<int>("chara_message_weight");
		MessageStartDate = GetValue<System.DateTime>("message_start_time");
		MessageEndDate	= GetValue<System.DateTime>("message_end_time");
	}
	
	/// <summary>
	/// キャラメッセージID.
	/// </summary>
	public uint	CharaMessageId	{ get; private set; }
	/// <summary>
	/// キャラメッセージを持つキャラの ID.
	/// </summary>
	public uint	CharaId	{ get; private set; }
	/// <summary>
	/// 出現するカードのID.
	/// </summary>
	public uint	CardId	{ get; private set; }
	/// <summary>
	/// 出現場所.
	/// </summary>
	public int MessageType { get; private set; }
	/// <summary>
	/// メッセージ.
	/// </summary>
	public string Message { get; private set; }
	/// <summary>
	/// ボイス.
	/// </summary>
	public string VoiceId { get; private set; }
	/// <summary>
	/// 出現確率の重み.
	/// </summary>
	public int MessageWeight { get; private set; } 
	/// <summary>
	/// メッセージ有効開始日時.
	/// </summary>
	public DateTime MessageStartDate { get; private set; }
	/// <summary>
	/// メッセージ有効終了日時.
	/// </summary>
	public DateTime MessageEndDate { get; private set; }


	protected override string makeFullPath(string fileName) {
		return ("card/" + fileName);
	}
	protected override bool onParse( string json ) {

		List<object> dataList = Json.Deserialize(json) as List<object>;
		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterCharaMessageData	dat = new MasterCharaMessageData( valDic );
			m_Dic.Add( dat.CharaMessageId.ToString(), dat );
		}

		return (true);
	}
}
