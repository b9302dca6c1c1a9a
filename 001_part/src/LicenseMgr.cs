/*
 * Shows and hides a panel holding one texture transform, which a button toggles between normal and
 * double scale; on close the panel is destroyed rather than kept when its parent is named
 * tempUIRoot.
 */
using UnityEngine;

public class LicenseMgr : MonoBehaviour
{
    public Transform mainTex;
    void Start()
    {

    }

    void Update()
    {
    }


    public void toShow()
    {
        mainTex.localScale = new Vector3(1, 1, 1);
        mainTex.localPosition = new Vector3(0, 0, 0);
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
        if (this.transform.parent.name == "tempUIRoot") {
            Destroy(this.gameObject);
        }
    }

    public void XBtn_Click()
    {
        toClose();
    }

    public void scaleBtn_Click() {
        // Any x scale other than 1 goes back to 1, and the texture is recentred either way.
        if (mainTex.localScale.x == 1)
        {
            mainTex.localScale = new Vector3(2, 2, 2);
        }
        else {
            mainTex.localScale = new Vector3(1, 1, 1);
        }

        mainTex.localPosition = new Vector3(0, 0, 0);
    }

}
