using UnityEngine;

/// <summary>
/// The start of measuring the body from a photo: the user picks a selfie (0) or a photo taken by a
/// helper (1), and bodytakeMgr takes it. Coming back from the camera shows this panel again.
/// </summary>
public class bodyDetectMgr : MonoBehaviour
{
    public GameObject bodytakePanel;

    /// <summary>
    /// The photo is measured against the body as it stands: its sex, height and weight (and so its
    /// BMI), which the result panel's ranges and girths are worked out from.
    /// </summary>
    public void toShow()
    {
        PlayerInfo.isMan = GlobalData.SEX == 1;
        PlayerInfo.height = GlobalData.G_Height;
        PlayerInfo.weight = GlobalData.G_Weight;
        PlayerInfo.bmi = PlayerInfo.weight / Mathf.Pow(PlayerInfo.height / 100, 2);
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
}
