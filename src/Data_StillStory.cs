/*
 * Parses one recollection still record. Init reads the ids, the title, the script name, the voice
 * id and the type, then trims the still image file name so it carries no extension. still_type is
 * read straight into eStoryType, whose members take the values 1, 2 and 3.
 */
using System;
using System.Linq;


//Now Master No.17
/// <summary>
/// 回想ストーリーデータ
/// </summary>
public class Data_StillStory : DataBase
{
    public enum eStoryType
    {
        Story = 1,
        Awakeing,
        Etc,
    }

    public Data_StillStory(object obj) : base(obj) { }

	public Data_StillStory() { }

    //--チャートを取得する編-------------------------------------
    //MstID
    public uint mst_still_id { get; private set; }
    /// <summary>
    /// Parsed from "still_type" as Story (1), Awakeing (2) or Etc (3).
    /// </summary>
    public eStoryType still_type { get; private set; }
    //未解放画像ファイル名の拡張子込み
    public string still_file_name { get; private set; }
    public string still_title { get; private set; }
    public uint mst_union_id { get; private set; }
    public string script_name { get; private set; }
    public string story_voice_id { get; private set; }
    public uint mst_main_story_id { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);
        this.mst_still_id = this.getValue<uint>("mst_still_id");
        this.still_file_name = this.getValue<string>("still_file_name");
        this.still_title = this.getValue<string>("still_title");
        this.mst_union_id = this.getValue<uint>("mst_union_id");
        this.script_name = this.getValue<string>("script_name");
        this.still_type = this.getValue<eStoryType>("still_type");
        this.story_voice_id = this.getValue<string>("story_voice_id");
        this.mst_main_story_id = this.getValue<uint>("mst_main_story_id");

        //クライアント側で1枚絵はjpgで画像名を持っているため，
        //例外的に拡張子を除去する
        if (still_file_name.Contains("."))
        {
            // Cuts at the first dot, so "abc.jpg" becomes "abc" and "a.b.jpg" becomes "a"; a name
            // without a dot is kept whole, which means the property holds no extension after Init.
            still_file_name = still_file_name.Substring(0,still_file_name.IndexOf("."));
        }
    }
    //-----------------------------------------
}
