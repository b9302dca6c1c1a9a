/*
 * Attached to a cloth item object, it keeps that item's data and derives from it what the UI, the
 * renderer and the shop need. Colour values come from the atlas sprite names in setAtlas, and
 * their index selects the sprite shown in setColorValue. Sizes are chosen by testing the
 * GlobalData body measurements against each size's limit list. getMaterial builds a shader
 * material from the seven materialData entries. UpdateGoodsInfo sends one goods-info request per
 * item, and GetGoodsInfoResult writes back the price, link, sale state and marks and refreshes the
 * item's buy controls.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class cloth_attribute : MonoBehaviour
{
	public bool IsHide = false;

	public int generateIndex;

	public string clothName;

	public string clothlabel;

	public int colorNum;

	public UIAtlas clothAtlas;

	public Material clothMat;

	public string clothType;

	public int serverID;

	public string realclothName;

	public string realclothType;
    
    public string clothURL;

    public string[] body_limited;

	public string[] clothsize;

	public string[] sizeDetail;

	public string Sex;

    public string[] materialData;

	public string[] tags;

    public string[] marks;

    public int AtlasIndex;

	public bool IsHaveAltas;

	public int clothKind;

	public bool IsScrolControllable ;

	public bool IsNoNeedDestroy;

    public bool IsBeSearch;

	public int buySizeId;

	/// <summary>
	/// Two-character colour codes in the same order as the atlas sprite list, so an index here is
	/// also a sprite index.
	/// </summary>
	public string[] colorArr;

	public MonoBehaviour cretateOBJ;

    /// <summary>
    /// Set when a goods-info request is sent and cleared only by an "ERROR" reply.
    /// </summary>
    private bool IsHaveUpdateGoodsInfo = false;

    public bool isonsale = true;
    
    public string pricelabel = string.Empty;

    public string coatflag = string.Empty;

    /// <summary>
    /// Key/value array read by getUpdateAssetVale and getAssetVersion. It has the same layout that
    /// getlogicArr produces.
    /// </summary>
    public string[] updateArr = new string[]{ "typeflage:null", "assetversion:"};
    public string[] logicidArr = new string[]{ "typeflage:null", "assetversion:"};

	public Global.TypeFlags curTypeFlag = Global.TypeFlags.None;

    public string AssetVersion = string.Empty;

	/// <summary>
	/// Index into sizeDetail and body_limited; -1 means no size fits the current body.
	/// </summary>
	public int selfSizeId = -1;

	public string selfColorValue = string.Empty;

	/// <summary>
	/// When false, setColorValue stores the value without touching sprites, and GetGoodsInfoResult
	/// skips the buy-button refresh.
	/// </summary>
	public bool IsUpdate = true;

    public static int count = 0;

    /// <summary>
    /// Restores the working name and type from the real* copies.
    /// </summary>
    public void resetdata()
    {
        clothName = realclothName;
        clothType = realclothType;
        Debug.LogError("resetdata>>>realclothName:"+realclothName);
    }
	/// <summary>
	/// Returns empty for an index past the end. colorArr must be non-null.
	/// </summary>
	public string getColorValue(int colorid)
	{
		if(colorArr.Length >colorid)
		{
			return colorArr[colorid];
		}else{
			return string.Empty;
		}
	}
	/// <summary>
	/// Returns empty when no size is selected (-1), the index is out of range, or sizeDetail is
	/// null, which is caught and logged.
	/// </summary>
	public string getSelfSizeValue()
	{
        try
        {
            if (selfSizeId >= 0 && sizeDetail.Length > selfSizeId)
            {
                return sizeDetail[selfSizeId];
            }
        }
        catch (Exception e)
        {
            Debug.LogError("getSelfSizeValue:" + e.Message);
        }
        return string.Empty;
	}

	public string getBuySizeValue()
	{
        try
        {
            if (buySizeId >= 0 && sizeDetail.Length > buySizeId)
            {
                return sizeDetail[buySizeId];
            }
        }
        catch (Exception e)
        {
            Debug.LogError("getSelfSizeValue:" + e.Message);
        }
        return string.Empty;
    }

	/// <summary>
	/// The first size description, used as a default. sizeDetail must be non-null.
	/// </summary>
	public string getsizeValue0()
	{
		if(sizeDetail.Length >0)
		{
			return sizeDetail[0];
		}else{
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns 0 both when the first colour matches and when none does, so callers cannot tell the
	/// two apart.
	/// </summary>
	public int getSelfColorID()
	{
		if(colorArr.Length > 0)
		{
			for(int i = 0;i<colorArr.Length;i++)
			{
				if(colorArr[i] == selfColorValue)
				{
					return i;
				}
			}
		}
		return 0;
	}

	public int getColorID(string colorvalue)
	{
		if(colorArr.Length > 0)
		{
			for(int i = 0;i<colorArr.Length;i++)
			{
				if(colorArr[i] == colorvalue)
				{
					return i;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// The value is stored before the IsUpdate check, so later reads see it even when the sprite is
	/// not changed. The sprite is found by the colour's index, which relies on colorArr matching
	/// the atlas sprite order set up in setAtlas.
	/// </summary>
	public void setColorValue(string colorvalue)
	{
		selfColorValue = colorvalue;
		if(!IsUpdate)
		{
			return;
		}
		if(Global.ClothAltasAll[AtlasIndex].clothAtlas != null)
		{
			UIAtlas atlas = Global.ClothAltasAll[AtlasIndex].clothAtlas;
			BetterList<string> templist = atlas.GetListOfSprites();
			int colorid = getColorID(colorvalue);
			if(GetComponent<UISprite>() != null)
			{
				UISprite iconsprite = GetComponent<UISprite>();
				iconsprite.spriteName = templist[colorid];
			}
            
			if(GetComponent<UIButton>() != null)
			{
                UIButton iconbutton = GetComponent<UIButton>();
				iconbutton.normalSprite = templist[colorid];
			}
		}
	}

	/// <summary>
	/// Arrays are shared by reference, not duplicated, so changing one element later affects both
	/// objects. tags, updateArr, generateIndex and the other unlisted fields are not copied.
	/// IsUpdate defaults to false, so copies leave sprites alone unless told otherwise.
	/// </summary>
	public void setValue(cloth_attribute ca,bool isupdate = false)
	{
		Sex = ca.Sex;
		clothType = ca.clothType;
		clothName = ca.clothName;
		clothlabel = ca.clothlabel;
		realclothName = ca.realclothName;
		realclothType = ca.realclothType;
        pricelabel = ca.pricelabel;
        clothURL = ca.clothURL;
		serverID = ca.serverID;
		body_limited = ca.body_limited;
		clothsize = ca.clothsize;
		selfSizeId = ca.selfSizeId;
		selfColorValue = ca.selfColorValue;
		colorArr = ca.colorArr;
		materialData = ca.materialData;
		clothAtlas = ca.clothAtlas;
		AtlasIndex = ca.AtlasIndex;
		logicidArr = ca.logicidArr;
		curTypeFlag = ca.curTypeFlag;
		sizeDetail = ca.sizeDetail;
		isonsale = ca.isonsale;
        marks = ca.marks;
		IsUpdate = isupdate;
	}
	/// <summary>
	/// Menu rows 0 and Count-1 are skipped. The result is the first row whose id equals any tag. An
	/// unknown sex, no match, or a null tags array all give 0.
	/// </summary>
	public int getTypeIndex()
	{
        try
        {
            int ret = 0;
            if (Sex == "female")
            {
                for (int i = 1; i < Global.G_menu_name[0].Count - 1; i++)
                {
                    for (int j = 0; j < tags.Length; j++)
                    {
                        if (tags[j] == Global.G_menu_id[0][i].ToString())
                        {
                            ret = i;
                            return ret;
                        }
                    }
                }
                return ret;
            }
            else if (Sex == "male")
            {
                for (int i = 1; i < Global.G_menu_name[1].Count - 1; i++)
                {
                    for (int j = 0; j < tags.Length; j++)
                    {
                        if (tags[j] == Global.G_menu_id[1][i].ToString())
                        {
                            ret = i;
                            return ret;
                        }
                    }
                }
                return ret;
            }
            return ret;
        }
        catch
        {
            Debug.LogError("getTypeIndex>>>>>>>>>>LogError");
        }
		return 0;
	}
	private void Start()
	{
       
	}

	/// <summary>
	/// Builds colour codes only when colorArr is empty, so an existing list is kept. colorArr must
	/// not be null. Each sprite name has '_' removed and keeps its first two characters, e.g.
	/// "r_ed01" becomes "re". Names shorter than two characters after removal throw. The first code
	/// becomes the default colour when none is set.
	/// </summary>
	public void setAtlas(UIAtlas tempUIAtlas)
	{
		clothAtlas = tempUIAtlas;
		BetterList<string> templist = clothAtlas.GetListOfSprites();
		if(colorArr.Length == 0)
		{
			colorArr = new string[templist.size];
			for(int i = 0;i<templist.size;i++)
			{
				templist[i] = templist[i].Replace("_",string.Empty);
				colorArr[i] = templist[i].Substring(0,2);
			}
			if(selfColorValue == string.Empty && colorArr.Length > 0)
			{
				selfColorValue = colorArr[0];
			}
		}
	}

	/// <summary>
	/// The buy size falls back to 0 when nothing fits. The basket is then flagged and redrawn so it
	/// shows the new size.
	/// </summary>
	public void resetInitSizeId()
	{
		selfSizeId = getInitLimitSizeId();
		if(selfSizeId >-1)
		{
			buySizeId = selfSizeId;
		}else{
			buySizeId = 0;
		}
		CreateBasketItem.IsUpdateBasket = true;
        FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
	}
	/// <summary>
	/// getBodyLimit2 returns true when the body is out of range, so this returns the first size
	/// that fits, or -1 if none does.
	/// </summary>
	public int getInitLimitSizeId()
	{
		for(int i = 0;i<body_limited.Length;i++)
		{

			if(!getBodyLimit2(myTools.StrArrToFloatArr(body_limited[i].Split(new char[1] { ',' }))))
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Expects 14 floats as min/max pairs for height, abdomen, breast, hip, leg, shoulder and legW.
	/// Example: height 170 against 150,190 is inside. A shorter list throws, the exception is
	/// swallowed, and the result is false, the same as "within limits".
	/// </summary>
	private bool getBodyLimit2(float[] LimidDataList)
	{
        try
        {
            if ((GlobalData.G_Height < LimidDataList[0] || GlobalData.G_Height > LimidDataList[1]) || (GlobalData.abdomen < LimidDataList[2] || GlobalData.abdomen > LimidDataList[3]) || ((GlobalData.breast < LimidDataList[4] || GlobalData.breast > LimidDataList[5]) || (GlobalData.hip < LimidDataList[6] || GlobalData.hip > LimidDataList[7])) || (GlobalData.leg < LimidDataList[8] || GlobalData.leg > LimidDataList[9]) || ((GlobalData.shoulder < LimidDataList[10] || GlobalData.shoulder > LimidDataList[11]) || (GlobalData.legW < LimidDataList[12] || GlobalData.legW > LimidDataList[13])))
            {
                return true;
            }
        }
        catch (Exception)
        {
        }
		
		return false;
	}

	/// <summary>
	/// True means the given size does not fit the current body. SizeIndex must be a valid index
	/// into body_limited.
	/// </summary>
	public bool JudgeLimidByIndex(int SizeIndex)
	{
		if(getBodyLimit2(myTools.StrArrToFloatArr(body_limited[SizeIndex].Split(new char[1] { ',' }))))
		{
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// materialData needs at least seven entries: front colour, back colour, specular colour (used
	/// for both sides), then the specular intensity, shininess, fresnel and occlusion strength as
	/// floats. layerSort chooses the shader variant: "layer2", "ku", or anything else for the plain
	/// one. A bad float throws to the caller, because there is no try block here.
	/// </summary>
	public Material getMaterial(string layerSort = "")
	{
        bool IsHD = true;
        
        string ss = materialData[0] + "$" + materialData[1] + "$" + materialData[2] + "$" + materialData[3] + "$" + materialData[4] + "$" + materialData[5] + "$" + materialData[6];
        Color colorData = myTools.getStringColor(materialData[0]);
		Color colorBackData = myTools.getStringColor(materialData[1]);
		Color SpecColor = myTools.getStringColor(materialData[2]);
		float specIntFloat = float.Parse(materialData[3]);
		float ShininessFloat = float.Parse(materialData[4]);
		float FresnelFloat = float.Parse(materialData[5]);
		float OccStrengthFloat = float.Parse(materialData[6]);
        Material retmat;
		if(IsHD | Application.isMobilePlatform)
        {
            if (layerSort == "layer2")
            {
                retmat = new Material(Shader.Find("Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES_layer2"));
            }
            else if (layerSort == "ku")
            {
                retmat = new Material(Shader.Find("Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES_ku"));
            }
            else
            {
                retmat = new Material(Shader.Find("Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES"));
            }
        }
        else
        {
            if (layerSort == "layer2")
            {
                retmat = new Material(Shader.Find("Marmoset/Transparent/Bumped Specular IBL_2SIDES_layer2"));
            }
            else if (layerSort == "ku")
            {
                retmat = new Material(Shader.Find("Marmoset/Transparent/Bumped Specular IBL_2SIDES_ku"));
            }
            else
            {
                retmat = new Material(Shader.Find("Marmoset/Transparent/Bumped Specular IBL_2SIDES"));
            }   
            
        }
		retmat.SetColor("_Color", colorData);
        retmat.SetColor("_ColorBack", colorBackData);
        retmat.SetColor("_SpecColor", SpecColor);
        retmat.SetColor("_SpecColorBack", SpecColor);
        retmat.SetFloat("_SpecInt", specIntFloat);
        retmat.SetFloat("_Shininess", ShininessFloat);
        retmat.SetFloat("_Fresnel", FresnelFloat);
        retmat.SetFloat("_OccStrength", OccStrengthFloat);
		return retmat;
	}

	public string[] getlogicArr(string logicstring)
	{
        try
        {
            if ((logicstring == string.Empty) | (logicstring == null))
            {
                return null;
            }
            string[] templist = logicstring.Split(new char[1] { '|' });
            string[] temparr = new string[templist.Length * 2];
            for (int i = 0; i < templist.Length; i++)
            {
                string[] keyValue = templist[i].Split(new char[1] { ':' });
                temparr[i * 2] = keyValue[0];
                temparr[i * 2 + 1] = keyValue[1];
            }
            return temparr;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
		return new string[0];
	}

	private string getLodicArrValue(string[] logicarr, string tagstring)
	{
        try
        {
            for (int i = 0; i < logicarr.Length; i++)
            {
                if (tagstring == logicarr[i])
                {
                    return logicarr[i + 1];
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
		return "null";
	}

    /// <summary>
    /// Only the exact value "true" counts; a missing key reads as "null" and gives false.
    /// </summary>
    public bool getUpdateAssetVale()
    {
        string updateasset = getLodicArrValue(updateArr, "updateasset");
        if (updateasset == "true")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// "A0" is the fallback when updateArr has no assetversion entry.
    /// </summary>
    public string getAssetVersion()
    {
        string assetversion = getLodicArrValue(updateArr, "assetversion");
        if (assetversion != "null")
        {
            return assetversion;
        }
        return "A0";
    }

    /// <summary>
    /// Reads the "typeflag" entry as a boolean. Any value other than "true", including type codes
    /// such as "ks", gives false.
    /// </summary>
    public bool getHideFlag()
    {
        string typeflag = getLodicArrValue(logicidArr, "typeflag");
        if (typeflag == "true")
        {
            return true;
        }
        return false;
    }

	public Global.TypeFlags getClothTypeFlag()
	{
		string temptypestring = getLodicArrValue(logicidArr,"typeflag");
		switch(temptypestring)
		{
		case "ks":
			return Global.TypeFlags.KS;
		case "ny":
			return Global.TypeFlags.NY;
		case "solider":
			return Global.TypeFlags.Solider;
		case "ksny":
			return Global.TypeFlags.KSNY;
		case "lty":
			return Global.TypeFlags.LTY;
		case "tz":
			return Global.TypeFlags.TZ;
		case "yz":
			return Global.TypeFlags.YZ;
		default:
			return Global.TypeFlags.None;
		}
	}

    public void UpdateGoodsInfo(bool isforce = true)
    {
        // Only one request per item is made. The flag is set after the queue-size check, so a
        // call turned away by the 20-entry limit asks again on a later call. Only an "ERROR" reply
        // clears it.
        if (IsHaveUpdateGoodsInfo)
        {
            return;
        }
        if (!isforce && CreateClothItem.PhpPostList.Count > 20)
        {
            return;
        }
        IsHaveUpdateGoodsInfo = true;
		// Builds the file name for the request. All 'w' and 'm' characters are removed, unless the
		// name starts with '0' or A–I. In that case names over six characters drop the first
		// character, keep any 'w'/'m', and get "_B" appended, e.g. "A12345w" gives "12345w_B".
		// Shorter ones are prefixed with getRealfirstchar's result for that first character.
		// clothName must be non-empty.
		string firstchar = clothName.Substring(0,1);
        string tempfile = clothName;
		tempfile = tempfile.Replace("w",string.Empty);
		tempfile = tempfile.Replace("m",string.Empty);
		if(IsBigSize(firstchar))
		{
			string afterfirst = clothName.Substring(1,clothName.Length - 1);
			if(clothName.Length>6)
			{
				tempfile = afterfirst+"_B";
			}else{
				tempfile = myTools.getRealfirstchar(firstchar) + afterfirst +"_B";
			}
		}
        string md5Str =UserInfo.getJson_GoodsInfo(tempfile);
        PhpElravexApi.getInstance().GoodsInfo(md5Str, GetGoodsInfoResult);
        // The queue entry added here is what the 20-entry check above counts for non-forced calls.
        CreateClothItem.PhpPostList.Add(this.gameObject);
    }

    /// <summary>
    /// Handles the server reply. "ERROR" only re-enables a later request. Code "1" updates the
    /// fields. Code "0" is read but changes nothing. Any exception, such as malformed JSON or an
    /// unparsable price, is logged and skips the remaining updates.
    /// </summary>
    private void GetGoodsInfoResult(string goodsInfoString)
    {
        try
        {
            if (goodsInfoString == "ERROR")
            {
                IsHaveUpdateGoodsInfo = false;
                return;
            }
            DeGoodsInfo goodsInfo = JsonUtility.FromJson<DeGoodsInfo>(goodsInfoString);
            string backcode = goodsInfo.code;
            if (backcode == "1")
            {
                string sortString = goodsInfo.approve_status;
                string pricestring = goodsInfo.price;
                string urlstring = goodsInfo.url;
                // Swaps the placeholder id in the link, then backslashes are stripped before it is
                // stored.
                urlstring = urlstring.Replace("OLD_AFFILIATE_PID", "AFFILIATE_PID");
                if (pricestring != string.Empty && pricestring != "null")
                {
                    pricelabel = "￥ " + float.Parse(pricestring);
                }
                if (urlstring != string.Empty && urlstring != "null")
                {
                    clothURL = urlstring.Replace("\\", string.Empty);
                }
                // Any status other than "onsale" clears isonsale, and this handler never sets it
                // back to true. The item is listed in the not-on-sale list for its sex only when
                // ConstantMgr.IsZS is set.
                if (sortString != ("onsale"))
                {
                    isonsale = false;
                    if (Sex == ("female"))
                    {
                        if (ConstantMgr.IsZS)
                        {
                            Global.G_NoSale[0].Add(this.gameObject);
                        }
                    }
                    else if (Sex == ("male") )
                    {
                        if (ConstantMgr.IsZS )
                        {
                            Global.G_NoSale[1].Add(this.gameObject);
                        }
                    }
                }
                string wordstring = goodsInfo.word;
                if (wordstring != string.Empty)
                {
                    marks = wordstring.Split(new char[1] { '|' });
                }
                // Refreshes the displayed item: sold out hides the buy button and price and shows
                // the sold-out label; on sale does the reverse and writes the new price text.
                if (IsUpdate)
                {
                    if (GetComponent<ClothItemManager>().curAssetClothItem != null)
                    {
                        if (!isonsale)
                        {
                            GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().buyBtn.SetActive(false);
                            GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().saleoutLabel.SetActive(true);
                            GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().ClothItemPriceLabel.gameObject.SetActive(false);
                        }
                        else
                        {

                            GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().buyBtn.SetActive(true);
                            GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().saleoutLabel.SetActive(false);
                            GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().ClothItemPriceLabel.gameObject.SetActive(true);
                            GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().ClothItemPriceLabel.text = pricelabel;
                        }
                    }
                }
            }

            else if (backcode == "0")
            {
                string msgData = goodsInfo.msg;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }


    }

	/// <summary>
	/// True for "0" and the letters A through I; the non-short-circuit '|' only means every
	/// comparison runs.
	/// </summary>
	private bool IsBigSize(string firchar)
	{
		if (firchar == ("0") | firchar ==("A")|firchar ==("B")|firchar ==("C")|firchar ==("D")|firchar ==("E")|firchar ==("F")|firchar ==("G")|firchar ==("H")|firchar ==("I"))
		{
			return true;
		}
		return false;
	} 

    /// <summary>
    /// The exclusion test runs first and wins: the suit keyword in the label, or a TZ type flag
    /// whose type lacks the suit-jeans keyword, gives false. Otherwise trouser or skirt keywords
    /// match, but a label that holds the dress keyword is not matched by the skirt label rule.
    /// </summary>
    public bool IsKu()
    {
		if (clothlabel.Contains ("套装") | (curTypeFlag == Global.TypeFlags.TZ && !clothType.Contains ("套装牛仔裤"))) {
			return false;
		}

		if ((clothlabel.Contains ("裤") | clothType.Contains ("裤") | clothType.Contains ("裙子") | (clothlabel.Contains("裙") && !clothlabel.Contains("连衣裙"))))
        {
            return true;
        }
        return false;
    }

    public bool IsVest()
    {
        if (clothType.Contains("背心") | clothlabel.Contains("背心"))
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Builds one render-info string per size. The sex code is "0" for female and "1" otherwise,
    /// and the bottom-wear flag comes from IsKu. The server id is offset by the size index, e.g.
    /// serverID 500 with three sizes gives 500, 501 and 502.
    /// </summary>
    public List<string> getRenderInfoForServer_man()
	{
		int tempkuzhuang = 0;
		if(IsKu())
		{
			tempkuzhuang = 1;
		}
		string tempssex = "1";
		if(Sex == "female")
		{
			tempssex = "0";
		}
        List<string> templist = new List<string>();
		int serveridindex = 0;
		int SIDserverindex = 0;
		for(int i= 0;i<clothsize.Length;i++)
		{
			serveridindex = i;
			SIDserverindex = serverID + serveridindex;
			string tempserverinfo = BodyUIManager.getInstance().getRenderInfoForServer(clothName,serveridindex,SIDserverindex,tempssex,tempkuzhuang);
            templist.Add(tempserverinfo);
		}
        return templist;
	}
}
