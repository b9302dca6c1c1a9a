/*
 * Opens or closes a background-picker panel from BGBtn, choosing by the panel's own active state.
 * Opening restyles the button, closes the other child panels, builds one item per BgTexture entry
 * and plays the scale tween. Closing restyles the button back, destroys the items, resets the
 * tween and zeroes the scale.
 */
using UnityEngine;
public class CreateBgItem : MonoBehaviour {

    public GameObject BGBtn; 

    public GameObject mainmenuPanel;
    public GameObject BgitemPref;
    public Texture[] BgTexture;
    public Transform Root;
	// Use this for initialization
	void Start () {
	
	}

    public void BG_Onclick()
    {
        if (this.gameObject.activeSelf)
        {
            exit_BG();
        }
        else
        {
            init_BG();
        }
    }
    void init_BG()
    {
        
        myTools.setBtnSprite(BGBtn, "menubg2");
		BGBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(255f,0f,0f,255f));
        mainmenuPanel.GetComponent<mainpanelManager>().CloseAllChildPanel();
        
        StartcreateBGitem();
        this.gameObject.SetActive(true);
        this.GetComponent<TweenScale>().PlayForward();
    }
    public void exit_BG()
    {
       
        myTools.setBtnSprite(BGBtn, "menubg");
		BGBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(122f,122f,122f,255f));
        ClearBGitem();
        this.GetComponent<TweenScale>().ResetToBeginning();
        this.gameObject.SetActive(false); this.transform.localScale = new Vector3(0, 0, 0);
       
   }
   
    public void StartcreateBGitem()
    {
        ClearBGitem();

        // BgTexture sets only how many items are built. Each item's texture is loaded from
        // Resources by number.
        for (int i = 0; i < BgTexture.Length; i++)
        {
            var bgItem = GameObject.Instantiate(BgitemPref) as GameObject;
            bgItem.transform.parent = Root;
            bgItem.transform.localPosition = new Vector3(160 * i, 40, 0);
            bgItem.transform.localScale = new Vector3(1,1,1);
            bgItem.GetComponent<BgItemonClick>().index = i;
            // The number is index+1: i=0 loads "BG/BG1" at x 0, and i=2 loads "BG/BG3" at x 320.
            bgItem.GetComponent<BgItemonClick>().curUITexture.mainTexture = Resources.Load("BG/BG"+(i+1)) as Texture;
        }
    }
    public void ClearBGitem()
    {
        // Runs backwards because DestroyImmediate removes each child from Root at once, which
        // would shift the indices of a forward loop.
        for (int i =Root.childCount-1; i >=0 ; i--)
        {
                GameObject child = Root.GetChild(i).gameObject;
                Object.DestroyImmediate(child);
              
        }
        // Frees the loaded background textures that are no longer referenced after the items are
        // destroyed.
        Resources.UnloadUnusedAssets();
    }
   
}
