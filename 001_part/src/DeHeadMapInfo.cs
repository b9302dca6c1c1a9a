using System;
using System.Collections.Generic;

/// <summary>
/// Reply of getHeadMapInfo; code "1" is success.
/// </summary>
[Serializable]
public class DeHeadMapInfo
{
    public string code = string.Empty;
    public List<headmapData> data = new List<headmapData>();
}
