/*
 * Holds one event story row: its type, event, scene, title, screen effect flags, cast lists and
 * script name. It builds the table from a JSON array under the story folder, keyed by
 * mst_event_story_id text. The object constructor turns the two comma-separated cast fields into
 * string lists.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// イベントストーリー情報.
/// </summary>
public class MasterEventStory : MasterBase<MasterEventStory> {

    /// <summary>
    /// Leaves both lists null, so code reading Appear_armys or Appear_persons on a default-built
    /// entry must allow for that.
    /// </summary>
    public MasterEventStory ( )
    {
    }
	
	public MasterEventStory ( object obj )
	{
		Init (obj);
        // The lists are created before the values are read so that the AddRange calls below have a
        // target.
        Appear_armys = new List<string>();
        Appear_persons = new List<string>();

        mst_event_story_id = GetValue<uint>("mst_event_story_id");
        mst_story_type_id = GetValue<int>("mst_story_type_id");
        event_id = GetValue<uint>("event_id");
        event_name = GetValue<string>("event_name");
        scene_id = GetValue<uint>("scene_id");
        story_title = GetValue<string>("story_title");
        start_flag = GetValue<bool>("start_flag");
        end_flag = GetValue<bool>("end_flag");
        // Split keeps every piece as it is: "1,2" gives "1" and "2", "a, b" keeps the leading
        // space in " b", and an empty string gives one empty entry rather than none.
        Appear_armys.AddRange(GetValue<string>("Appear_armys").Split(','));
        Appear_persons.AddRange(GetValue<string>("Appear_persons").Split(','));
        story_script_name = GetValue<string>("story_script_name");

    }

    /// <summary>
    /// マスタID.
    /// </summary>
    public uint mst_event_story_id { get; private set; }

    /// <summary>
    /// ストーリーの種類ID 1:シーン　2:スチームムービー　3:バトルシーン　4:WEBVIEW.
    /// </summary>
    public int mst_story_type_id { get; private set; }

    /// <summary> イベントID. </summary>
    public uint event_id { get; private set; }

    /// <summary>イベント名称  </summary>
    public string event_name { get; private set; }

    /// <summary>シーンID  </summary>
    public uint scene_id { get; private set; }

    /// <summary>シーン名表示用  </summary>
    public string story_title { get; private set; }

    /// <summary>画面演出用  </summary>
    public bool start_flag { get; private set; }

    /// <summary>画面演出用  </summary>
    public bool end_flag { get; private set; }

    /// <summary>味方陣営 </summary>
    public List <string> Appear_armys { get; private set; }

    /// <summary>登場人物 </summary>
    public List<string> Appear_persons { get; private set; }

    /// <summary>ストーリースクリプト名  </summary>
    public string story_script_name { get; private set; }


    /// <summary>
    /// A file name f resolves to story/f.
    /// </summary>
    protected override string makeFullPath(string fileName) {
		return ("story/" + fileName);
	}
	protected override bool onParse( string json ) {

		List<object> dataList = Json.Deserialize(json) as List<object>;

		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterEventStory	dat = new MasterEventStory( valDic );
			m_Dic.Add( dat.mst_event_story_id.ToString(), dat );
		}
		
		return (true);
	}
}
