/*
 * Builds a render-info file for every garment of one sex. Start asks the server for the male
 * garment list. When the reply parses with code 1, each garment's sizes are turned into
 * render-info strings through BodyUIManager. The strings are gathered in Allrenderinfolist,
 * wrapped with the sex, counts and time as JSON, and written to renderdata_<sex>.txt under the
 * streaming assets folder.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class getRenderInfo : MonoBehaviour
{
    List<goodsItemData> clothesDataList;
    List<string> Allrenderinfolist = new List<string>();

    private void Start()
    {
        getinfo("male");
    }

    // Update is called once per frame
    void Update()
    {

    }


    private void getinfo(string sexstr)
    {
        NordedexApi.getInstance(this).clothesDataforserver(sexstr, 1, string.Empty, (result) =>
        {
            Debug.Log("clothesDataforserver>>>clothesData:" + result);
            DeClothesData mydata = JsonUtility.FromJson<DeClothesData>(result);
            // A reply with any other code ends here, and no file is written.
            if (mydata.code == 1)
            {
                clothesDataList = mydata.data;
                Debug.LogError("clothesDataList.Count:" + clothesDataList.Count);
                getinfoList(clothesDataList, sexstr);
            }
        });
    }


    private void getinfoList(List<goodsItemData> _clothesDataList, string sex)
    {
        for (int i = 0; i < _clothesDataList.Count; i++)
        {
            goodsItemData tmp = _clothesDataList[i];
            string itemname = tmp.itemno;
            // Any sex text other than "female" becomes "1", matching SexType's 0 female and 1
            // male.
            string sexstr = tmp.sex == "female" ? "0" : "1";
            int iskid = tmp.up == 1 ? 1 : 0;
            List<sizeItemData> mysizeList = tmp.clothesSizeList;

            for (int j = 0; j < mysizeList.Count; j++)
            {
                int selconsizeindex = j;
                string sizestr = mysizeList[j].sizedesc;
                int sizeIndex = 0;

                if (sizestr.Contains("3XL") | sizestr.Contains("4XL") | j > 5)
                {//普通尺码正常，大号,大象尺码保留，3xl特大码
                }

                // Each garment yields one string per size, with the size given by its position j
                // in clothesSizeList.
                string renderinfotmp = BodyUIManager.getInstance().getRenderInfoForServer(itemname, selconsizeindex, sizeIndex, sexstr, iskid);
                Allrenderinfolist.Add(renderinfotmp);
            }
        }

        // For example, two garments with 3 and 4 sizes give clothcount 2 and count 7.
        renderinfoClass _renderinfoClass = new renderinfoClass(Allrenderinfolist, sex, _clothesDataList.Count);
        string jsonstr = JsonUtility.ToJson(_renderinfoClass);
        SaveText("renderdata_" + sex, jsonstr);

    }


    public static void SaveText(string filename, string errormsg = "")
    {
        try
        {
            string resPath = Application.streamingAssetsPath + "/";

            if (!FilesHelper.DirectoryIsExists(resPath))
            {
                Debug.LogWarning("errorPath:" + resPath);
                FilesHelper.CreateDirectory(resPath);
            }

            // FileMode.Create replaces an earlier file of the same name. Any exception here is
            // only logged, so the caller never sees a failure.
            FileStream file = new FileStream(resPath + filename + ".txt", FileMode.Create, FileAccess.ReadWrite);
            string content = errormsg;
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);
            file.Write(bytes, 0, bytes.Length);
            file.Flush();
            file.Close();
        }
        catch (System.Exception ee)
        {
            Debug.LogError("WriteError>>>e.Message" + ee.Message);
        }
    }

}


[System.Serializable]
public class renderinfoClass
{
    public string sex = string.Empty;
    public string time;
    public int clothcount;
    public int count;
    public List<string> renderinfolist;

    /// <summary>
    /// count is the number of size entries, and clothcount is the number of garments passed in.
    /// </summary>
    public renderinfoClass(List<string> _renderinfolist, string _sex = "", int _clothcount = 0)
    {
        renderinfolist = _renderinfolist;
        count = _renderinfolist.Count;
        time = System.DateTime.Now.ToString();
        sex = _sex;
        clothcount = _clothcount;
    }
}
