using System;

/// <summary>
/// One hit of the image search: the outfit's name (brief) and how alike it is (0..1).
/// </summary>
[Serializable]
public class searchResult
{
    public float score;
    public string brief = string.Empty;
}
