/*
 * Loads a pair of shoes: left and right meshes plus an optional texture, each through its own
 * downloader and cached locally under a name prefixed with the asset version. toLoad starts the
 * downloads, and each download callback sets its own loaded flag or the shared error flag. The
 * optional _loadCallback is called with true once all three flags are set, or with false on the
 * first failure. getState lets a caller poll the same outcome instead. getMaterail builds a
 * material from the item's color, metallic and gloss values and the texture.
 */
using UnityEngine;
using System;
using System.IO;

//shoes objloadlogic
[Serializable]
public class shoesobjloadlogic
{
    [SerializeField]
    public string color;
    [SerializeField]
    public bool IsError = false;
    [SerializeField]
    public shoesItemData _shoesItemData;

    //load
    [SerializeField]
    public OBJData lOBJData_L;
    [SerializeField]
    public OBJData lOBJData_R;

    private bool IsLoadobjOK_L = false;
    private bool IsLoadobjOK_R = false;

    [SerializeField]
    public Texture curMainmap;

    private bool IsLoadmapOK = false;

    private bool IsNeedDestory = false;
    [SerializeField]
    public string State = "Normal";

    public UnityDownLoad unityDownLoadBuffer_L = new UnityDownLoad();
    public UnityDownLoad unityDownLoadBuffer_R = new UnityDownLoad();
    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();

    #region
    /// <summary>
    /// callback
    /// </summary>
    /// <param name="result">true:ok;false:failed</param>
    public delegate void LoadCallBack(bool result);
    /// <summary>
    /// Optional; it must be set before toLoad for the outcome to be reported.
    /// </summary>
    [SerializeField]
    public LoadCallBack _loadCallback;


    /// <summary>
    /// An empty map name counts the texture as already loaded, so only the two meshes decide the
    /// result.
    /// </summary>
    public void toLoad(shoesItemData temp_shoesItemData)
    {
        _shoesItemData = temp_shoesItemData;

        this.downLoadObj_L();
        this.downLoadObj_R();

        if (temp_shoesItemData.map != string.Empty)
        {
            this.downLoadMap();
        }
        else
        {
            IsLoadmapOK = true;
        }
    }

    /// <summary>
    /// "OK" needs both meshes and the texture flag, and it takes priority over the error flag.
    /// </summary>
    public string getState()
    {
        if (IsLoadobjOK_L && IsLoadobjOK_R && IsLoadmapOK)
        {
            return "OK";
        }
        else if (IsError | IsNeedDestory)
        {
            return "Error";
        }

        return this.State;
    }

    void downLoadObj_L()
    {
        IsLoadobjOK_L = false;

        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadBuffer_L != null)
        {
            unityDownLoadBuffer_L.toReset();
        }

        // For asset version "3" and object name "x.obj", the cache file is ".../shoes/3_x.obj" and
        // the URL ".../shoes/x.obj", so a new version gets a new cache file.
        string localPath = ConstantMgr.getLocalTempFoldPath() + "shoes/" + _shoesItemData.assetversion + "_" + _shoesItemData.getobjName(ShoesMgr.shoesFlg.Left);
        string srcPath = ConstantMgr.url_assets + "shoes/" + _shoesItemData.getobjName(ShoesMgr.shoesFlg.Left);

        unityDownLoadBuffer_L.toStartLoadBuffer(_monoBehaviour, localPath, srcPath, (result, bytes) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                // The bytes go straight to OBJLoader, with no decompression step.
                Stream stream = myTools.ByteToStream(bytes);
                lOBJData_L = OBJLoader.LoadOBJ(stream);
                if (lOBJData_L == null)
                {
                    // Checking IsError before the call limits the false callback to the first
                    // failure among the three downloads.
                    if (IsError == false)
                    {
                        this.toFailCallBack();
                    }

                    IsError = true;
                    State = "Error";
                }
                else
                {
                    IsLoadobjOK_L = true;
                    // toFinishCallBack only fires once the other mesh and the texture are also
                    // done, so whichever download finishes last reports success.
                    this.toFinishCallBack();
                }
            }
            else if (result == UnityDownLoad.LoadStateType.LoadFailed)
            {
                if (IsError == false)
                {
                    this.toFailCallBack();
                }

                IsError = true;
                State = "Error";
            }
        });
    }

    /// <summary>
    /// Same as downLoadObj_L for the right shoe, with its own downloader, flag and mesh field.
    /// </summary>
    void downLoadObj_R()
    {
        IsLoadobjOK_R = false;

        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadBuffer_R != null)
        {
            unityDownLoadBuffer_R.toReset();
        }

        string localPath = ConstantMgr.getLocalTempFoldPath() + "shoes/" + _shoesItemData.assetversion + "_" + _shoesItemData.getobjName(ShoesMgr.shoesFlg.Right);
        string srcPath = ConstantMgr.url_assets + "shoes/" + _shoesItemData.getobjName(ShoesMgr.shoesFlg.Right);

        unityDownLoadBuffer_R.toStartLoadBuffer(_monoBehaviour, localPath, srcPath, (result, bytes) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                Stream stream = myTools.ByteToStream(bytes);
                lOBJData_R = OBJLoader.LoadOBJ(stream);
                if (lOBJData_R == null)
                {
                    if (IsError == false)
                    {
                        this.toFailCallBack();
                    }

                    IsError = true;
                    State = "Error";
                }
                else
                {
                    IsLoadobjOK_R = true;

                    this.toFinishCallBack();
                }
            }
            else if (result == UnityDownLoad.LoadStateType.LoadFailed)
            {
                if (IsError == false)
                {
                    this.toFailCallBack();
                }

                IsError = true;
                State = "Error";
            }
        });
    }

    public Material getMaterail()
    {
        // Each call builds a new Material from the shared match material.
        Material _material = new Material(FindObjMgr.getConstantMgr()._matchMaterial);
        _material.color = _shoesItemData.getColor();
        // Metallic and gloss values come from the item data as floats.
        _material.SetFloat("_Metallic", _shoesItemData.matallic);
        _material.SetFloat("_GlossMapScale", _shoesItemData.gloss);

        _material.mainTexture = curMainmap;

        return _material;
    }

    void downLoadMap()
    {
        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toReset();
        }

        // Uses the same version-prefixed cache naming as the meshes.
        string localPath = ConstantMgr.getLocalTempFoldPath() + "shoes/" + _shoesItemData.assetversion + "_" + _shoesItemData.getmapName();
        string filepath = ConstantMgr.url_assets + "shoes/" + _shoesItemData.getmapName();

        unityDownLoadTex.toStartLoadTex(_monoBehaviour, localPath, filepath, (result, loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                curMainmap = loadTex;
                if (curMainmap == null)
                {
                    if (IsError == false)
                    {
                        this.toFailCallBack();
                    }

                    IsError = true;
                    State = "Error";
                }
                else
                {
                    IsLoadmapOK = true;
                    this.toFinishCallBack();
                }
            }
            else if (result == UnityDownLoad.LoadStateType.LoadFailed)
            {
                if (IsError == false)
                {
                    this.toFailCallBack();
                }

                IsError = true;
                State = "Error";
            }
        }, true);
    }

    /// <summary>
    /// Requires all three flags, so it does nothing while any part is still loading; the callback
    /// may be null.
    /// </summary>
    void toFinishCallBack()
    {
        if (IsLoadobjOK_L && IsLoadobjOK_R && IsLoadmapOK)
        {
            if (_loadCallback != null)
            {
                _loadCallback(true);
            }
        }
    }

    /// <summary>
    /// Marks the load failed and invokes the callback with false. The download handlers call it
    /// on the first failure only.
    /// </summary>
    void toFailCallBack()
    {
        // Because IsError is set just above, this condition always holds, and only a missing
        // callback prevents the call.
        IsError = true;
        if (IsError | IsNeedDestory)
        {
            if (_loadCallback != null)
            {
                _loadCallback(false);
            }
        }
    }

    /// <summary>
    /// After this, getState returns "Error" unless all three parts had already loaded. The mesh
    /// downloaders are stopped too.
    /// </summary>
    public void toDestory()
    {
        IsNeedDestory = true;
        State = "Destory";

        this.curMainmap = null;
        this.lOBJData_L = null;
        this.lOBJData_R = null;

        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false, true);
        }
        if (unityDownLoadBuffer_L != null)
        {
            unityDownLoadBuffer_L.toDestroy(false, true);
        }
        if (unityDownLoadBuffer_R != null)
        {
            unityDownLoadBuffer_R.toDestroy(false, true);
        }
    }
    #endregion
}
