using System;
using System.Collections.Generic;

/// <summary>
/// Reply of getShoesInfo; code "1" is success.
/// </summary>
[Serializable]
public class DeShoesInfo
{
    public string code = string.Empty;
    public List<shoesItemData> data = new List<shoesItemData>();
}
