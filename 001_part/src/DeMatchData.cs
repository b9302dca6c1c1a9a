using System;
using System.Collections.Generic;

/// <summary>
/// Reply of the outfit calls; code 1 is success, msg is shown otherwise.
/// </summary>
[Serializable]
public class DeMatchData
{
    public int code;
    public string msg = string.Empty;
    public List<matchItemData> data = new List<matchItemData>();
}
