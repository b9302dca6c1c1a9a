/*
 * Shows the thumbnail of a collected match. Update retries every frame until the match's asset
 * bundle contains an asset named after the match, then uses it as the texture and hides the
 * loading label. A click counts only after loading; it sets the static IsMatchCollectToShow flag,
 * closes the collection panel and opens the match display.
 */
using UnityEngine;

public class MatchCollectItem : MonoBehaviour
{

    public UITexture selfTexture;//制作Textureg这个对象
    public GameObject LoadLabel;
    bool IsNeedupdate = true;
    public GameObject matchItem;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (IsNeedupdate)
        {
            updateUI();
        }
    }
    void updateUI()
    {
       

        AssetBundle tempBundle = matchItem.GetComponent<MatchItemManager>().bundle;
        string matchname = matchItem.GetComponent<match_attribute>().matchname;
        if (tempBundle != null)
        {
            // LoadAsset is called a second time below to get the texture, so the lookup happens
            // twice on success.
            if (tempBundle.LoadAsset(matchname))
            {
                LoadLabel.SetActive(false);
                selfTexture.mainTexture = (Texture)tempBundle.LoadAsset(matchname);
                IsNeedupdate = false;
            }
        }
    }
    void OnClick()
    {
        // An active LoadLabel means the thumbnail is not loaded yet, so the click is ignored.
        if (!LoadLabel.activeSelf)
        {
            IsMatchCollectToShow = true;
            FindObjMgr.getConstant().SetMatchCollectPanel.SetActive(false);
            matchItem.GetComponent<match_attribute>().ShowOnClick();
        }
    }
    public static bool IsMatchCollectToShow = false;
}
