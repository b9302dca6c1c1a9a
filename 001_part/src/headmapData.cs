using System;

/// <summary>
/// One head of getHeadMapInfo: its icon, its map (humanmap/) and whether it can be picked (1).
/// </summary>
[Serializable]
public class headmapData
{
    public string head_id = string.Empty;
    public string headIcon = string.Empty;
    public string headmap = string.Empty;
    public string assetversion = string.Empty;
    public int iscanclick;
}
