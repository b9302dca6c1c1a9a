/*
 * Downloads the numbered frame textures of one match item into a fixed set of UnityDownLoad slots
 * and reports progress as a polled state code. toLoad records the item, enters loadState and
 * starts one load per slot with the ConstantMgr as host. Every success callback increments the
 * shared Count; when Count equals the slot count, the state turns finishState and IsLoadOK becomes
 * true, while any failure turns errorState. toDestroy releases every created slot and then asks
 * Unity to unload assets that are no longer referenced.
 */
using UnityEngine;

[System.Serializable]
public class LoadMatchFrameMgr
{
    /// <summary>
    /// The array length, 18, is both the number of frames requested and the number of successes
    /// needed for finishState.
    /// </summary>
    public UnityDownLoad[] _unityDownLoads = new UnityDownLoad[18];

    public int frameCount;
    public matchItemData _matchItemData;


    //2019-08-15 优化下用一个共用的尝试从buffer提取数据
    public UnityDownLoad unityDownLoadBuffer = new UnityDownLoad();

    public const int normalState = 0;
    public const int loadState = 1;
    public const int finishState = 2;
    public const int errorState = 3;

    /// <summary>
    /// toLoad and the load callbacks move this value; getState returns it as is.
    /// </summary>
    public int curState = normalState;

    public int Count = 0;
    public bool IsLoadOK = false;

    void Start()
    {
    }

    void Update()
    {

    }

    public int getState()
    {
        return curState;
    }

    public void toLoad(matchItemData t_matchItemData)
    {
        Debug.Log("toLoad>match_ids:" + t_matchItemData.match_ids);
        this.frameCount = t_matchItemData.frameCount;
        this._matchItemData = t_matchItemData;
        curState = loadState;

        // Count and IsLoadOK are cleared so the tally for this item starts from zero.
        Count = 0;

        IsLoadOK = false;

        for (int i = 0; i < _unityDownLoads.Length; i++)
        {
            // One-based: slot 0 requests render_1 plus frameSuffix, and slot 17 requests
            // render_18.
            string idx = (i + 1).ToString();


            ///2019-08-13 特定的帧动画播放
            if (_unityDownLoads[i] == null)
            {
                _unityDownLoads[i] = new UnityDownLoad();
            }

            // The remote URL and the local cache name share the render_<n><frameSuffix> name under
            // the item's match_ids folder.
            loadImg(_unityDownLoads[i], ConstantMgr.url_assets + "match_frame/" + _matchItemData.match_ids + "/" + "render_" + idx + _matchItemData.frameSuffix, "render_" + idx + _matchItemData.frameSuffix);
        }
    }

    void loadImg(UnityDownLoad unityDownLoadTex, string url, string imgname)
    {
        MonoBehaviour mono = FindObjMgr.getConstantMgr() as MonoBehaviour;

        if (unityDownLoadTex == null) {
            // toLoad fills every slot, so this one is made only for a caller that passes none.
            unityDownLoadTex = new UnityDownLoad();
        }

        // The slot is reset before each new load, so a slot used for an earlier item can be reused
        // here.
        unityDownLoadTex.toReset();

        // The cache path puts getAssetVersion's value in front of the image name, so each asset
        // version is cached under its own file name.
        string filepath = ConstantMgr.getLocalTempFoldPath() + "match_frame/" + _matchItemData.match_ids + "/" + _matchItemData.getAssetVersion() + imgname;
        string curpath = url;
      
        unityDownLoadTex.toStartLoadTex(mono,
              filepath,
              curpath,
              (UnityDownLoad.LoadStateType result, Texture2D t2d) => {

                  if (result == UnityDownLoad.LoadStateType.LoadSuccess)
                  {
                      // Count is shared by all frames, and finishState is set once the last of the
                      // 18 reports LoadSuccess. Count is reset here and in toLoad.
                      Count++;

                      if (Count == this._unityDownLoads.Length)
                      {
                          Count = 0;
                          IsLoadOK = true;

                          curState = finishState;
                      }
                  }
                  else
                  { 
                          // One failed frame puts the whole set in errorState; successes of the
                          // other frames still increment Count.
                          IsLoadOK = false;
                          curState = errorState;                  
                  }

              }, true);

    }


    /// <summary>
    /// Byte-buffer counterpart of loadImg: its cache path has no match id or version, and its
    /// successes feed the same Count and state as the texture loads.
    /// </summary>
    void loadImgBuffer(UnityDownLoad unityDownLoadBuffer, string url, string imgname)
    {
        MonoBehaviour mono = FindObjMgr.getConstantMgr() as MonoBehaviour;

        if (unityDownLoadBuffer == null)
        {
            unityDownLoadBuffer = new UnityDownLoad();
        }

        unityDownLoadBuffer.toReset();

        string filepath = ConstantMgr.getLocalTempFoldPath() + "match_frame/" + imgname;
        string curpath = url;


        if (unityDownLoadBuffer != null)
        {
            unityDownLoadBuffer.toReset();
        }

        unityDownLoadBuffer.toStartLoadBuffer(mono,
            filepath,
            curpath,
            (UnityDownLoad.LoadStateType result, byte[] bytes) => {
                if (result == UnityDownLoad.LoadStateType.LoadSuccess)
                {
                    Count++;

                    if (Count == _unityDownLoads.Length)
                    {
                        Count = 0;

                        IsLoadOK = true;

                        curState = finishState;

                        Debug.LogError(">>>>>>>>>>>>>>");
                    }
                }
                else
                {
                    IsLoadOK = false;
                    curState = errorState;
                }

            }
            );
    }



    public void toDestroy()
    {

        if (_unityDownLoads.Length > 0)
        {
            for (int i = 0; i < _unityDownLoads.Length; i++)
            {
                if (_unityDownLoads[i] != null)
                {
                    _unityDownLoads[i].toDestroy(true, true);
                }

            }

        }

        // Runs after the slots are destroyed, so assets they no longer reference can be unloaded.
        Resources.UnloadUnusedAssets();
    }
}
