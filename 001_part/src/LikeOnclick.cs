/*
 * Keeps a collect mark in step with the global match collection for one outfit match. init stores
 * the match object and its match_attribute, then shows DuiHao when Global.JudgeRepeatMatchCollect
 * already finds the match name. OnClick needs a logged-in user and uses DuiHao's current state to
 * decide between removing and adding the match through Global. It then flips DuiHao so the mark
 * keeps mirroring the collection. The *_old variants do the same per garment, reading or changing
 * the collection entry for clothes in UsedItemClssList.
 */
using UnityEngine;


public class LikeOnclick : MonoBehaviour {

    public GameObject DuiHao;
    public GameObject MatchItem;
    public bool Isupdateonce=false;
    // Use this for initialization
    void Start () {
	
	}
	
    bool IsHaveError=false;
	match_attribute curMatchCA = null;
    GameObject curMatchItem = null;
    public void init(GameObject matchitem,match_attribute matchCA)
	{
		// Any exception here, such as a null match_attribute or an unassigned DuiHao, sets
		// IsHaveError and is logged with the match name read from the MatchItem field instead of
		// propagating.
		try{
            curMatchItem = matchitem;
            curMatchCA = matchCA;

            if (judgeInColletAll())
            {
                DuiHao.SetActive(true);
            }
            else
            {
                DuiHao.SetActive(false);
            }        
		}catch(System.Exception e)
		{
            IsHaveError = true;
            Debug.LogError("e:"+e.Message +"matchname:"+MatchItem.GetComponent<match_attribute>().matchname);
		}
	}





    /// <summary>
    /// Reads curMatchCA, so init must have stored it first; the result depends only on the match
    /// name being in Global's match collection.
    /// </summary>
    bool judgeInColletAll()
    {
        string temp = curMatchCA.matchname;
        if(Global.JudgeRepeatMatchCollect(temp))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Per-garment check: it returns false at the first garment whose clothName is not collected.
    /// </summary>
    bool judgeInColletAll_old()
    {
        for(int i=0;i< curMatchCA.UsedItemClssList.Count;i++)
        {
            string tempname = curMatchCA.UsedItemClssList[i].usedItem.GetComponent<cloth_attribute>().clothName;
          if(!Global.JudgeRepeatCollect(tempname))
          {
              return false;
          }
        }
        // An empty garment list also yields false, so a match counts as collected only when it has
        // at least one garment and all of them are collected.
        if (curMatchCA.UsedItemClssList.Count > 0)
           return true;
        return false;
    }


    /// <summary>
    /// DuiHao's active state is taken as the current collected state, so init must set it first. A
    /// new add is blocked without any toast once Global.MatchItemAll[GlobalData.SEX, 1] holds 30
    /// entries.
    /// </summary>
    void OnClick()
    {
        if (!UserInfo.IsLogin())
        {
            FindObjMgr.getConstant().ShowToastPanel("请登录后收藏！", new Vector3(-0f, -300f, 0f));
            return;
        }
        string temp = curMatchCA.matchname;
        if (DuiHao.activeSelf)
         {
             Global.MatchCollectRemove(temp);
             DuiHao.SetActive(false);
             // When the main screen is in SetState, the match list is switched to the collection
             // filter with a refresh so the removed match stops showing there.
             if (FindObjMgr.getMain().curMainState == main.SetState)
            {
                FindObjMgr.getMain().MatchPanel.GetComponent<CreateMatchItem>().SetMatchType(CreateMatchItem.G_SearchmatchFlag.matchCollect,true);
            }
             FindObjMgr.getConstant().ShowToastPanel("已取消收藏！", new Vector3(-0f, -300f, 0f));
         }
         else
         {
           
             if (!Global.JudgeRepeatMatchCollect(temp))
             {
                 if (Global.MatchItemAll[GlobalData.SEX, 1].Count >= 30)
                 {
                     return;
                 }
                 // curMatchItem is the object handed to Global.MatchCollectAdd; when it is null,
                 // neither the collection nor DuiHao changes.
                 if (curMatchItem != null)
                 {
                     Global.MatchCollectAdd(curMatchItem);
                     DuiHao.SetActive(true);
                     FindObjMgr.getConstant().ShowToastPanel("已成功收藏！", new Vector3(-0f, -300f, 0f));
                 }
             }
         }

    }


    void OnClick_old()
    {
        if (!UserInfo.IsLogin())
        {
            FindObjMgr.getConstant().ShowToastPanel("请登录后收藏！", new Vector3(-0f, -300f, 0f));
            return;
        }
        // Set when at least one garment is newly added; it picks the final DuiHao state and which
        // toast appears.
        bool IsNoRepeat = false;
        if (DuiHao.activeSelf)
        {
            for (int i = 0; i < curMatchCA.UsedItemClssList.Count; i++)
            {
                string tempname = curMatchCA.UsedItemClssList[i].usedItem.GetComponent<cloth_attribute>().clothName;
                Global.CollectRemove(tempname);
            }
            DuiHao.SetActive(false);
            FindObjMgr.getConstant().ShowToastPanel("已取消收藏！", new Vector3(-0f, -300f, 0f));
        }
        else
        {
            for (int i = 0; i < curMatchCA.UsedItemClssList.Count; i++)
            {
                string tempname = curMatchCA.UsedItemClssList[i].usedItem.GetComponent<cloth_attribute>().clothName;
                if (!Global.JudgeRepeatCollect(tempname))
                {
                    // The cap is read from the last menu column of G_ClothItemArr for the current
                    // sex. Reaching 30 returns mid-loop, so garments added earlier in this loop
                    // stay collected while DuiHao and the toast are left unchanged.
                    if (Global.G_ClothItemArr[GlobalData.SEX][Global.G_menu_name[GlobalData.SEX].Count - 1].Count >= 30)
                    {
                        return;
                    }
                    Global.CollectAdd(curMatchCA.UsedItemClssList[i].usedItem);
                    IsNoRepeat = true;
                }
            }
            if (IsNoRepeat)
            {
                DuiHao.SetActive(true);
                FindObjMgr.getConstant().ShowToastPanel("已成功收藏！", new Vector3(-0f, -300f, 0f));
            }
            else
            {
                DuiHao.SetActive(false);
                FindObjMgr.getConstant().ShowToastPanel("当前服装暂不支持收藏！", new Vector3(0f, -300f, 0f));
            }
        }
    }

}
