// Stand-in for NGUI: UIFont, measures printed text with plain metrics (half a unit a Latin character, one unit a wide one, one unit a line).
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Uncolored, Colored }

    public Font dynamicFont;
    public Material material;

    // Printed size in font-size units: x the widest line, y the number of lines.
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle) { return Measure(text, encoding); }

    public static Vector2 Measure(string text, bool encoding)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        if (encoding) text = StripEncoding(text);
        float width = 0f, line = 0f;
        int lines = 1;
        foreach (char ch in text)
        {
            if (ch == '\n') { lines++; line = 0f; continue; }
            line += ch < 0x2E80 ? 0.5f : 1f;
            if (line > width) width = line;
        }
        return new Vector2(width, lines);
    }

    // Asks the dynamic font for the glyphs of the text.
    public void Request(ref string text)
    {
        if (dynamicFont != null && !string.IsNullOrEmpty(text)) dynamicFont.RequestCharactersInTexture(text);
    }

    // Removes the [rrggbb] and [-] colour codes.
    public static string StripEncoding(string text)
    {
        var sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
                if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6)) { i += 7; continue; }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string s, int start, int count)
    {
        for (int i = start; i < start + count; i++)
            if (!System.Uri.IsHexDigit(s[i])) return false;
        return true;
    }
}
