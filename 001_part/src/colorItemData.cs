using System;

/// <summary>
/// One colour of a garment: its own item number, icon file and colour text ("1c 深蓝", the shop's
/// colour id before the space).
/// </summary>
[Serializable]
public class colorItemData
{
    public string itemno = string.Empty;
    public string icon = string.Empty;
    public string color = string.Empty;
}
