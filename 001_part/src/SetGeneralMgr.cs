/*
 * Settings menu that forwards its buttons to other managers. Version, contact and
 * account-cancellation open pages on _setGeneralDescMgr, clear cache goes to _clearCacheMgr, and
 * logging out closes this panel and then calls _setMgr.toRelogin.
 */
using UnityEngine;

public class SetGeneralMgr : MonoBehaviour
{
    public SetMgr _setMgr;
    public ClearCacheMgr _clearCacheMgr;
    public SetGeneralDescMgr _setGeneralDescMgr;

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow()
    {
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
    }

    public void backBtn_OnClick()
    {
        toClose();
    }

    public void versionBtn_OnClick()
    {
        _setGeneralDescMgr.toShow_version();
    }

    public void emailBtn_OnClick()
    {
        _setGeneralDescMgr.toShow_emali();
    }

    public void clearcacheBtn_OnClick()
    {
        _clearCacheMgr.cacheBtn_OnClick();
    }

    public void logoutBtn_OnClick()
    {
        _setGeneralDescMgr.toShow_logout();
    }

    public void exitloginBtn_OnClick()
    {
        // The panel closes first, so it is already hidden when toRelogin runs.
        toClose();
        _setMgr.toRelogin();
    }


}
