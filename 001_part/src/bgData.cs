using System;

/// <summary>
/// One background of getBgInfo. imgurl, when given, is where the picture is fetched from.
/// </summary>
[Serializable]
public class bgData
{
    public int index;
    public string assetname = string.Empty;
    public string assetversion = string.Empty;
    public string imgurl = string.Empty;
}
