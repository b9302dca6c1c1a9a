/*
 * Loads one matched item's mesh and texture from the asset server, using a local cache path that
 * includes the item's asset version. toLoad stores the ids and names and starts both downloads.
 * Their callbacks set the loaded and error flags, which a caller polls through getState until it
 * returns "OK" or "Error". Meshes whose model type is "zip" or empty are LZMA-unpacked before they
 * go to OBJLoader. Once the texture is in, getMaterail builds a material from it, and toDestory
 * drops the loaded data.
 */
using UnityEngine;
using System;
using System.IO;

using System.Text;


using System.Runtime.CompilerServices;

//match objloadlogic
[Serializable]
public class matchobjloadlogic
{
    [SerializeField]
    public matchItemData _matchItemData;

    [SerializeField]
    public string matchids;
    [SerializeField]
    public string objname;
    [SerializeField]
    public string mapname;
    [SerializeField]
    public string color;
    [SerializeField]
    public bool IsError = false;
    //load
    [SerializeField]
    public OBJData lOBJData;
    private bool IsLoadobjOK = false;
    [SerializeField]
    public Texture curMainmap;

    [SerializeField]
    public bool IsPngMap = false;

    private bool IsLoadmapOK = false;

    /// <summary>
    /// Set by toDestory. From then on getState reports "Error" unless both parts had already
    /// finished.
    /// </summary>
    private bool IsNeedDestory = false;
    [SerializeField]
    public string State = "Normal";

    public UnityDownLoad unityDownLoadBuffer = new UnityDownLoad();
    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();

    #region

    /// <summary>
    /// Both downloads start here and neither result is known when this returns, so state must be
    /// read later through getState.
    /// </summary>
    public void toLoad(matchItemData temp_matchItemData, models4dData _models4dData)
    {
        _matchItemData = temp_matchItemData;

        string _matchids = _matchItemData.match_ids;
        string _modelType = _matchItemData.modeltype;

        this.matchids = _matchids;
        this.objname = _models4dData.objname;
        this.mapname = _models4dData.mapname;

        this.downLoadObj(this.objname, _modelType);
        this.downLoadMap(this.mapname);
    }

    public string getState()
    {
        // Success takes priority: if both flags are set, "OK" is returned even after an error or
        // toDestory.
        if (IsLoadobjOK && IsLoadmapOK)
        {
            return "OK";
        }
        else if (IsError | IsNeedDestory)
        {
            return "Error";
        }

        // Otherwise State is returned, which stays "Normal" until a failure or toDestory changes
        // it.
        return this.State;
    }

    /// <summary>
    /// Unzip
    /// </summary>
    /// <param name="inpbuf"></param>
    /// <returns></returns>
    OBJData unzippingObjData(byte[] inpbuf)
    {
        // Expected layout: 5 bytes of LZMA properties, then an 8-byte uncompressed length, then
        // the compressed data. An input shorter than 5 bytes throws at the copy, and downLoadObj
        // turns any exception here into a load error.
        SevenZip.Compression.LZMA.Decoder _Decoder = new SevenZip.Compression.LZMA.Decoder();
        byte[] propBytes = new byte[5];
        System.Array.Copy(inpbuf, propBytes, 5);
        _Decoder.SetDecoderProperties(propBytes);

        /// 提取压缩后数据
        MemoryStream _inMemoryStream = new MemoryStream(inpbuf);
        _inMemoryStream.Seek(5, SeekOrigin.Begin);



        MemoryStream _outMemoryStream = new MemoryStream();

        byte[] lengthBytes = new byte[8];
        _inMemoryStream.Read(lengthBytes, 0, 8);//从index = 0读取8个字节，即原来数据的长度
        // Read in the machine's byte order; the decoder stops after producing this many bytes.
        long sourceByteLengthOUT = BitConverter.ToInt64(lengthBytes, 0);
        _Decoder.Code(_inMemoryStream, _outMemoryStream, _inMemoryStream.Length, sourceByteLengthOUT, null);//bytes被解压缩后，存储到_outMemoryStream中了

        _outMemoryStream.Flush();
        byte[] outbuf = _outMemoryStream.ToArray();

        _inMemoryStream.Close();//

        Stream _memstream = new MemoryStream(outbuf);
        // The unpacked bytes are handed to OBJLoader through a new stream.
        OBJData _lOBJData1 = OBJLoader.LoadOBJ(_memstream);

        _outMemoryStream.Close();
        _outMemoryStream = null;
        _memstream.Close();
        _memstream = null;

        inpbuf = null;


        return _lOBJData1;
    }

    void downLoadObj(string _objname, string _modeltype)
    {
        IsLoadobjOK = false;
        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadBuffer != null)
        {
            unityDownLoadBuffer.toReset();
        }

        // The cache path puts the asset version directly before the match id. For version "v2" and
        // id "12" the folder is "match_obj/v212/", while the download URL has no version in it.
        string localPath = ConstantMgr.getLocalTempFoldPath() + "match_obj/" + _matchItemData.getAssetVersion() + matchids + "/" + _objname;
        string srcPath = ConstantMgr.url_assets + "match_obj/" + matchids + "/" + _objname;

        unityDownLoadBuffer.toStartLoadBuffer(_monoBehaviour, localPath, srcPath, (result, bytes) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                bool isCompression = false;
                // A model type of "zip" or an empty string means the bytes are LZMA-packed; any
                // other value is parsed as a plain mesh.
                if (_modeltype == "zip" || _modeltype == string.Empty)
                {
                    isCompression = true;
                }

                try
                {
                    if (isCompression)
                    {
                        lOBJData = unzippingObjData(bytes);
                    }
                    else
                    {
                        Stream stream = myTools.ByteToStream(bytes);
                        lOBJData = OBJLoader.LoadOBJ(stream);
                    }
                }
                catch (Exception)
                {
                    lOBJData = null;
                }

                // A null parse result, or bytes that fail to unpack or parse, count as a failure,
                // the same as a failed download.
                if (lOBJData == null)
                {
                    IsError = true;
                    State = "Error";
                }
                else
                {
                    IsLoadobjOK = true;
                }
            }
            else if (result == UnityDownLoad.LoadStateType.LoadFailed)
            {
                IsError = true;
                State = "Error";
            }
        });
    }

    public Material getMaterail()
    {
        Material _material = null;
        // PNG textures use the double-texture material, with the same texture also bound to
        // "_BackTex"; other textures use the match material. Each call creates a new Material, and
        // the texture stays null until downLoadMap succeeds.
        if (IsPngMap)
        {
            //png map 使用doubleTextureMaterial
            _material = new Material(FindObjMgr.getConstantMgr()._doubleTextureMaterial);
            _material.mainTexture = this.curMainmap;
            _material.SetTexture("_BackTex", this.curMainmap);
        }
        else
        {
            _material = new Material(FindObjMgr.getConstantMgr()._matchMaterial);
            _material.mainTexture = curMainmap;
        }

        return _material;
    }

    /// <summary>
    /// 加载match的贴图
    /// </summary>
    /// <param name="_mapname"></param>
    void downLoadMap(string _mapname)
    {
        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toReset();
        }

        string localPath = ConstantMgr.getLocalTempFoldPath() + "match_obj/" + _matchItemData.getAssetVersion() + matchids + "/" + _mapname;
        // Uses the mapname field, which toLoad sets to the same value as _mapname.
        string filepath = ConstantMgr.url_assets + "match_obj/" + matchids + "/" + mapname;

        unityDownLoadTex.toStartLoadTex(_monoBehaviour, localPath, filepath, (result, loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                curMainmap = loadTex;

                // This is a substring test on the whole URL, so "png" anywhere in the path, not
                // just in the extension, selects the PNG material.
                if (filepath.Contains("png") | filepath.Contains("PNG"))
                {
                    IsPngMap = true;
                }
                else
                {
                    IsPngMap = false;
                }

                if (curMainmap == null)
                {
                    IsError = true;
                    State = "Error";
                }
                else
                {
                    IsLoadmapOK = true;
                }
            }
            else if (result == UnityDownLoad.LoadStateType.LoadFailed)
            {
                IsError = true;
                State = "Error";
            }
        }, true);
    }

    public void toDestory()
    {
        // After this, getState returns "Error" unless both parts had already loaded. Only the
        // texture downloader is destroyed here.
        IsNeedDestory = true;
        State = "Destory";

        this.curMainmap = null;
        this.lOBJData = null;

        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false, true);
        }

        IsPngMap = false;
    }
    #endregion
}
