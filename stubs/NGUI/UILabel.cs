// Stand-in for NGUI's UILabel: keeps its text and style; sizes come from a plain glyph model (half an em for ASCII, a full em otherwise).
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
    }

    public string text = "";
    public int fontSize = 16;
    public FontStyle fontStyle = FontStyle.Normal;
    public Effect effectStyle = Effect.None;
    public int spacingX;

    /// <summary>Width of the widest line and height of all lines of the current text.</summary>
    public Vector2 printedSize
    {
        get
        {
            string[] lines = (text ?? "").Split('\n');
            float widest = 0f;
            foreach (string line in lines)
                widest = Mathf.Max(widest, LineWidth(line));
            return new Vector2(widest, lines.Length * fontSize);
        }
    }

    /// <summary>Breaks the text into lines no wider than the widget (at a space when the line has one); false when they do not fit its height.</summary>
    public bool Wrap(string text, out string final)
    {
        StringBuilder result = new StringBuilder();
        int lineCount = 0;
        foreach (string paragraph in (text ?? "").Split('\n'))
        {
            string rest = paragraph;
            do
            {
                int take = rest.Length;
                while (take > 1 && LineWidth(rest.Substring(0, take)) > width)
                    take--;
                if (take < rest.Length)
                {
                    int space = rest.LastIndexOf(' ', take - 1);
                    if (space > 0)
                        take = space + 1;
                }
                if (lineCount++ > 0)
                    result.Append('\n');
                result.Append(rest.Substring(0, take).TrimEnd(' '));
                rest = rest.Substring(take);
            } while (rest.Length > 0);
        }
        final = result.ToString();
        return lineCount * fontSize <= height;
    }

    float LineWidth(string line)
    {
        float w = 0f;
        foreach (char c in line)
            w += (c < 128 ? fontSize * 0.5f : fontSize) + spacingX;
        return line.Length > 0 ? w - spacingX : 0f;
    }
}
