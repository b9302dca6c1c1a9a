using System;
using System.Collections.Generic;

/// <summary>
/// Reply of getSkuInfo; code "1" is success.
/// </summary>
[Serializable]
public class DeSkuInfo
{
    public string code = string.Empty;
    public List<skuItemData> data = new List<skuItemData>();
}
