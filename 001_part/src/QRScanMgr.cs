using UnityEngine;
using System.Collections.Generic;
using ZXing;

/// <summary>
/// 二维码扫描: the camera's frames are read for a QR code twice a second. The code of a garment (a
/// shop link with its goods_id, or the bare item number) opens that garment in the goods list.
/// </summary>
public class QRScanMgr : MonoBehaviour
{
    public UITexture scanTexture;

    private OpenWebCamMgr _openWebCamMgr;
    private bool IsScanning = false;
    private float scanTime = 0f;

    void Start()
    {

    }

    void Update()
    {
        if (!IsScanning)
        {
            return;
        }
        WebCamTexture cameraTexture = _openWebCamMgr.cameraTexture;
        if (cameraTexture == null || !cameraTexture.isPlaying)
        {
            return;
        }
        scanTime += Time.deltaTime;
        if (scanTime < 0.5f)
        {
            return;
        }
        scanTime = 0f;
        string code = decodeQR(cameraTexture.GetPixels32(), cameraTexture.width, cameraTexture.height);
        if (code != null)
        {
            StopQRScanner();
            toGoodsByCode(code);
        }
    }

    public void StartQRScanner()
    {
        gameObject.SetActive(true);
        if (_openWebCamMgr == null)
        {
            _openWebCamMgr = new OpenWebCamMgr(scanTexture);
        }
        _openWebCamMgr.toPlay();
        scanTime = 0f;
        IsScanning = true;
    }

    public void StopQRScanner()
    {
        IsScanning = false;
        if (_openWebCamMgr != null)
        {
            _openWebCamMgr.toStop();
        }
        gameObject.SetActive(false);
    }

    public void backBtn_OnClick()
    {
        StopQRScanner();
    }

    /// <summary>
    /// The text of the QR code in a frame, or null when there is none. The frame's rows run from
    /// the bottom up, as the engine gives them.
    /// </summary>
    public static string decodeQR(Color32[] pixels, int width, int height)
    {
        if (pixels == null || pixels.Length < width * height)
        {
            return null;
        }
        byte[] rgba = new byte[width * height * 4];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                Color32 c = pixels[(height - 1 - y) * width + x];
                int i = (y * width + x) * 4;
                rgba[i] = c.r;
                rgba[i + 1] = c.g;
                rgba[i + 2] = c.b;
                rgba[i + 3] = c.a;
            }
        }
        BarcodeReaderGeneric reader = new BarcodeReaderGeneric();
        reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE };
        reader.Options.TryHarder = true;
        Result result = reader.Decode(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
        return result == null ? null : result.Text;
    }

    /// <summary>
    /// The item number is the goods_id of a shop link ("...pcbuy.html?goods_id=A1001&..."), or the
    /// whole text. A garment in the list shown opens at its detail; another is searched for.
    /// </summary>
    public void toGoodsByCode(string text)
    {
        string itemno = text.Trim();
        int at = itemno.IndexOf("goods_id=");
        if (at >= 0)
        {
            itemno = itemno.Substring(at + "goods_id=".Length);
            int end = itemno.IndexOf('&');
            if (end >= 0)
            {
                itemno = itemno.Substring(0, end);
            }
        }
        Debug.Log("QRScanMgr>>>itemno:" + itemno);
        GoodsMgr _goodsMgr = FindObjMgr.getConstantMgr()._GoodsMgr;
        if (_goodsMgr.clothesDataList.Exists(d => d.itemno == itemno))
        {
            FindObjMgr.getMainMgr().toGoods(false, itemno);
        }
        else
        {
            FindObjMgr.getMainMgr().toGoods();
            _goodsMgr.toSearchByKey(itemno);
        }
    }
}
