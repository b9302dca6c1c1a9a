/*
 * Shows and hides a panel by toggling its GameObject. The back button calls toClose.
 */
using UnityEngine;

public class SetCollectMgr : MonoBehaviour
{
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
}
