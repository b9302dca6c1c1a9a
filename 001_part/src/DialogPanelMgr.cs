/*
 * Controls a one-shot modal dialog instantiated from Resources. toShow parents it under the
 * scene's Anchor object, centres and scales it, and sets the message; callers then attach button
 * callbacks and labels. Closing deactivates and destroys the instance.
 */
using UnityEngine;

public class DialogPanelMgr : MonoBehaviour {
    public UILabel desclabel;

    public UIButton OKBtn;
    public UIButton CancelBtn;
    // Use this for initialization
    void Start () {
      
	}
	
	// Update is called once per frame
	void Update () {

	}


    public void init()
    {
        // Requires a GameObject named Anchor in the scene; without one, GameObject.Find returns
        // null and this line throws.
        this.transform.parent = GameObject.Find("Anchor").transform;
        this.transform.localPosition = new Vector3(0, 0, 0);

        if (FindObjMgr.getConstantMgr().IsPad)
        {
            this.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
        else
        {
            this.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
        }
    }

    public void toShow(string descstring)
    {
        init();
        setDesc(descstring);
    }

    public void setDesc(string descstring)
    {
        desclabel.text = descstring;
    }

    public void OKBtn_OnClick()
    {
        Debug.Log("OKBtn_OnClick");
    }

    public void CancelBtn_OnClick()
    {
        closeBtn_OnClick();
    }

    public void closeBtn_OnClick()
    {
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    public void SetOKBtnMethod(EventDelegate.Callback callback)
    {
        // Adds to the button's onClick list rather than replacing it, so any handler already on
        // the list keeps running.
        EventDelegate.Add(OKBtn.onClick, callback);
    }

    public void SetOCancelBtnMethod(EventDelegate.Callback callback)
    {
        EventDelegate.Add(CancelBtn.onClick, callback);
    }

    public void setOKBtnLabel(string txt)
    {
        OKBtn.GetComponentInChildren<UILabel>().text = txt;
    }

    public void setCancelLabel(string txt)
    {
        CancelBtn.GetComponentInChildren<UILabel>().text = txt;
    }

}
