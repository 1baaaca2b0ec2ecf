/*
 * Builds a scrolling credits screen from one localized staff-roll text. The text is cut into
 * sections at blank lines, and CreditItemData parses each section into centered lines and
 * left/right column pairs. A CreditItem copy laid out from that data reports its own height.
 * OptionCredit.Init stacks the copies downward from below the header using each reported height
 * plus a fixed gap, then sizes the scroll content to the total. Going back fades out and then
 * loads the main menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parses one credit section: lines without the separator become centered text, and lines with it
/// are split into a left and a right column entry.
/// </summary>
public class CreditItemData
{
    private const uint LEFTINDEX = 0;
    private const uint RIGHTINDEX = 1;

    public string strCenter { get; private set; }
    public string strLeft { get; private set; } 
    public string strRight { get; private set; }

    public uint iCenterNum { get; private set; }
    public uint iStaffNum { get; private set; }

    public void Init(string staff, string strSeparation)
    {
        var strSplits = staff.Split('\n');
        var linNumStart = 0;

        // A first line without the separator starts strCenter directly, so it gets no leading
        // newline, and the loop then starts after it.
        if (strSplits[0].IndexOf(strSeparation) == -1)
        {
            strCenter = strSplits[0];
            iCenterNum++;
            linNumStart++;
        }
        int linNum = strSplits.Length;
        for (int linQ = linNumStart; linQ < linNum; linQ++)
        {
            var lineText = strSplits[linQ];
            int splitIndex = lineText.IndexOf(strSeparation);
            if (splitIndex == -1)
            {
                // Centered lines are joined with newlines, so when the first line was centered,
                // strCenter holds one newline fewer than iCenterNum.
                strCenter = strCenter + '\n' + lineText;
                iCenterNum++;
            }
            else
            {
                // Only the parts before and after the first separator are kept; anything after a
                // second separator is dropped. Every entry is followed by a newline, so the
                // newline count in strLeft and strRight equals iStaffNum.
                string[] strDivs = lineText.Split(new string[] { strSeparation }, System.StringSplitOptions.None);
                strLeft = strLeft + strDivs[LEFTINDEX] + '\n';
                strRight = strRight + strDivs[RIGHTINDEX] + '\n';
                iStaffNum++;
            }
        }
        if (strLeft != null) strLeft.TrimEnd('\n');
        if (strRight != null) strRight.TrimEnd('\n');
    }
}

public class CreditItem : MonoBehaviour
{
    /// <summary>
    /// Vertical layout in local units: FIRST_LINE_SPACING covers the first line of a text block,
    /// LINE_SPACING covers each further line, and SECTION_SPACING is the gap between the centered
    /// block and the columns.
    /// </summary>
    private const float FIRST_LINE_SPACING = 24f; 
    private const float LINE_SPACING       = 34f; // 行間 可調整
    private const float SECTION_SPACING    =  9f;

    [SerializeField] private Text m_txtCenter;
    [SerializeField] private Text m_txtLeft;
    [SerializeField] private Text m_txtRight;

    public float fHeight { get; private set; }

    private Vector3 m_Vec = new Vector3();

    /// <summary>
    /// Fills the three texts and computes fHeight, the section's height, and places the columns
    /// just below the centered block. For example, a two-line center gives 24 + 1*34 = 58, and
    /// adding 9 puts the columns at y = -67. Two pairs then add 24 + 1*34, for fHeight = 125.
    /// Without center text, fHeight is not reassigned here and the columns start from its current
    /// value.
    /// </summary>
    public void Set(CreditItemData data)
    {
        m_txtCenter.text = data.strCenter;
        m_txtLeft.text = data.strLeft;
        m_txtRight.text = data.strRight;

        // 上位置調整
        if (!string.IsNullOrEmpty(data.strCenter))
        {
            fHeight = FIRST_LINE_SPACING + data.strCenter.Count(ret => ret == '\n') * LINE_SPACING;
            m_txtCenter.gameObject.SetActive(true);
        }
        if (!string.IsNullOrEmpty(data.strLeft))
        {
            fHeight += SECTION_SPACING;

            m_Vec.Set(m_txtLeft.transform.localPosition.x, - fHeight, m_txtLeft.transform.localPosition.z);
            m_txtLeft.transform.localPosition = m_Vec;
        }
        if (!string.IsNullOrEmpty(data.strRight))
        {
            // The right column uses the same fHeight as the left so both start on one row; with no
            // left text, SECTION_SPACING is not added first.
            m_Vec.Set(m_txtRight.transform.localPosition.x, - fHeight, m_txtRight.transform.localPosition.z);
            m_txtRight.transform.localPosition = m_Vec;
        }

        if (!string.IsNullOrEmpty(data.strLeft))
        {
            // Column height is taken from strLeft only, since every pair adds one entry to both
            // columns.
            fHeight = fHeight + FIRST_LINE_SPACING + (data.strLeft.Count(ret => ret == '\n') - 1)  * LINE_SPACING;
        }
    }
}

public class OptionCredit : BaseMenu
{
    private const string TEXT_KEY_TITLE = "option_credit_title";
    private const string TEXT_KEY_STAFFCREDIT = "option_credit_staffcredit";
    private const string TEXT_KEY_STAFFROLL = "option_credit_staffroll";
    /// <summary>
    /// This is not a text key but the literal blank-line delimiter between sections, whereas the
    /// LINESEPARATION key is looked up to get the column delimiter.
    /// </summary>
    private const string TEXT_KEY_SECTION_SEPARATION = "\n\n";
    private const string TEXT_KEY_LINESEPARATION = "option_credit_separation";


    // Prefab内設置物の設定
    // ----------------------------------------
    private const float SECTION_SPACING = 22f;

    [UnityEngine.Header("--捲動Content")]
    [UnityEngine.SerializeField] private RectTransform m_Content;      //スタッフロールを入れる大元

    [UnityEngine.Header("--開發者名單")]
    [UnityEngine.SerializeField] private Text m_Title;                //「開発者クレジット」

    [UnityEngine.SerializeField] private CreditItem m_ItemOrigin;     //スクロールするテキストのサンプル
    [UnityEngine.Header("--開發者標頭")]
    [UnityEngine.SerializeField] private RectTransform m_Header;      //表示時の初期高さを指定できる基準オブジェクト

    [UnityEngine.SerializeField] private GameObject m_ScrollObj; // チュートリアル用オブジェクト

    //スタッフロール文章をスクロールする項目
    //1つの文章は左右の列に分かれているのでサンプルを2列で作る
    private CreditItemData[] m_Items;

    /// <summary>
    /// Sets up the common UI, then creates one CreditItem per section under m_Content, walking
    /// height downward from minus the header height. For example, a 100-high header and items of
    /// 125 and 58 place them at -100 and -247 and leave height at -327. The content is then sized
    /// to 305, which drops the last trailing gap. Empty pieces from the split produce no item.
    /// </summary>
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);
        CommonUI.ShowHome();
        CommonUI.Show(CommonUI.eMenuType.Story);
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);

        //タイトル設定
        //--------------------------------
        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(TEXT_KEY_TITLE));
        CommonUI.HideFooter();
        
        //スタッフロール用文章を整形して設定する
        //-------------------------------------
        string[] sections = GlobalText.GetText(TEXT_KEY_STAFFROLL).Split(new string[] { TEXT_KEY_SECTION_SEPARATION }, System.StringSplitOptions.RemoveEmptyEntries);
        var height = - m_Header.sizeDelta.y;
        var linNum = sections.Length;

        var LINE_SEPERATION = GlobalText.GetText(TEXT_KEY_LINESEPARATION);
        for (int linQ = 0; linQ < linNum; ++linQ)
        {
            var item = new CreditItemData();
            item.Init(sections[linQ], LINE_SEPERATION);

            //設置
            var instans = Instantiate(m_ItemOrigin, m_Content);
            Util.SetStatingPoint(instans.transform);
            instans.Set(item);
            instans.gameObject.transform.localPosition = new Vector3(instans.gameObject.transform.localPosition.x, height, instans.gameObject.transform.localPosition.z);

            height -= (instans.fHeight + SECTION_SPACING);
        }

        //スクロールView用Contentの高さを入れる
        //※Contentの起点高さが0 / 設置した高さが負の値（ローカル座標）になるので絶対値を算出する処理が入っています
        m_Content.sizeDelta = new Vector2(m_Content.sizeDelta.x, -(height + SECTION_SPACING));

        // The tutorial for the scroll object starts only once the fade-in completes.
        ScreenManager.FadeIn(
            () =>
            {
                // チュートリアル開始
                TutorialManager.TutorialProcessRun(new object[] { m_ScrollObj });
            });
    }

    protected override void OnBack()
    {
        base.OnBack();

        // Touch guard is switched on before the fade-out, and the main menu is loaded only from
        // the fade-out completion callback.
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            //フェード完了コールバックから　メインメニューへ戻る
            UnitySceneManager.LoadMenu(eMenu.MainMenu, null, true);
        });
    }
}
