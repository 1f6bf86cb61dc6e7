/*
 * Lays animated emoticon items over a UILabel, one at each {…} token, and blanks each token in
 * label.text with spaces so the sprite covers the gap. When a ChatMsgData is set and tokens exist,
 * positions are measured against a composed "[name][first content]" string with wider space
 * padding. Tokens not found there fall back to measuring against the label text. A wrapBg
 * background wrapper, if present, is disabled once any token is placed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using LTComm;
using Newtonsoft.Json.Linq;
/// <summary>
/// 将Label所含有关键词的回合里的文字替换为图片
/// </summary>

public class LabelImageTextMix : MonoBehaviour
{
    public Transform parentTran;
    public UILabel label;

    public GameObject prefab;

    public string oldStr= string.Empty;
    public float colOffset;
    /// <summary>
    /// Subtracted from each x offset together with the widths of earlier rows.
    /// </summary>
    public float rawOffset;
    /// <summary>
    /// Optional message; its name and first content form the string used for measuring.
    /// </summary>
    public ChatMsgData cmd;

    public NGUIWidgetsBackgroundWrap wrapBg;

    public float rawMultiply = 1f;
    public float scaleOffset = 1.2f;

    void Start()
    {
        // Placed tokens are blanked in label.text, so running this again without new text places
        // nothing.
        OnRefreshEmoji();
    }

    [ContextMenu("测试")]
    public void OnRefreshEmoji()
    {
        Vector3 tempSize = label.relativeSize;
        Vector2 newSize = label.font.CalculatePrintedSize(label.text, label.supportEncoding, label.symbolStyle);
        int row = (int)Math.Ceiling(newSize.x / tempSize.x);
        List<string> result = Substring(label.text, "{", "}");
        // With name "Ann" and first content "hi{a}", this gives "[Ann][hi{a}]".
        string content = (cmd != null && result.Count > 0) ? "[" + cmd.name + "]" + "[" + cmd.msgs[0].content + "]" : null;

        foreach(var sub in result)
        {
            int tempIndex;
            int tempRow = 0;
            Vector3 newPos;
            if (content != null && content.IndexOf(sub) >= 0)
            {
                tempIndex = content.IndexOf(sub);
                string preStr = content.Substring(0, tempIndex);
                // Blanking the token in content makes a repeated token map to its next occurrence.
                content = ReplaceStr(content, sub);
                
                // Row index: width through the token divided by line width, rounded up, minus one;
                // a 250/100 ratio gives row 2.
                tempRow = (int)Math.Ceiling(label.font.CalculatePrintedSize(preStr + sub, label.supportEncoding, label.symbolStyle).x / tempSize.x) -1;
                // Twelve spaces of padding here, against two in the label-text branch.
                newPos = label.font.CalculatePrintedSize(preStr + "            ", label.supportEncoding, label.symbolStyle);
                newPos.y = 0;
                // Subtracts both the widths of earlier rows and rawOffset.
                newPos.x -= tempSize.x * tempRow + rawOffset ;
            }
            else
            {
                tempIndex = label.text.IndexOf(sub);
                string preStr = label.text.Substring(0, tempIndex);
                tempRow = (int)Math.Ceiling(label.font.CalculatePrintedSize(preStr + sub, label.supportEncoding, label.symbolStyle).x / tempSize.x) -1;
                newPos = label.font.CalculatePrintedSize(preStr + "  ", label.supportEncoding, label.symbolStyle);
                newPos.y = 0;
                newPos.x -= tempSize.x * tempRow + rawOffset ;
            }
            
            EmoticonItem tempItem = NGUITools.AddChild(parentTran.gameObject, prefab).GetComponent<EmoticonItem>();
            

            newPos = label.transform.localToWorldMatrix.MultiplyPoint(newPos);

            tempItem.transform.localPosition = parentTran.worldToLocalMatrix.MultiplyPoint(newPos); 

            Vector3 tempP = tempItem.transform.localPosition;
            tempP.y = tempRow * rawMultiply + colOffset;
            tempItem.transform.localPosition = tempP;


            Vector3 tempScale = tempItem.transform.localScale;
            tempScale.x *= scaleOffset;
            tempScale.y *= scaleOffset;
            tempItem.transform.localScale = tempScale;

            tempItem.spriteAnimation.namePrefix = sub.Replace("{", string.Empty)
                .Replace("}", string.Empty);

            // Blanks the token in the label so that no text shows under the sprite.
            label.text = ReplaceStr(label.text, sub);


            if (wrapBg != null)
                wrapBg.enabled = false;
        }
    }

    /// <summary>
    /// Replaces the first occurrence of match with the same number of spaces. Match must be present
    /// in src.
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
    /// Collects non-greedy start…end matches in order, blanking each in a local copy so the loop
    /// moves on to the next one.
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
}
