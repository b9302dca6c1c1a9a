/*
 * Shows the detail textures of the selected clothing item in a horizontally scrolling strip.
 * LoadDTAts must run first. It records the item's atlas index in Global.curClothIndex, sets
 * Global.G_curHaveDT and starts that atlas's loading coroutine once. OnClick then opens the
 * background and tip label. If the atlas's Spnames are already present it builds the strip at
 * once; otherwise it raises IsShowDetail so Update polls each frame until they arrive. Building
 * clears DParent's old children first.
 */
using UnityEngine;

public class DetailViewShow : MonoBehaviour
{
    public GameObject DTexPrefab;
    public Transform DParent;

    public GameObject DTBGPanel;
    public GameObject DtTipLabel;

    public GameObject curClothItem;

    public UIPanel scrollPanel;//控制UITable
    bool IsShowDetail = false;//是否要触发展示动作
    void Start()
    {


    }
    void Update()
    {

        // The && skips the atlas lookup on frames when no display is pending. The flag is cleared
        // before building so the strip is made once.
        if(IsShowDetail && Global.DTAltasAll[Global.curClothIndex].Spnames != null)
        {
            IsShowDetail = false;
            clearItem();
            createDetailTex();
        }
    }


    public void LoadDTAts()
    {
        int thisIndex = curClothItem.transform.GetComponent<cloth_attribute>().AtlasIndex;

        Global.curClothIndex = thisIndex;
        if (!Global.DTAltasAll[thisIndex].HaveDT)
        {
            Global.G_curHaveDT = false;
            return;
        }
        Global.G_curHaveDT = true;

        // IsActive is set before the coroutine starts, so repeated calls while the bundle is still
        // loading do not start a second load.
        if (Global.DTAltasAll[thisIndex].bundle == null && !Global.DTAltasAll[thisIndex].IsActive)
        {
            Global.DTAltasAll[thisIndex].IsActive = true;
            StartCoroutine(Global.DTAltasAll[thisIndex].LoadDTexAtals());
        }
    }  
    void OnClick()
    {
        if (!Global.G_curHaveDT)
        {
            return;
        }
 
        DTBGPanel.SetActive(true);
        DtTipLabel.SetActive(true);
        if (Global.DTAltasAll[Global.curClothIndex].Spnames != null)
        {
            IsShowDetail = false;
            clearItem();
            createDetailTex();
            
        }
        else{
            
          
            clearItem();
            IsShowDetail = true;
        }
    }
    void PanelReset()
    {
        scrollPanel.transform.localPosition = new Vector3(0, 0, 0);//使用uitable 作为控件，所以必须重置到中心才显示
        scrollPanel.clipOffset = new Vector2(0, 0);
        DParent.localPosition = new Vector3(0, 0, 0);

    }
    void createDetailTex()
    {
        PanelReset();

        DtTipLabel.SetActive(false);//显示动画之前，关闭提示字样

        // One prefab is made per sprite name, laid left to right from DParent's origin. On a pad
        // the third item (i = 2) sits at x = 1800 with scale 5; otherwise it sits at x = 1320 with
        // scale 4.
        for (int i = 0; i < Global.DTAltasAll[Global.curClothIndex].Spnames.size; i++)
        {
            GameObject curObj = GameObject.Instantiate(DTexPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

            curObj.transform.name = i.ToString();
            curObj.GetComponent<UpdateDTAts>().DTindex = i;//设定序列
            curObj.transform.parent = DParent;//因为要保持原始大小比列


            if (FindObjMgr.getConstantMgr().IsPad)
            {
                curObj.transform.localPosition = new Vector3(900f * i, 0, 0);
                curObj.transform.localScale = new Vector3(5f, 5f, 5f);
            }
            else
            {
                curObj.transform.localPosition = new Vector3(660f * i, 0, 0);
                curObj.transform.localScale = new Vector3(4f, 4f, 4f);
            }
        }
    }
    public void clearItem()
    {
        myTools.DestroyChildFromParent(DParent);
        Resources.UnloadUnusedAssets();//清楚已加载的数据
    }
}
