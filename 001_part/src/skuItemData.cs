using System;

/// <summary>
/// One SKU of getSkuInfo: the price of a colour (colorItemData.color) in a size
/// (sizeItemData.sizedesc). A price of "" or "0" is sold out.
/// </summary>
[Serializable]
public class skuItemData
{
    public string color = string.Empty;
    public string size = string.Empty;
    public string price = string.Empty;
}
