/*
 * Shows the user-agreement panel with ysPanel as a nested page. IsOnlyYS records whether the panel
 * was opened straight onto ysPanel. In that case closing ysPanel also hides the whole panel;
 * otherwise it returns to the agreement. Both scroll views are reset whenever the panel opens.
 */
using UnityEngine;

public class UserAgreementMgr : MonoBehaviour {

    public UISprite TopHeightAdjust;
    public GameObject ysPanel;

    public UIScrollView scrollView_user;
    public UIScrollView scrollView_ys;

    public bool IsOnlyYS = false;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void setScale(float scale = 1f,float screenScale = 0f)
    {
        // TopHeightAdjust is set to 210 only when screenScale is 1.9 or less; above that its
        // height is left unchanged.
        if (screenScale > 1.9f)
        {

        }
        else
        {
            TopHeightAdjust.height = 210;
        }
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public void toShow(bool _isonlyys = false)
    {
        IsOnlyYS = _isonlyys;

        ysPanel.SetActive(IsOnlyYS);
        gameObject.SetActive(true);
        scrollView_user.ResetPosition();
        scrollView_ys.ResetPosition();
    }

    public void toShowYS()
    {
        toShow(true);
    }

    public void toShowAgree()
    {
        toShow(false);
    }

    public void ysBtn_Click()
    {
        // Opening ysPanel from the agreement leaves IsOnlyYS as it is, so backing out returns to
        // the agreement.
        ysPanel.SetActive(true);
        scrollView_ys.ResetPosition();
    }

    public void ysbackBtn_Click()
    {
        ysPanel.SetActive(false);
        if (IsOnlyYS)
        {
            gameObject.SetActive(false);
        }
    }

    public void backBtn_OnClick()
    {
        gameObject.SetActive(false);
        // A copy under tempUIRoot is destroyed on back; any other is only hidden.
        if (transform.parent.name == "tempUIRoot")
        {
            Debug.LogError("transform.parent.name:" + transform.parent.name);
            Destroy(gameObject);
        }
    }
}
