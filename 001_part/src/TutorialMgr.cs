/*
 * Shows one of three help panels (Match, Fitting, Goods) at most once per help version. Each show
 * method first asks JudgeNeedHelp, which refuses when ConstantMgr's G_Scale is not 1 or when
 * PlayerPrefs already holds "true" under the tag plus ConstantMgr.curHelpVersion. When help is
 * allowed, the method hides all panels, moves the close button, activates its one panel, scales it
 * and records it as seen.
 */
using UnityEngine;

public class TutorialMgr : MonoBehaviour {
    public Transform GoodsRoot2; 
    public Transform matchscaleSprite; 
    public GameObject Match;
    public GameObject Fitting;
    public GameObject Goods;
    public GameObject CloseHelpbtn;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void showMatchHelp()
    {
        if (!JudgeNeedHelp("matchhelp"))
        {
            return;
        }
        // The close button has its own height for each panel: -150 here, -550 for Fitting and -350
        // for Goods.
        CloseHelpbtn.transform.localPosition = new Vector3(0,-150f);
        CloseAllHelpPanel();
        gameObject.SetActive(true);
        Match.SetActive(true);
        // JudgeNeedHelp has passed, so G_Scale is 1 here, and the scale setters receive 1 when
        // called from the show methods.
        setMatchScale(FindObjMgr.getConstantMgr().G_Scale);
        savehelpdata("matchhelp");
    }

    public void setMatchScale(float scale = 1f)
    {
        Match.transform.localScale = new Vector3(scale, scale, scale);
        // The sprite is counter-scaled against Match and capped at 0.8 when scale is above 1:
        // scale 1.1 gives 0.909, capped to 0.8; scale 2 gives 0.5; scale 0.8 gives 1.25 with no
        // cap.
        float lfsscale = 1f / scale;
        if (scale > 1 && lfsscale > 0.8f)
        {
            lfsscale = 0.8f;
        }
        matchscaleSprite.localScale = new Vector3(lfsscale, lfsscale, lfsscale);
    }

    public void showFittingHelp()
    {
        if (!JudgeNeedHelp("fittinghelp"))
        {
            return;
        }
        CloseHelpbtn.transform.localPosition = new Vector3(0, -550f);
        CloseAllHelpPanel();
        gameObject.SetActive(true);
        Fitting.SetActive(true);
        setFitScale(FindObjMgr.getConstantMgr().G_Scale);
        savehelpdata("fittinghelp");
    }

    public void setFitScale(float scale = 1f)
    {
        Fitting.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void showGoodsHelp()
    {
        if (!JudgeNeedHelp("goodshelp"))
        {
            return;
        }
        CloseHelpbtn.transform.localPosition = new Vector3(0, -350f);
        CloseAllHelpPanel();
        gameObject.SetActive(true);
        Goods.SetActive(true);
        setGoodsScale(FindObjMgr.getConstantMgr().G_Scale);
        savehelpdata("goodshelp");
    }

    public void setGoodsScale(float scale = 1f)
    {
        Goods.transform.localScale = new Vector3(scale, scale, scale);
        // InverseLerp clamps to 0..1, so the offset runs from 0 at scale 1 or less to 21 at
        // 1.217391 or more; scale 1.1087 gives about 0.5, which becomes 10.5.
        float gscale = Mathf.InverseLerp(1f, 1.217391f, scale);
        float posY = gscale * 21;
        GoodsRoot2.localPosition = new Vector3(0, posY, 0);
    }

    public void ClosehelpBtn_OnClick()
    {
        CloseAllHelpPanel();
        gameObject.SetActive(false);

        // An instance placed under tempUIRoot is destroyed on close; any other is only hidden.
        if (transform.parent.name == "tempUIRoot")
        {
            Destroy(gameObject);
        }
    }

    public void CloseAllHelpPanel()
    {
        Match.SetActive(false);
        Fitting.SetActive(false);
        Goods.SetActive(false);
    }

    /// <summary>
    /// Shared by both static methods: savehelpdata writes this value, and JudgeNeedHelp overwrites
    /// it with whatever it reads from a stored key.
    /// </summary>
    public static string helpdata = "true";
    public static void savehelpdata(string helpTag1)
    {
        // The key is the tag with the help version appended, so a new curHelpVersion gives every
        // panel a fresh key.
        string key = helpTag1 + ConstantMgr.curHelpVersion;
        PlayerPrefs.SetString(key, helpdata);
    }

    public static bool JudgeNeedHelp(string helpTag1)
    {
        if (FindObjMgr.getConstantMgr().G_Scale != 1f) //缩小了的情况下不显示帮助
        {
            return false;
        }
        string helpdatakey = helpTag1 + ConstantMgr.curHelpVersion;
        if (PlayerPrefs.HasKey(helpdatakey))
        {
            helpdata = PlayerPrefs.GetString(helpdatakey);

            // Only the exact string "true" counts as seen; any other stored value shows the help
            // again.
            if (helpdata == "true")
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        else
        {
            return true;
        }
    }
}
