/*
 * Lays animated emoticon items over a UILabel, one at each {…} token in its text. Each token's row
 * and horizontal offset are estimated from NGUI font print sizes. OnRefreshEmoji collects tokens
 * with Substring, creates one EmoticonItem under parentTran per token and records it in fitList.
 * Clear destroys every recorded item, which is why OnInputChanged and Refresh call it before
 * rebuilding: without it, items would pile up. ReplaceStr and Substring blank each matched token
 * with the same number of spaces, so later index lookups and widths stay stable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using LTComm;
using Newtonsoft.Json.Linq;
/// <summary>
/// 将Input所含有关键词的回合里的文字替换为图片
/// </summary>

[Serializable]
public class imageTextFit
{
    /// <summary>
    /// Matched token, braces included.
    /// </summary>
    public string key;
    public EmoticonItem item;
}
public class InputImageTextMix : MonoBehaviour
{
    public UIInput input;
    public Transform parentTran;
    public UILabel label;
    public UISprite sprite;

    public GameObject prefab;
    /// <summary>
    /// Items created by the last refresh; Clear destroys and removes them.
    /// </summary>
    public List<imageTextFit> fitList;

    /// <summary>
    /// Label text captured at the last refresh; ProcessInput also edits it.
    /// </summary>
    public string oldStr= string.Empty;
    public float colOffset;
    public string addWhiteStr = "   ";

    /// <summary>
    /// Vertical step per row. An item's local y becomes row × rawMultiply + colOffset.
    /// </summary>
    public float rawMultiply = 1f;
    public float scaleOffset = 1.2f;

    void Start()
    {
        fitList = new List<imageTextFit>();
    }

    [ContextMenu("测试")]
    public void OnRefreshEmoji()
    {
        oldStr = label.text;
        string newStr = label.text;
        Vector2 tempSize = label.relativeSize;
        LtLog.Info(tempSize.ToString());
        Vector2 newSize = label.font.CalculatePrintedSize(newStr, label.supportEncoding, label.symbolStyle);
        LtLog.Info(newSize.ToString());
        int row = (int)Math.Ceiling(newSize.x / tempSize.x);
        List<string> result = Substring(newStr, "{", "}");

        foreach(var sub in result)
        {
            // Earlier tokens have been blanked in newStr, so a repeated token such as "{a}x{a}"
            // resolves to its second occurrence on the second pass.
            int tempIndex = newStr.IndexOf(sub);
            string preStr = newStr.Substring(0, tempIndex);
                
            // Row index of the token: printed width up to and including the token, divided by the
            // line width, rounded up, minus one. For example, widths of 250 and 100 give ceil(2.5)
            // − 1 = 2, the third row.
            int tempRow = (int)Math.Ceiling(label.font.CalculatePrintedSize(preStr + sub, label.supportEncoding, label.symbolStyle).x / tempSize.x) -1;
            // The x offset is the width of the preceding text plus three spaces. The widths of all
            // earlier rows are then subtracted to get the offset within the token's row.
            Vector3 newPos = label.font.CalculatePrintedSize(preStr + "   ", label.supportEncoding, label.symbolStyle);
            newPos.y = 0;
            newPos.x -= tempSize.x * tempRow;
            
            EmoticonItem tempItem = NGUITools.AddChild(parentTran.gameObject, prefab).GetComponent<EmoticonItem>();



            // Converts from the label's local space to world space, then into parentTran's local
            // space.
            newPos = label.transform.localToWorldMatrix.MultiplyPoint(newPos);

            tempItem.transform.localPosition = parentTran.worldToLocalMatrix.MultiplyPoint(newPos); ;
            
            Vector3 tempP = tempItem.transform.localPosition;
            // The converted y is discarded and replaced by the row-based height.
            tempP.y = tempRow * rawMultiply + colOffset;
            tempItem.transform.localPosition = tempP;


            Vector3 tempScale = tempItem.transform.localScale;
            tempScale.x *= scaleOffset;
            tempScale.y *= scaleOffset;
            tempItem.transform.localScale = tempScale;
                
            // The sprite name prefix is the token without braces; "{smile}" becomes "smile".
            tempItem.spriteAnimation.namePrefix = sub.Replace("{", string.Empty)
                .Replace("}", string.Empty);
            newStr = ReplaceStr(newStr, sub);

            fitList.Add(new imageTextFit(){key = sub, item = tempItem});
        }
    }

    /// <summary>
    /// Replaces the first occurrence of match with the same number of spaces; "hi {ok}!" becomes
    /// "hi     !". Match must be present, because an index of −1 makes Substring throw.
    /// </summary>
    public string ReplaceStr(string src,string match)
    {
        int tempIndex = src.IndexOf(match);
        string preStr = src.Substring(0, tempIndex);
        string afterStr = src.Substring(tempIndex + match.Length);
        string emptyStr = string.Empty;
        for (int i = 0; i < match.Length; i++)
        {
            emptyStr += " ";
        }

        src = preStr + emptyStr + afterStr;
        return src;
    }

    /// <summary>
    /// Returns each non-greedy start…end match in order. After each match it blanks the match in
    /// the local copy, so the next Regex.Match call moves on to the following token. Start and end
    /// are placed into the pattern without escaping.
    /// </summary>
    public List<string> Substring(string text, string start, string end)
    {
        var list = new List<string>();
        var pattern = start + ".*?" + end;
        for (Match m = Regex.Match(text, pattern, RegexOptions.IgnoreCase); m.Success; m = Regex.Match(text, start + ".*?" + end))
        {
            list.Add(m.Value);
            int tempIndex = text.IndexOf(m.Value);

            string preStr = text.Substring(0, tempIndex);
            string afterStr = text.Substring(tempIndex + m.Value.Length);
            string emptyStr = string.Empty;
            for (int i = 0; i < m.Value.Length; i++)
            {
                emptyStr += " ";
            }

            text = preStr + emptyStr + afterStr;
        }
        return list;
    }

    /// <summary>
    /// Mirrors typed characters into oldStr: backspace removes the last character, line breaks are
    /// handled by the submit rules, and other characters from space upward are appended.
    /// </summary>
    void ProcessInput(string input)
    {
        for (int i = 0, imax = input.Length; i < imax; ++i)
        {
            char ch = input[i];

            if (ch == '\b')
            {
                if (oldStr.Length > 0)
                    oldStr = oldStr.Substring(0, oldStr.Length - 1);
            }
            else if (ch == '\r' || ch == '\n')
            {
                if (UICamera.current.submitKey0 == UnityEngine.KeyCode.Return ||
                    UICamera.current.submitKey1 == UnityEngine.KeyCode.Return)
                {
                    // When Return is a submit key, a line break ends processing unless the label
                    // is multi-line and Ctrl is held.
                    if (!label.multiLine || !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                        return;
                }

                // Here ch is always '\r' or '\n', so only a newline is appended, and only for
                // multi-line labels.
                if (ch != 0)
                {
                    if (ch != '\n' && ch != '\r')
                    {
                        oldStr += ch;
                    }
                    else if (label.multiLine)
                    {
                        oldStr += "\n";
                    }
                }
            }
            else if (ch >= ' ' && ch != (char)0)
            {
                oldStr += ch;
            }
        }
    }

    public void OnInputChanged()
    {
        Clear();
        OnRefreshEmoji();
    }

    public void Refresh()
    {
        Clear();
        OnRefreshEmoji();
    }
    
    public void Clear()
    {
        // Runs backwards so RemoveAt does not shift entries not yet visited. DestroyImmediate
        // removes each object within this call.
        for (int i = fitList.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(fitList[i].item.gameObject);
            fitList.RemoveAt(i);
        }
    }
}
