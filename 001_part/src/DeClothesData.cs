using System;
using System.Collections.Generic;

/// <summary>
/// Reply of clothesData and Search; code 1 is success.
/// </summary>
[Serializable]
public class DeClothesData
{
    public int code;
    public List<goodsItemData> data = new List<goodsItemData>();
}
