/*
 * Turns a loaded scenario text into a list of Scenario entries. GetScenarioList loads the text by
 * story id and hands the callback null for empty text, otherwise the parsed list. The parser walks
 * the text from the front. It takes bracketed commands and 「」 quoted dialogue and skips any other
 * character, stopping when the text runs out or starts with "end". Each command becomes a
 * lower-cased title plus a dictionary of key=value parameters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 本編の管理
/// </summary>
public class StoryMaster : MonoBehaviour
{
    /// <summary>
    /// 改行
    /// </summary>
    private string[] NEW_LINE = { "¥n", "\\n" };

    /// <summary>会話文章の「」の判別用</summary>
    private const char BRA_TEXT_START = '「';//文章開始
    private const char BRA_TEXT_END = '」';//文章終了
    private const char BRA_COMMAND_START = '[';//コマンド開始
    private const char BRA_COMMAND_END = ']';//コマンド終了

    /// <summary>
    /// シナリオリストを取得する
    /// </summary>
    public void GetScenarioList( string _storyID, Action<List<Scenario> > _call )
    {
        StartCoroutine( ResourceLoad.LoadStoryScenario( _storyID , (_text) =>
        {
            if ( string.IsNullOrEmpty(_text) )
            {
                _call(null);
            }
            else
            {
                _call(Scenario_Split(_text));
            }
        }));
    }

    /// <summary>
    /// シナリオを分割する
    /// </summary>
    private List<Scenario> Scenario_Split(string _scenario)
    {
        List<Scenario> commandlist = new List<Scenario>();

        // Each pass trims leading CR, LF and spaces and consumes one token from rest; the loop
        // step trims again before the length test.
        for (string rest = _scenario; rest.Length > 0; rest = rest.TrimStart(new char[] { '\r', '\n', ' ' }))
        {
            rest = rest.TrimStart(new char[] { '\r', '\n', ' ' });//先頭の不要な改行を削除しておく
            // "end" is matched only at the start of a token after trimming, and it stops parsing
            // even if text follows.
            if (rest.StartsWith("end"))//シナリオ終了
            {
                break;
            }
            else if (rest[0] == BRA_COMMAND_START)//コマンド
            {
                // The command string includes both brackets, for example "[bg name=a,x=1]".
                string command = rest.Substring(0, rest.IndexOf(BRA_COMMAND_END) + 1);
                commandlist.Add(CommandSub(command));
                rest = rest.Remove(0, rest.IndexOf(BRA_COMMAND_END) + 1);
            }
            else if (rest[0] == BRA_TEXT_START)//会話文章
            {
                // The 「 and 」 are dropped, then both escaped newline forms are turned into
                // Environment.NewLine.
                string text_str = rest.Substring(1, rest.IndexOf(BRA_TEXT_END) - 1);
                for(int i=0; i<NEW_LINE.Length; ++i)
                {
                    text_str = text_str.Replace(NEW_LINE[i], Environment.NewLine);
                }
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add(eStoryCommand.text.ToString(), text_str);
                // Dialogue becomes a "text" entry whose param holds the string under the "text"
                // key.
                commandlist.Add(new Scenario(eStoryCommand.text.ToString(), param));
                rest = rest.Remove(0, rest.IndexOf(BRA_TEXT_END) + 1);
            }
            else//読み飛ばす
            {
                // Anything outside commands and dialogue is dropped one character at a time.
                rest = rest.Remove(0, 1);
            }
        }
        return commandlist;
    }

    private static Scenario CommandSub(string _txt)
    {
        int titlelength;
        // The title ends at the first space, or at ']' when there is no space, so "[bg
        // name=a,x=1]" gives the title "bg".
        if (!_txt.Contains(" ")) //スペース無い場合は?]が終端
        {
            titlelength = _txt.IndexOf(BRA_COMMAND_END) - 1;
        }
        else
        {
            titlelength = _txt.IndexOf(" ") - 1;
        }
        char[] trimchars = new char[] { ' ', '"', '“', '”', BRA_COMMAND_END, BRA_COMMAND_START, BRA_TEXT_END, BRA_TEXT_START };
        string title = _txt.Substring(1, titlelength);
        // Every space, quote, bracket and 「」 anywhere in the command is removed, then the title is
        // cut off the front. "[bg name=a,x=1]" becomes "bgname=a,x=1" and then "name=a,x=1".
        _txt = trimchars.Aggregate(_txt, (s, c) => s.Replace(c.ToString(), String.Empty));
        _txt = _txt.Substring(title.Length);
        //パラメーター分割
        Dictionary<string, object> param = new Dictionary<string, object>();
        if (_txt.Length > 0)
        {
            string[] arry = _txt.Split(',');//titleをパラメーターが除去して、,で区切る
            for (int i = 0; i < arry.Length; ++i)
            {
                // Each part is split at its first '=', and a part with no '=' gets an empty value;
                // "wait" gives key "wait" and value "". Keys are lower-cased, and a repeated key
                // makes Dictionary.Add throw.
                int braketpoint = arry[i].Contains("=") ? arry[i].IndexOf("=") : arry[i].Length;//最初の= で分割する
                string key = arry[i].Substring(0, braketpoint).ToLower();//大文字小文字区別無しでパラメータこマンドを選定する
                string _value = braketpoint < arry[i].Length ? arry[i].Substring(braketpoint + 1) : String.Empty;//= より後は値
                param.Add(key, _value);
            }
        }
        return new Scenario(title, param);
    }
}

public struct Scenario
{
    public string title;
    public Dictionary<string, object> param;

    public Scenario(string _title, Dictionary<string, object> _param)
    {
        // The title is lower-cased, so "[BG]" and "[bg]" produce the same title.
        title = _title.ToLower();
        param = _param;
    }

    /// <summary>
    /// Builds one "key : value" line per parameter, and returns an empty string when param is null.
    /// </summary>
    public string GetParam()
    {
        if (param == null) return String.Empty;
        string p = String.Empty;
        foreach (KeyValuePair<string, object> _kvp in param)
        {
            p += _kvp.Key + " : ";
            p += _kvp.Value.ToString() + "\n";
        }
        return p;
    }
}
