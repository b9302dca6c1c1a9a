using System;

/// <summary>
/// Reply of the goods-info call for one cloth: its approval, price, shop url and texts.
/// </summary>
[Serializable]
public class DeGoodsInfo
{
    public string code = string.Empty;
    public string msg = string.Empty;
    public string approve_status = string.Empty;
    public string price = string.Empty;
    public string url = string.Empty;
    public string word = string.Empty;
    public string title = string.Empty;
}
