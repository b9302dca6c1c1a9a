/*
 * Switches a settings area between personal, login and register sub-panels by toggling GameObject
 * activity, keeping its own object active while one sub-panel shows. Login is opened through
 * LoginMgr.toShow instead of SetActive. Exit hides everything and clears
 * MatchCollectItem.IsMatchCollectToShow, and other buttons forward to panels fetched from
 * FindObjMgr.getConstant().
 */
using UnityEngine;

public class SetPanelManager : MonoBehaviour {

    public GameObject PersonalPanel;
    public GameObject LoginPanel;
    public GameObject RegisterPanel;
    public GameObject AllmMainPanel;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Activates this object first so the child panel can be visible, then hides the other two so
    /// only one sub-panel shows.
    /// </summary>
    public void ShowPersonalPanel() {
        this.gameObject.SetActive(true);
        this.LoginPanel.SetActive(false);
        this.RegisterPanel.SetActive(false);
        this.PersonalPanel.SetActive(true);
    }

    public void ShowLoginPanel() {
        this.gameObject.SetActive(true);
        this.RegisterPanel.SetActive(false);
        this.PersonalPanel.SetActive(false);
        // The login panel's visibility is left to LoginMgr.toShow, not set here.
        this.LoginPanel.GetComponent<LoginMgr>().toShow(true, -1);
    }

    public void ShowRegisterPanel() {
        this.gameObject.SetActive(true);
        this.PersonalPanel.SetActive(false);
        this.LoginPanel.SetActive(false);
        this.RegisterPanel.SetActive(true);
    }

    public void Exit() {
        this.gameObject.SetActive(false);
        this.PersonalPanel.SetActive(false);
        this.LoginPanel.SetActive(false);
        this.RegisterPanel.SetActive(false);
        MatchCollectItem.IsMatchCollectToShow = false;
    }

    /// <summary>
    /// Returns to login without touching this object or PersonalPanel, and resets RegisterOnClick's
    /// static IsCanClickMsgBtn and msgTime values.
    /// </summary>
    public void RegisterBack_OnClick() {
        this.RegisterPanel.SetActive(false);
        this.LoginPanel.GetComponent<LoginMgr>().toShow(false, -1);
        RegisterOnClick.IsCanClickMsgBtn = true;
        RegisterOnClick.msgTime = 60;
    }

    /// <summary>
    /// Showing and hiding go through the same setMatchCollectPanel component, found via FindObjMgr.
    /// </summary>
    public void ShowMainCollectPanel_OnClick() {
        FindObjMgr.getConstant().SetMatchCollectPanel.GetComponent<setMatchCollectPanel>().toShow();
    }

    public void maincollectbackBtn_OnClick() {
        FindObjMgr.getConstant().SetMatchCollectPanel.GetComponent<setMatchCollectPanel>().toFalse();
    }

    public void versionupdate_OnClick()
    {
    }

    public void setysBtn_OnClick()
    {
        FindObjMgr.getConstant().YinShiPanel.GetComponent<setYSMgr>().toShow(true);
    }


}
