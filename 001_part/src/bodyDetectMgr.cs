using UnityEngine;

/// <summary>
/// The start of measuring the body from a photo: the user picks a selfie (0) or a photo taken by a
/// helper (1), and bodytakeMgr takes it. Coming back from the camera shows this panel again.
/// </summary>
public class bodyDetectMgr : MonoBehaviour
{
    public GameObject bodytakePanel;

    public void toShow()
    {
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
    }

    public void frombodytakeback()
    {
        toShow();
    }

    public void selfTakeBtn_OnClick()
    {
        toClose();
        bodytakePanel.GetComponent<bodytakeMgr>().toShow(0);
    }

    public void helpTakeBtn_OnClick()
    {
        toClose();
        bodytakePanel.GetComponent<bodytakeMgr>().toShow(1);
    }
}
