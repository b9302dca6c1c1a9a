using UnityEngine;

/// <summary>
/// Finds the one object of each manager in the scene. The result is cached while it is alive; a
/// destroyed object compares equal to null, so the next call looks it up again.
/// </summary>
public static class FindObjMgr
{
    private static ConstantMgr _constantMgr;
    private static mainMgr _mainMgr;
    private static Constant _constant;
    private static main _main;
    private static QRScanMgr _qrScanMgr;

    public static ConstantMgr getConstantMgr()
    {
        if (_constantMgr == null)
        {
            _constantMgr = Object.FindObjectOfType<ConstantMgr>();
        }
        return _constantMgr;
    }

    public static mainMgr getMainMgr()
    {
        if (_mainMgr == null)
        {
            _mainMgr = Object.FindObjectOfType<mainMgr>();
        }
        return _mainMgr;
    }

    public static Constant getConstant()
    {
        if (_constant == null)
        {
            _constant = Object.FindObjectOfType<Constant>();
        }
        return _constant;
    }

    public static main getMain()
    {
        if (_main == null)
        {
            _main = Object.FindObjectOfType<main>();
        }
        return _main;
    }

    public static QRScanMgr getQRScanManager()
    {
        if (_qrScanMgr == null)
        {
            _qrScanMgr = Object.FindObjectOfType<QRScanMgr>();
        }
        return _qrScanMgr;
    }
}
