/*
 * Shows one selectable head style. toInit_2021 stores its data and downloads its icon into the
 * tile. A click either shows a toast, when the head is not yet clickable, or downloads the head's
 * face texture. That texture is then applied through BodyUIManager and the head is marked selected
 * in UIHeadMgr. Each download has its own UnityDownLoad, reset before reuse.
 */
using UnityEngine;

/// <summary>
/// head图片
/// </summary>
public class uiheadItemSelf : MonoBehaviour
{
    public UIHeadMgr _uIHeadMgr;
    public int index;
    public UITexture headUITex;
    public GameObject spriteOBJ;

    public string head_id = string.Empty;

    public UnityDownLoad unityDownLoadTex_headIcon = new UnityDownLoad();
    public UnityDownLoad unityDownLoadTex_headmap = new UnityDownLoad();

    public headmapData curHeadMapData;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 重置显示位置
    /// </summary>
    /// <param name="i"></param>
    public void toInit_2021(headmapData temp_headmapData, int i, UIHeadMgr temp_uIHeadMgr)
    {
        this.index = i;
        _uIHeadMgr = temp_uIHeadMgr;

        curHeadMapData = temp_headmapData;
        this.head_id = temp_headmapData.head_id;
        this.downLoadheadIcon();
    }

    //头型点击事件
    public void headBtn_Click()
    {
        // A value of 0 blocks selection; any other value lets the click load the map.
        if (curHeadMapData.iscanclick == 0)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("敬请期待！", -300f, 2f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        this.downLoadheadMap();
    }

    /// <summary>
    /// Load Head Icon face
    /// </summary>
    void downLoadheadIcon()
    {
        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex_headIcon != null)
        {
            unityDownLoadTex_headIcon.toReset();
        }

        // The icon is cached in the temp folder under the same relative path it has below
        // url_data.
        string localPath = ConstantMgr.getLocalTempFoldPath() + "humanmap/headIcon/" + curHeadMapData.headIcon;
        string filepath = ConstantMgr.url_data + "humanmap/headIcon/" + curHeadMapData.headIcon;

        unityDownLoadTex_headIcon.toStartLoadTex(_monoBehaviour, localPath, filepath, (result, loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                // On failure the tile keeps its previous texture.
                this.headUITex.mainTexture = loadTex;
            }
        }, true);
    }

    /// <summary>
    /// 加载面部贴图
    /// </summary>
    void downLoadheadMap()
    {
        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex_headmap != null)
        {
            unityDownLoadTex_headmap.toReset();
        }

        // The head map is cached under persistentDataPath, not the temp folder, at the path
        // mainMgr.Loadheadmap reads back after a restart.
        string localPath = Application.persistentDataPath + "/humanmap/" + curHeadMapData.headmap;
        string filepath = ConstantMgr.url_data + "humanmap/" + curHeadMapData.headmap;

        unityDownLoadTex_headmap.toStartLoadTex(_monoBehaviour, localPath, filepath, (result, loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                // The body update and the selection only happen after the texture arrives; a
                // failed download changes nothing.
                BodyUIManager.getInstance().showMainHead_2021(this.curHeadMapData.head_id, loadTex);
                this._uIHeadMgr.setSelect(this.curHeadMapData.head_id, this.curHeadMapData.headmap);
            }
        }, true);
    }

}
