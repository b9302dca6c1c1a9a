using System;
using System.Collections.Generic;

/// <summary>
/// Reply of getBgInfo; code "1" is success.
/// </summary>
[Serializable]
public class DeBgInfo
{
    public string code = string.Empty;
    public List<bgData> data = new List<bgData>();
}
