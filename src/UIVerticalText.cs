/*
 * Lays out text vertically by making one child Text per character inside a GridLayoutGroup fixed
 * to m_LineNum rows. SetText destroys every existing child and rebuilds from the string. Each line
 * break is padded with empty cells up to the next multiple of m_LineNum, and the row constraint is
 * applied at the end. Certain punctuation and bracket characters are shifted or rotated one glyph
 * at a time. The component also runs in edit mode, so Start rebuilds the children in the editor.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
[ExecuteInEditMode]
public class UIVerticalText : MonoBehaviour
{
    [SerializeField]
    [Multiline(4)]
    private string m_Text;

    /// <summary>
    /// Grid row count, which is also the cell count a line break pads up to.
    /// </summary>
    [SerializeField]
    private int m_LineNum;

    [SerializeField]
    private Color m_Color = Color.black;

    [SerializeField]
    private Font m_Font;

    [SerializeField]
    private FontStyle m_FontStyle;

    [SerializeField]
    private int m_FontSize;

    /// <summary>
    /// Gridコンポーネント 
    /// </summary>
    private GridLayoutGroup m_GridLayoutGroup;

    public GridLayoutGroup grid
    {
        get
        {
            return m_GridLayoutGroup ?? (m_GridLayoutGroup = GetComponent<GridLayoutGroup>());
        }
    }

    private Text[] m_TextList = new Text[0];

    private static Dictionary<string, int> ccm;

    public string text
    {
        get { return m_Text; }
        // Assigning rebuilds all character children immediately.
        set { SetText(value); }
    }

    void Start()
    {
        SetText(m_Text);
    }

    /// <summary>
    /// Grid設定
    /// </summary>
    private void GridSetting()
    {
        grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        grid.constraintCount = m_LineNum;
    }

    /// <summary>
    /// 配置するテキスト
    /// </summary>
    /// <param name="txt">セットするテキスト</param>
    private void SetText(string txt)
    {
        m_Text = txt;

        // Goes in reverse because each removal shifts later child indices. DestroyImmediate keeps
        // childCount current for the padding count below.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }

        m_TextList = new Text[txt.Length];
        for (int i = 0; i < m_TextList.Length; i++)
        {
            if (txt[i] == '\n')
            {
                // Example: with m_LineNum 5 and 7 children, 7 % 5 = 2, so 3 blanks are added to
                // reach 10. With 10 children, a full 5 are added.
                AddSpace(m_LineNum - (transform.childCount % m_LineNum));
            }
            else
            {
                // Each child GameObject is named after its character.
                var text = new GameObject(txt[i].ToString()).AddComponent<Text>();
                text.raycastTarget = false;
                SetTextSettings(text, txt[i].ToString());
            }
        }

        GridSetting();
    }

    /// <summary>
    /// テキストの設定
    /// </summary>
    /// <param name="text">作成するテキストオブジェクト</param>
    /// <param name="txt">セットするテキスト</param>
    private void SetTextSettings(Text text, string txt)
    {
        text.text = txt;
        // Passing false keeps local values so the grid decides the position.
        text.transform.SetParent(this.transform, false);
        text.font = m_Font;
        text.fontStyle = m_FontStyle;
        text.fontSize = m_FontSize;
        text.alignment = TextAnchor.UpperRight;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.color = m_Color;

        // Runs after the base settings, so these cases override the alignment and text set above.
        switch (txt)
        {
            case "。":
            case "、":
            case ",":
            case ".":
                // A leading newline and four spaces, left-middle alignment and line spacing of
                // -0.6 move these marks off the center of their cell.
                text.alignment = TextAnchor.MiddleLeft;
                text.text = "\n    " + txt;
                text.lineSpacing = -0.6f;
                break;
            case "ー":
            case "〜":
            case "（":
            case "）":
            case "「":
            case "」":
            case "-":
            case "(":
            case ")":
            case "[":
            case "]":
            case "｛":
            case "｝":
            case "{":
            case "}":
            case "＜":
            case "＞":
            case "<":
            case ">":
            case "＝":
            case "=":
                text.text = "\n" + txt;
                text.lineSpacing = 0.19f;
                // Rotated 270 degrees about z, with a leading newline and 0.19 line spacing, so
                // these dashes and brackets turn to run along the vertical text.
                text.rectTransform.eulerAngles = new Vector3(0, 0, 270);
                text.alignment = TextAnchor.MiddleCenter;
                break;
        }
    }

    /// <summary>
    /// 空白を追加
    /// </summary>
    /// <param name="num">追加する空白の数</param>
    private void AddSpace(int num)
    {
        for (int j = 0; j < num; j++)
        {
            // Padding cells are Text objects with no string; they only take up grid slots.
            var text = new GameObject("|").AddComponent<Text>();
            text.transform.SetParent(this.transform, false);
        }
    }
}
