using System;

/// <summary>
/// One size of a garment: size is shown on the button, sizedesc is sent to the shop.
/// bodylimit holds min,max pairs of the body it fits, in the order height, abdomen, breast, hip,
/// leg, shoulder, leg width (14 numbers, centimetres); empty means no limit.
/// </summary>
[Serializable]
public class sizeItemData
{
    public string size = string.Empty;
    public string sizedesc = string.Empty;
    public string bodylimit = string.Empty;
}
