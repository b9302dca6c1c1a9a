/*
 * Loads a shoe pair through a shoesobjloadlogic and rebuilds it as two mirrored mesh objects under
 * Root_L and Root_R. toInit stores the item, wires loadShoesResult as the loader's callback,
 * optionally shows the loading panel and only then starts the load. On success the previous pair
 * is destroyed, unused assets are released and both sides are generated with one shared material.
 * On failure the loader is disposed and a toast is shown. MainRun drives the same rebuild from
 * curState, polling the loader's string state on the zip path.
 */
using UnityEngine;
using UnityExtension;
public class ShoesMgr : MonoBehaviour
{
    /// <summary>
    /// Chooses which root and which name suffix generateShoes uses; Left is 0.
    /// </summary>
    public enum shoesFlg { 
        Left = 0,
        Right
    }
    public Transform Root_L;
    public Transform Root_R;
    public shoesItemData curShoesItemData;
    shoesobjloadlogic curShoesobjloadlogic;
    bool isShowLoad = false;

    /// <summary>
    /// These are the values for curState; MainRun's switch has no case for LoadUnity3dState, so
    /// that value does nothing there.
    /// </summary>
    const int NormalState = 0;
    const int LoadUnity3dState = 1;
    const int LoadOKState = 2;
    const int LoadErrorState = 3;
    const int LoadZipState = 4;
    const int LoadZipJudgeState = 5;
    const int LoadZipErrorState = 6;
    public int curState = NormalState;
    /// <summary>
    /// Countdown for the LoadZipState poll; because it starts at 0, the first poll happens at once.
    /// </summary>
    float timer = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void toInit(shoesItemData _shoesItemData,bool _isShowLoad)
    {
        Debug.Log("ShoesMgr>toInit>>>");
        curShoesItemData = _shoesItemData;
        // Kept so that loadShoesResult closes the loading panel only when toInit opened it.
        isShowLoad = _isShowLoad;
        // Each call replaces the loader, and loadShoesResult reads this field, so it always works
        // with the most recent loader.
        curShoesobjloadlogic = new shoesobjloadlogic();
        curShoesobjloadlogic._loadCallback = loadShoesResult;
        if (isShowLoad)
        {
            FindObjMgr.getConstantMgr()._loadMgr.toShow();
        }
        // Loaded last: parts cached on disk finish inside toLoad and call back at once.
        curShoesobjloadlogic.toLoad(_shoesItemData);

    }

    void loadShoesResult(bool result)
    {
        Debug.Log("loadShoesResult>>>result:" + result);
        if (isShowLoad)
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
        }
        if (result)
        {
            //加载数据
            //销毁上一次的
            myTools.DestroyChildFromParent(Root_L);
            myTools.DestroyChildFromParent(Root_R);
            // Lets Unity free assets that no object refers to any more before the new meshes are
            // built.
            Resources.UnloadUnusedAssets();
            // Both sides share this one material.
            Material lmat = curShoesobjloadlogic.getMaterail();
            generateShoes(shoesFlg.Left, curShoesobjloadlogic.lOBJData_L, lmat);
            generateShoes(shoesFlg.Right, curShoesobjloadlogic.lOBJData_R, lmat);
            curState = NormalState;
        }
        else
        {
            // On failure nothing under the roots is removed, so the previously shown pair stays on
            // screen.
            curShoesobjloadlogic.toDestory();
            FindObjMgr.getConstantMgr()._toastMgr.toShow("加载失败，请重试！", -300f, 2, 640, 70, UIWidget.Pivot.Center);
            curState = NormalState;
        }
    }

    void MainRun()
    {
        switch (curState)
        {
            case NormalState:
                break;
            case LoadOKState:
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                //加载成功
                curState = NormalState;
                break;
            case LoadErrorState:
                FindObjMgr.getConstantMgr()._toastMgr.toShow("加载失败，请重试！", -300f, 2, 640, 70, UIWidget.Pivot.Center);
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                curState = NormalState;
                break;
            case LoadZipState:
                // Polls about once a second: from timer 0 the first pass goes negative, resets to
                // 1 and checks; later passes return until a second of deltaTime has run out.
                timer -= Time.deltaTime;
                if (timer < 0)
                {
                    timer = 1;
                }
                else
                {
                    return;
                }
                // Any state other than "Error" or "OK" leaves LoadZipState in place for the next
                // poll.
                if (curShoesobjloadlogic.getState() == "Error")
                {
                    curState = LoadZipErrorState;
                }
                else if (curShoesobjloadlogic.getState() == "OK")
                {
                    curState = LoadZipJudgeState;
                }
                break;
            // Same rebuild as the success branch of loadShoesResult; LoadOKState then closes the
            // loading panel on the next pass.
            case LoadZipJudgeState:
                myTools.DestroyChildFromParent(Root_L);
                myTools.DestroyChildFromParent(Root_R);
                Resources.UnloadUnusedAssets();
                Material lmat = curShoesobjloadlogic.getMaterail();
                generateShoes(shoesFlg.Left, curShoesobjloadlogic.lOBJData_L, lmat);
                generateShoes(shoesFlg.Right, curShoesobjloadlogic.lOBJData_R, lmat);
                curState = LoadOKState;
                break;
            case LoadZipErrorState:
                FindObjMgr.getConstantMgr()._toastMgr.toShow("加载失败，请重试！", -300f, 2, 640, 70, UIWidget.Pivot.Center);
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                curState = NormalState;
                break;
        }
    }

    GameObject generateShoes(shoesFlg _shoesFlg, OBJData _lOBJData, Material _material)
    {
        // The cube primitive supplies a MeshFilter and a MeshRenderer; its mesh is replaced below.
        GameObject lshoes = GameObject.CreatePrimitive(PrimitiveType.Cube);
        lshoes.name = curShoesobjloadlogic._shoesItemData.assetname + (_shoesFlg == shoesFlg.Left ? "_L" : "_R");
        // The collider is removed so the shoe has no physics shape.
        if (lshoes.GetComponent<BoxCollider>())
        {
            Destroy(lshoes.GetComponent<BoxCollider>());
        }
        lshoes.transform.parent = _shoesFlg == shoesFlg.Left ? Root_L : Root_R;
        lshoes.layer = LayerMask.NameToLayer("model");
        // A negative X scale mirrors the mesh along its local X axis.
        lshoes.transform.localScale = new Vector3(-1, 1, 1);
        lshoes.transform.localPosition = new Vector3(0, 0, 0);
        MeshFilter _mf = lshoes.GetComponent<MeshFilter>();
        // LoadOBJ fills the mesh from the OBJ data, and normals are then recomputed from the new
        // triangles.
        _mf.mesh.LoadOBJ(_lOBJData);
        _mf.mesh.RecalculateNormals();
        lshoes.GetComponent<MeshRenderer>().material = _material;



        return lshoes;
    }
}
