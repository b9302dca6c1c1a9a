using System;
using System.Collections.Generic;

/// <summary>
/// The body of getMatchDataByIds: the bookmarked outfits' match_ids.
/// </summary>
[Serializable]
public class matchdataByIds
{
    public List<string> matchidsData = new List<string>();
}
