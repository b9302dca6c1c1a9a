using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Helpers shared by the screens: children, button looks, colours, time flags, units, the flat
/// JSON replies of the account calls, and cache files.
/// </summary>
public static class myTools
{
    #region 对象与按钮
    /// <summary>
    /// Detaches every child before destroying it, so childCount is 0 at once and new children can
    /// be built in the same frame.
    /// </summary>
    public static void DestroyChildFromParent(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.parent = null;
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The sprite and the button's normal sprite change together, so hover and press return to it.
    /// </summary>
    public static void setBtnSprite(GameObject btn, string spriteName)
    {
        btn.GetComponent<UISprite>().spriteName = spriteName;
        btn.GetComponent<UIButton>().normalSprite = spriteName;
    }

    /// <summary>
    /// Tints the button's sprite; color is given in 0..255 per channel.
    /// </summary>
    public static void setBtnColor(UIButton btn, Color color)
    {
        btn.GetComponent<UISprite>().color = getColor255To1(color);
    }

    public static void UnloadUnusedAssets(string msg)
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    #endregion

    #region 颜色
    /// <summary>
    /// 0..255 per channel to the engine's 0..1: 255 gives 1.
    /// </summary>
    public static Color getColor255To1(Color color)
    {
        return new Color(color.r / 255f, color.g / 255f, color.b / 255f, color.a / 255f);
    }

    /// <summary>
    /// "r,g,b" or "r,g,b,a" in 0..255; a missing alpha is opaque.
    /// </summary>
    public static Color getStringColor(string colorstr)
    {
        float[] c = StrArrToFloatArr(colorstr.Split(','));
        return getColor255To1(new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 255f));
    }
    #endregion

    #region 时间
    /// <summary>
    /// Local time as yyyyMMddHHmmss.
    /// </summary>
    public static string getTimeFlg()
    {
        return DateTime.Now.ToString("yyyyMMddHHmmss");
    }

    /// <summary>
    /// A yyyyMMddHHmmss UTC timestamp, as the account server sends it, as a UTC DateTime.
    /// </summary>
    public static DateTime utcStrToDateTime(string utcstr)
    {
        return DateTime.ParseExact(utcstr, "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }
    #endregion

    #region 单位
    /// <summary>
    /// With IsImperial the centimetres are shown in inches to one decimal followed by unit
    /// (170 gives "66.9in"); otherwise the whole centimetres alone ("170").
    /// </summary>
    public static string getInchFromCM(float cm, string unit, bool IsImperial)
    {
        if (IsImperial)
        {
            return (cm / 2.54f).ToString("f1") + unit;
        }
        return cm.ToString("f0");
    }

    /// <summary>
    /// With IsImperial the kilograms are shown in pounds to one decimal followed by unit (60 gives
    /// "132.3lb"); otherwise the whole kilograms alone ("60").
    /// </summary>
    public static string getPoundFromKG(float kg, string unit, bool IsImperial)
    {
        if (IsImperial)
        {
            return (kg * 2.2046226f).ToString("f1") + unit;
        }
        return kg.ToString("f0");
    }
    #endregion

    #region 字符串
    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 text, as the account server computes auth.
    /// </summary>
    public static string MD5(string str)
    {
        byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(str));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }

    public static bool isNumberic(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }
        foreach (char c in str)
        {
            if (c < '0' || c > '9')
            {
                return false;
            }
        }
        return true;
    }

    public static float[] StrArrToFloatArr(string[] strArr)
    {
        float[] arr = new float[strArr.Length];
        for (int i = 0; i < strArr.Length; i++)
        {
            arr[i] = float.Parse(strArr[i]);
        }
        return arr;
    }

    /// <summary>
    /// The digit a big-size letter stands for: "A".."I" give "1".."9"; anything else is kept.
    /// </summary>
    public static string getRealfirstchar(string firstchar)
    {
        if (firstchar.Length == 1 && firstchar[0] >= 'A' && firstchar[0] <= 'I')
        {
            return ((char)('1' + (firstchar[0] - 'A'))).ToString();
        }
        return firstchar;
    }

    /// <summary>
    /// A cloth label starts with its id (letters, digits, '-' and '_'), then the description:
    /// "A12345 修身衬衫" gives "A12345".
    /// </summary>
    public static string getIDFromclothlabel(string clothlabel)
    {
        int n = 0;
        while (n < clothlabel.Length && (char.IsAsciiLetterOrDigit(clothlabel[n]) || clothlabel[n] == '-' || clothlabel[n] == '_'))
        {
            n++;
        }
        return clothlabel.Substring(0, n);
    }

    /// <summary>
    /// The label without its id: "A12345 修身衬衫" gives "修身衬衫".
    /// </summary>
    public static string getLabelDesc(string clothlabel, string id)
    {
        if (id != string.Empty && clothlabel.StartsWith(id))
        {
            clothlabel = clothlabel.Substring(id.Length);
        }
        return clothlabel.Trim();
    }

    /// <summary>
    /// The "id=..." pair of a shop url's query, to append to the buy page's query; the whole query
    /// when it has no id, and "" when the url has no query.
    /// </summary>
    public static string getIDValue(string url)
    {
        if (string.IsNullOrEmpty(url) || !url.Contains("?"))
        {
            return string.Empty;
        }
        string query = url.Substring(url.IndexOf('?') + 1);
        foreach (string pair in query.Split('&'))
        {
            if (pair.StartsWith("id="))
            {
                return pair;
            }
        }
        return query;
    }
    #endregion

    #region json
    /// <summary>
    /// Splits a flat JSON object into its "key":value parts, keeping commas inside strings.
    /// </summary>
    public static string[] getJsonStringArr(string json)
    {
        List<string> parts = new List<string>();
        string body = json.Trim().TrimStart('{').TrimEnd('}');
        StringBuilder sb = new StringBuilder();
        bool inString = false;
        for (int i = 0; i < body.Length; i++)
        {
            char c = body[i];
            if (c == '"' && (i == 0 || body[i - 1] != '\\'))
            {
                inString = !inString;
            }
            if (c == ',' && !inString)
            {
                parts.Add(sb.ToString());
                sb.Length = 0;
                continue;
            }
            sb.Append(c);
        }
        if (sb.Length > 0)
        {
            parts.Add(sb.ToString());
        }
        return parts.ToArray();
    }

    /// <summary>
    /// The value of key, unquoted, from the parts getJsonStringArr gave, searching from
    /// startIndex; "" when the key is absent.
    /// </summary>
    public static string getJsonValue(string[] jsonArr, string key, int startIndex)
    {
        for (int i = startIndex; i < jsonArr.Length; i++)
        {
            int colon = jsonArr[i].IndexOf(':');
            if (colon < 0)
            {
                continue;
            }
            if (jsonArr[i].Substring(0, colon).Trim().Trim('"') == key)
            {
                return jsonArr[i].Substring(colon + 1).Trim().Trim('"');
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// str as the inside of a JSON string built by hand: quotes, backslashes and control
    /// characters escaped, any other text kept as it is.
    /// </summary>
    public static string jsonEscape(string str)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in str ?? string.Empty)
        {
            sb.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
        }
        return sb.ToString();
    }
    #endregion

    #region 文件
    /// <summary>
    /// Writes bytes to path, creating its folders. An existing file is kept unless IsCover.
    /// </summary>
    public static void CreateModelFile(string path, byte[] bytes, bool IsCover = true)
    {
        if (File.Exists(path) && !IsCover)
        {
            return;
        }
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir) && !FilesHelper.DirectoryIsExists(dir))
        {
            FilesHelper.CreateDirectory(dir);
        }
        File.WriteAllBytes(path, bytes);
    }

    public static Stream ByteToStream(byte[] bytes)
    {
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Ends with '/', so a file name can follow.
    /// </summary>
    public static string getStreamingAssetsPath()
    {
        return Application.streamingAssetsPath + "/";
    }

    /// <summary>
    /// Put before an absolute local path to load it through WWW or UnityWebRequest.
    /// </summary>
    public static string getFileProtocol()
    {
        return "file://";
    }
    #endregion
}
