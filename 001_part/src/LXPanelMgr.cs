using UnityEngine;

/// <summary>
/// The face-shape tab of the face editor.
/// </summary>
public class LXPanelMgr : MonoBehaviour
{
    public void toShow()
    {
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
    }
}
