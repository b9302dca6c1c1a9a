/*
 * Holds one cloth item's catalogue data, filled field by field from strings by the set methods,
 * which split or parse them. Most setters catch and log parse errors, so a bad value leaves the
 * earlier field value in place instead of throwing. setlogicdata turns a "key:value|key:value"
 * string into a flat key/value array, and getClothTypeFlag reads the "typeflag" entry from it to
 * choose a Global.TypeFlags value. Clear resets the scalar fields so the object can be refilled.
 */
using UnityEngine;
using System;
public class ClothData 
{
    public bool IsHide = false;
    public int index;
    public string alats_id = string.Empty;
    public string clothtype = string.Empty;
    public int color_id;
    public string detailtex = string.Empty;
    public int server_id;
    public string[] bodylimit;
    public string[] clothsize;
    public string[] sizedesc;
    public string clothlabel = string.Empty;
    public string clothhttp = string.Empty;
    public string sex = string.Empty;
    public string cloth_id = string.Empty;
    public string logic_id = string.Empty;
	/// <summary>
	/// Flat array of alternating keys and values as built by getlogicArr; getLodicArrValue reads
	/// it. The initial entries are whole strings and are not split into keys and values.
	/// </summary>
	public string[] logicidArr = new string[]{ "typeflage:null", "assetversion:"};

	public string assetversion = string.Empty;

    public string[] material_data;

    public string[] tags;

    public string[] marks;

    /// <summary>
    /// Set from logicidArr only inside setlogicdata, so it is stale if logicidArr is assigned
    /// directly.
    /// </summary>
    public Global.TypeFlags curTypeFlag = Global.TypeFlags.None;

    public bool isonsale = true;

    public string pricelabel = string.Empty;

    /// <summary>
    /// int.Parse throws on null, empty or non-numeric text; the error is logged and color_id keeps
    /// its previous value.
    /// </summary>
    public void setColorID(string colorstring)
    {
        try
        {
            color_id = int.Parse(colorstring);
        }
        catch(Exception e)
        {
            Debug.LogError("setColorID>>>e.Message:"+e.Message);
        }
    }

    public void setServerID(string serverstring)
    {
        try
        {
            server_id = int.Parse(serverstring);
        }
        catch (Exception e)
        {
            Debug.LogError("server_id>>>e.Message:" + e.Message);
        }
    }
    /// <summary>
    /// Empty input leaves everything unchanged. "0" only marks the item as not on sale and leaves
    /// pricelabel alone. Any other value is parsed and reformatted, e.g. "12.50" becomes "¥ 12.5".
    /// </summary>
    public void setPrice(string pricestring)
    {
        try
        {
            if (pricestring != string.Empty)
            {
                if (pricestring == ("0"))
                {
                    isonsale = false;
                }
                else
                {
                    pricelabel = "¥ " + float.Parse(pricestring);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("setPrice>>>e.Message:" + e.Message+"  pricestring:"+pricestring);
        }
    }
    /// <summary>
    /// Each '$'-separated part is one size's comma-separated list of body limits, in the same order
    /// as clothsize.
    /// </summary>
    public void setBodyLimit(string bodylimtstring)
    {
        try
        {
            bodylimit = bodylimtstring.Split(new char[1] { '$' });
        }
        catch (Exception e)
        {
            Debug.LogError("setBodyLimit>>>e.Message:" + e.Message);
        }
    }
    public void setClothSize(string sizestring)
    {
        try
        {
            clothsize = sizestring.Split(new char[1] { ',' });
        }
        catch (Exception e)
        {
            Debug.LogError("setClothSize>>>e.Message:" + e.Message);
        }
    }
    public void setSizeDesc(string sizedetailstring)
    {
        try
        {
            sizedesc = sizedetailstring.Split(new char[1] { ',' });
        }
        catch (Exception e)
        {
            Debug.LogError("setSizeDesc>>>e.Message:" + e.Message);
        }
    }

    /// <summary>
    /// Parts are separated by '$' here, while sizes and tags use ','.
    /// </summary>
    public void setMaterial(string matstring)
    {
        try
        {
            material_data = matstring.Split(new char[1] { '$' });
        }
        catch (Exception e)
        {
            Debug.LogError("setMaterial>>>e.Message:" + e.Message);
        }
    }
    /// <summary>
    /// Unlike the other setters there is no try block, so a null argument throws to the caller.
    /// </summary>
    public void setTags(string tagstring)
    {
        tags = tagstring.Split(new char[1] { ',' });
    }
    public void setMarks(string markstring)
    {
        marks = markstring.Split(new char[1] {'|'});
    }
    /// <summary>
    /// A null or empty logicid makes getlogicArr return null, which keeps the current array. A
    /// malformed one returns an empty array, which replaces it and makes the type flag None.
    /// </summary>
    public void setlogicdata(string logicid)
    {
        try
        {
            string[] temparr = getlogicArr(logicid);
            if (temparr != null)
            {
                logicidArr = temparr;
            }
            curTypeFlag = getClothTypeFlag();
        }
        catch(Exception e)
        {
            Debug.LogError("setlogicdata>>>e.Message:"+e.Message);
        }

    }

    /// <summary>
    /// Only the exact value "none" hides the item; nothing here sets IsHide back to false.
    /// </summary>
    public void setHide(string display)
    {
        if(display == "none")
        {
            IsHide = true;
        }
    }

    /// <summary>
    /// Only scalar fields are reset. The arrays, logicidArr, curTypeFlag, IsHide and isonsale keep
    /// their values.
    /// </summary>
    public void Clear()
    {
        pricelabel = string.Empty;
        index = 0;
        alats_id = string.Empty;
        clothtype = string.Empty;
        color_id = 0;
        detailtex = string.Empty;
        server_id = 0;
        clothlabel = string.Empty;
        clothhttp = string.Empty;
        sex = string.Empty;
        cloth_id = string.Empty;
        logic_id = string.Empty;
        assetversion = string.Empty;
    }
	/// <summary>
	/// Looks up "typeflag" in logicidArr and maps the known codes. An unknown code, or the "null"
	/// string returned when the key is absent, gives None.
	/// </summary>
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
	/// <summary>
	/// Example: "typeflag:ks|assetversion:A3" gives ["typeflag","ks","assetversion","A3"]. A part
	/// without ':' throws IndexOutOfRange, which is logged, and an empty array is returned. Text
	/// after a second ':' in a part is dropped.
	/// </summary>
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
	/// <summary>
	/// Scans every element, values included, and returns the element after the first match. A match
	/// in the last slot throws, is logged, and ends as "null". Absence is signalled by the literal
	/// string "null", not by a null reference.
	/// </summary>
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
}
