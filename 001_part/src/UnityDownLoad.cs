using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Loads one file for a caller: from the local cache path when that file is there, otherwise from
/// the network, saving what came from the network to the local path. An empty local path means
/// no cache. The callback gets LoadSuccess with the result, or LoadFailed (or Overtime when the
/// network took longer than overTime seconds) with null. toReset or toDestroy stop a running load
/// so its callback no longer fires.
/// </summary>
[Serializable]
public class UnityDownLoad
{
    public enum LoadStateType
    {
        Loading = 0,
        LoadSuccess,
        LoadFailed,
        Overtime,
    }

    public LoadStateType curState = LoadStateType.Loading;

    /// <summary>
    /// The last texture toStartLoadTex loaded.
    /// </summary>
    public Texture loadTex;

    public float overTime = 30f;

    private MonoBehaviour mono;
    private Coroutine loadCoroutine;

    public void toStartLoadTex(MonoBehaviour _mono, string localPath, string url, Action<LoadStateType, Texture2D> callback, bool IsSaveLocal)
    {
        toStart(_mono, localPath, url, IsSaveLocal, (LoadStateType result, byte[] bytes) =>
        {
            Texture2D tex = null;
            if (result == LoadStateType.LoadSuccess)
            {
                tex = new Texture2D(2, 2);
                if (!tex.LoadImage(bytes))
                {
                    return false;
                }
                loadTex = tex;
            }
            if (callback != null)
            {
                callback(result, tex);
            }
            return true;
        });
    }

    public void toStartLoadBuffer(MonoBehaviour _mono, string localPath, string url, Action<LoadStateType, byte[]> callback)
    {
        toStart(_mono, localPath, url, true, (LoadStateType result, byte[] bytes) =>
        {
            if (callback != null)
            {
                callback(result, bytes);
            }
            return true;
        });
    }

    /// <summary>
    /// use gets the state and the bytes, and returns false when the bytes are unusable: a cached
    /// file is then fetched again, and a network result counts as LoadFailed and is not saved.
    /// </summary>
    private void toStart(MonoBehaviour _mono, string localPath, string url, bool IsSaveLocal, Func<LoadStateType, byte[], bool> use)
    {
        toReset();
        mono = _mono;
        curState = LoadStateType.Loading;
        loadCoroutine = mono.StartCoroutine(loading(localPath, url, IsSaveLocal, use));
    }

    private IEnumerator loading(string localPath, string url, bool IsSaveLocal, Func<LoadStateType, byte[], bool> use)
    {
        // As the engine's loads (a local file's too), a load ends on a later frame than the call that starts it, so
        // callers may link what they make next (matchItemSelf's chain of thumbnails) before the callback runs.
        yield return null;
        bool isLocal = !string.IsNullOrEmpty(localPath);
        if (isLocal && File.Exists(localPath))
        {
            byte[] localbytes = File.ReadAllBytes(localPath);
            curState = LoadStateType.LoadSuccess;
            if (use(curState, localbytes))
            {
                yield break;
            }
        }

        UnityWebRequest uwr = UnityWebRequest.Get(url);
        uwr.SendWebRequest();
        float time = 0;
        while (!uwr.isDone)
        {
            if (time > overTime)
            {
                uwr.Dispose();
                curState = LoadStateType.Overtime;
                use(curState, null);
                yield break;
            }
            yield return null;
            time += Time.deltaTime;
        }

        byte[] bytes = null;
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            bytes = uwr.downloadHandler.data;
        }
        else
        {
            Debug.LogError("UnityDownLoad>>>" + url + " error:" + uwr.error);
        }
        uwr.Dispose();

        curState = bytes != null ? LoadStateType.LoadSuccess : LoadStateType.LoadFailed;
        if (bytes != null && !use(curState, bytes))
        {
            curState = LoadStateType.LoadFailed;
            bytes = null;
        }
        if (bytes == null)
        {
            use(curState, null);
        }
        else if (isLocal && IsSaveLocal)
        {
            myTools.CreateModelFile(localPath, bytes, true);
        }
    }

    /// <summary>
    /// Stops a running load; what was loaded stays.
    /// </summary>
    public void toReset()
    {
        if (loadCoroutine != null && mono != null)
        {
            mono.StopCoroutine(loadCoroutine);
        }
        loadCoroutine = null;
        curState = LoadStateType.Loading;
    }

    /// <summary>
    /// Releases the loaded texture, at once with IsDestroyImmediate, and with IsStopLoad also
    /// stops a running load.
    /// </summary>
    public void toDestroy(bool IsDestroyImmediate = false, bool IsStopLoad = true)
    {
        if (IsStopLoad)
        {
            toReset();
        }
        if (loadTex != null)
        {
            if (IsDestroyImmediate)
            {
                UnityEngine.Object.DestroyImmediate(loadTex);
            }
            else
            {
                UnityEngine.Object.Destroy(loadTex);
            }
        }
        loadTex = null;
    }
}
