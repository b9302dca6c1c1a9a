using UnityEngine;
using MyServerData;

public class SharePanelManager : MonoBehaviour
{
    public GameObject ShareCamera;
    public UI2DSprite curUI2DSprite;
    public Texture[] BgTexture;
    public GameObject BgitemPref;
    public Transform Root;
    public UIPanel ScrollView;
    void Start()
    {

    }

    void resetScrollPanel()
    {
        if (FindObjMgr.getConstantMgr().IsPad)
        {
            ScrollView.transform.localPosition = new Vector3(0, 0, 0);
            ScrollView.clipOffset = new Vector2(0, 0);
        }
        else
        {
            ScrollView.transform.localPosition = new Vector3(0, 0, 0);
            ScrollView.clipOffset = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// 创建背景条目UI-
    /// </summary>
    public void createShareitems()
    {
        int add=0;
        ClearShareitem();
        resetScrollPanel();
        if (PlayerPrefs.GetInt("PhotoID") == 100) //拍照的时候
        {
            add = 1;
        }
        for (int i = 0; i < BgTexture.Length+add; i++)
        {
           
            GameObject t_BgitemPref = GameObject.Instantiate(BgitemPref) as GameObject;
            t_BgitemPref.transform.parent = Root;
            if (FindObjMgr.getConstantMgr().IsPad)
            {
                t_BgitemPref.transform.localPosition = new Vector3(220 * i, 0, 0);
                t_BgitemPref.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            else
            {
                t_BgitemPref.transform.localPosition = new Vector3(150 * i, 0, 0);
                t_BgitemPref.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
            t_BgitemPref.GetComponent<BgItemonClick>().BtnIdex = 1;
            t_BgitemPref.GetComponent<BgItemonClick>().index = i;

            if (add == 1)
            {
                if (i == 0)
                {
                    t_BgitemPref.GetComponent<BgItemonClick>().curUITexture.mainTexture = FindObjMgr.getConstant().BGPanel.GetComponent<Renderer>().sharedMaterial.mainTexture;
                }
                else
                {
                    t_BgitemPref.GetComponent<BgItemonClick>().curUITexture.mainTexture = Resources.Load("BG/BG" + i) as Texture;
                }
            }
            else
            {
                t_BgitemPref.GetComponent<BgItemonClick>().curUITexture.mainTexture = Resources.Load("BG/BG" + (i+1)) as Texture;
            }

        }

    }

    public void ClearShareitem()
    {
        for (int i = Root.childCount - 1; i >= 0; i--)
        {
            GameObject TempPattern = Root.GetChild(i).gameObject;
            GameObject.DestroyImmediate(TempPattern);
        }
        Resources.UnloadUnusedAssets();
    }

}
