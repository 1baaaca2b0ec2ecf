/*
 * Parses the supporter block of the union battle menu. Init maps the supporter id, the background
 * and banner images, the gacha display id and the period text, and splits "rule_image" into a list
 * of image names. The list is rebuilt on each Init and filled in the order GetSplitCodes hands
 * each piece to the callback.
 */
using System.Collections.Generic;

//No.54 document.results.data.eventSupporterData
public class Data_UnionBattleMenuInfo : DataBase
{
    public Data_UnionBattleMenuInfo(object obj) : base(obj) { }

	public Data_UnionBattleMenuInfo() { }

    //--チャートを取得する編-------------------------------------
    public uint MstEventUnionBattleId { get; private set; }
    public List<string> RuleImgList { get; private set; }
    public string MainImage { get; private set; }
    public string GachaBannerImg { get; private set; }
    public uint GachaBannerDisplayId { get; private set; }
    public string EventTime { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        // The value from "mst_event_supporter_id" is stored as MstEventUnionBattleId, and
        // "background_image" is stored as MainImage.
        this.MstEventUnionBattleId = this.getValue<uint>("mst_event_supporter_id");
        this.MainImage = this.getValue<string>("background_image");

        this.RuleImgList = new List<string>();
        GetSplitCodes("rule_image", (imgs) =>
        {
            this.RuleImgList.Add(imgs);
        });

        this.GachaBannerImg = this.getValue<string>("banner_image");
        this.GachaBannerDisplayId = this.getValue<uint>("mst_gacha_display_id");

        this.EventTime = this.getValue<string>("event_time");
    }
    //---------------------------------------------------------
}
