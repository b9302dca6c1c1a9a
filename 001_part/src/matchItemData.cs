using System;
using System.Collections.Generic;

/// <summary>
/// One outfit, as the match calls return it (JsonUtility fills the public fields by name).
/// match_clothesList and models_clothesList come with getMatchData; ishaveload turns 1 once they
/// have been fetched for this outfit.
/// </summary>
[Serializable]
public class matchItemData
{
    public string match_ids = string.Empty;
    public string sex = string.Empty;
    public string mainIcon = string.Empty;
    public string assetversion = string.Empty;
    /// <summary>
    /// The pose, also the name of the outfit's model bundle.
    /// </summary>
    public string action = string.Empty;
    /// <summary>
    /// "unity" for a bundle; "zip" or "" for the 4D pieces of models_4dList.
    /// </summary>
    public string modeltype = string.Empty;
    public int frameCount;
    public string frameSuffix = string.Empty;
    public string head_id = string.Empty;
    public string headmap = string.Empty;
    public string headmapversion = string.Empty;
    public List<models4dData> models_4dList = new List<models4dData>();
    public List<goodsItemData> match_clothesList = new List<goodsItemData>();
    public List<goodsItemData> models_clothesList = new List<goodsItemData>();
    public int ishaveload;

    /// <summary>
    /// The cache files of this outfit start with it; "A0" when none is given.
    /// </summary>
    public string getAssetVersion()
    {
        if (assetversion != string.Empty)
        {
            return assetversion;
        }
        return "A0";
    }
}
