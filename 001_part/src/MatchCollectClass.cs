/*
 * Holds a sex value and a list of strings, records the list size in count when constructed, and
 * joins the strings with "|" in toString.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchCollectClass
{
    /// <summary>
    /// Set only in the constructor, so it does not follow later changes to matchCollectInfo.
    /// </summary>
    public int count = 0;
    public int sex;
    public List<string> matchCollectInfo = new List<string>();
    public MatchCollectClass(int _sex, List<string> _matchCollectInfo)
    {
        this.sex = _sex;
        this.matchCollectInfo = _matchCollectInfo;
        this.count = _matchCollectInfo.Count;
    }

    /// <summary>
    /// For example, ["a","b","c"] gives "a|b|c" and an empty list gives an empty string. Empty
    /// leading entries add no separator, because the check looks at the text built so far and not
    /// at the index.
    /// </summary>
    public string toString()
    {
        string info = string.Empty;
        for (int i = 0; i < matchCollectInfo.Count; i++)
        {
            if (info != string.Empty)
            {
                info = info + "|" + matchCollectInfo[i];
            }
            else
            {
                info += matchCollectInfo[i];
            }
        }
        return info;
    }
}
