/*
 * Builds and resets one pooled outfit card. createMatchbuyTexture takes buy-button objects from
 * CreateMatchItem's shared free list, or instantiates the prefab when the list is empty. It
 * parents them hidden under BuyRoot and gives each its index and the outfit data. MatchItemManager
 * calls createMatchbuyTexture before init. Its setLogic later reveals the buttons that have icons.
 * Destroy puts the card back into its loading state and returns every child of BuyRoot to the free
 * list. Buy_OnClick opens the selected garment's link only after all of the outfit's buy data has
 * loaded.
 */
using LitJson;
using System;
using UnityEngine;

public class MatchItemAssetmanger: MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public UnityEngine.Texture WhiteTexture;
	public Transform BuyRoot;
	public GameObject matchbuyPref;

	public GameObject ParentMatchItem;
	public UITexture selfTexture;
	public GameObject LoadingLabel;

	public GameObject ClothLabel;

	public GameObject PriceLabel;

	public GameObject Buybtn;

	public GameObject Collectbtn;

	public GameObject[] matchbuyArr ;

	/// <summary>
	/// 当前被选中的index
	/// </summary>
	public int curBeselectIndex ;

	private match_attribute curMatchCA = null;

	/// <summary>
	/// 创建链接按修改的布料
	/// </summary>
	public void createMatchbuyTexture(match_attribute curmatchCA)
	{
		string matchname = curmatchCA.matchname;
		string[] strs = matchname.Split('_');
		// There is one button per '_'-separated part of matchname, so "a_b_c" gives three buttons.
		matchbuyArr = new GameObject[strs.Length];
		for (int i = 0; i < strs.Length; i++) {
			//先从缓存list拿
			if (CreateMatchItem.curMatchBuyFreeList.Count <= 0) {
				matchbuyArr [i] = UnityEngine.Object.Instantiate (matchbuyPref) as GameObject;
			} else {
				matchbuyArr [i] = CreateMatchItem.curMatchBuyFreeList [0];
				CreateMatchItem.curMatchBuyFreeList.RemoveAt (0);
			}
			//放入使用中列表
			CreateMatchItem.curMatchBuyActiveList.Add (matchbuyArr [i]);

			matchbuyArr [i].name = strs [i]+"_buy";
			matchbuyArr [i].transform.parent = BuyRoot;
			// Scale zero keeps the button invisible until setLogic finds its icon texture and sets
			// the scale to 1.
			matchbuyArr [i].transform.localScale = new Vector3 (0, 0, 0);
			// Buttons stack upward in steps of 100 from y = -200: i=0 sits at -200, i=1 at -100
			// and i=2 at 0.
			matchbuyArr [i].transform.localPosition = new Vector3 (90, -200+100*i, 0);
			matchbuyArr [i].transform.Find ("matchbuyBtn").GetComponent<MatchBuyOnClick>().AssetItem = this.gameObject;
			matchbuyArr [i].transform.Find ("matchbuyBtn").GetComponent<MatchBuyOnClick>().firstInit(this.GetComponent<MatchItemAssetmanger>(), i, curmatchCA);
		}
	}


	//归还链接按钮
	public void removeAllBuyBtnTocurMatchBuyFreeList()
	{
		// The loop runs backward because reparenting a child removes it from BuyRoot and shifts
		// the indices of the children after it.
		for (int i = BuyRoot.childCount-1; i >= 0; i--) {
			GameObject bGameObject = BuyRoot.GetChild(i).gameObject;
			bGameObject.SetActive (false);
			bGameObject.transform.parent = FindObjMgr.getConstant().MatchFreeRoot;
			bGameObject.transform.Find ("matchbuyBtn").GetComponent<MatchBuyOnClick>().Clear();
			CreateMatchItem.curMatchBuyFreeList.Add (bGameObject);
		}
	}

    public void setCycleRedFalse() { 
        try
        {
            if (matchbuyArr != null)
            {
                for(int i=0;i< matchbuyArr.Length; i++)
                {
                    // Any exception is caught around the whole loop, so an error on one button
                    // logs and skips the buttons after it.
                    matchbuyArr[i].transform.Find("matchbuyBtn").GetComponent<MatchBuyOnClick>().CycleRed.SetActive(false);
                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogError("setCycleRedFalse>>>e.Message:" + ex.Message);
        }

    }


	public void init(GameObject parent,match_attribute matchca)
	{
		ParentMatchItem = parent;
        curMatchCA = matchca;
        // The collect button gets the list entry and outfit data it needs for its own click
        // handling.
        this.Collectbtn.GetComponent<LikeOnclick>().init(parent, matchca);
	}



	private void setDownBtnShow(bool isshow)
	{
		Buybtn.SetActive (isshow);
		Collectbtn.SetActive (isshow);
		ClothLabel.SetActive (isshow);
	}



	public void Buy_OnClick()
	{
        try
        {
            if (curMatchCA != null)
            {
                int loadedCount = 0;
                for (int i = 0; i < curMatchCA.allBuyDataClass.Length; i++)
                {
                    if (curMatchCA.allBuyDataClass[i] != null && curMatchCA.allBuyDataClass[i].IsLoadOk)
                    {
                        loadedCount++;
                    }
                }
                // A null entry also counts as not loaded. For example, with 3 entries and 2
                // loaded, the toast shows and nothing opens.
                if (loadedCount < curMatchCA.allBuyDataClass.Length)
                {
                    FindObjMgr.getConstant().ShowToastPanel("数据加载中，请稍后重试！", new Vector3(0, -300, 0));
                    return;
                }
                // The garment picked among the outfit's buy buttons opens its shop page.
                Application.OpenURL(curMatchCA.allBuyDataClass[curBeselectIndex].buyURL);
            }
        }
        catch (Exception ex)
        {
            // Errors here, such as a selected index past the end of the array, are shown to the
            // user as a toast rather than logged.
            FindObjMgr.getConstant().ShowToastPanel("BuyClick>>>" + ex.Message, new Vector3(0, -300, 0));
        }
	}


	//关闭销毁操作
	public void Destroy()
	{
		// This resets the pooled card to a blank, loading look so the next outfit that reuses it
		// shows no stale image or buttons.
		setDownBtnShow (false);
        Collectbtn.GetComponent<LikeOnclick>().DuiHao.SetActive(false);
		selfTexture.mainTexture = WhiteTexture;
		LoadingLabel.SetActive (true);
		removeAllBuyBtnTocurMatchBuyFreeList ();
	}

	public void OnClick() 
	{
		// A click on the card is forwarded to the list entry's match_attribute, if the card has
		// one.
		if(ParentMatchItem != null && ParentMatchItem.GetComponent<match_attribute>() !=null)
			ParentMatchItem.GetComponent<match_attribute> ().OnClick ();
	}



}
