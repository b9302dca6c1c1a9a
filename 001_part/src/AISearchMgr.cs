/*
 * Turns one camera frame into outfit suggestions. toShow starts the webcam preview on TakeTexture,
 * and takeBtn_OnClick freezes it and runs shotAndSearch, which captures the screen as a JPEG,
 * posts it with the current sex to the image search service and filters the scored reply through
 * getMatchIds. The surviving ids are looked up with NordedexApi.getMatchDataByIds, and the outfits
 * fill MatchDisPlayMgr's arsearch list before this panel closes. Every failure path closes the
 * loading indicator, shows a toast and calls toRetake, so the preview resumes for another try.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Finds outfits by photo: a camera shot goes to the image search service, and the outfits whose
/// pictures score at least zyxApi.limitscore are shown in MatchDisPlayMgr ("专属推荐").
/// </summary>
public class AISearchMgr : MonoBehaviour
{
    public UITexture TakeTexture;
    public GameObject tipObj;
    public GameObject takeBtn;

    /// <summary>
    /// The image search service, on the app's own server.
    /// </summary>
    public static string searchPath = "/aiapi/image_search";

    /// <summary>
    /// Created on the first toShow and then reused; toRetake and takeBtn_OnClick dereference it, so
    /// toShow must have run before either.
    /// </summary>
    private OpenWebCamMgr _openWebCamMgr;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Opens the camera; IsShowTip shows how to frame the garment.
    /// </summary>
    public void toShow(bool IsShowTip)
    {
        gameObject.SetActive(true);
        tipObj.SetActive(IsShowTip);
        if (_openWebCamMgr == null)
        {
            _openWebCamMgr = new OpenWebCamMgr(TakeTexture);
        }
        toRetake();
    }

    public void toClose()
    {
        if (_openWebCamMgr != null)
        {
            _openWebCamMgr.toStop();
        }
        gameObject.SetActive(false);
    }

    void toRetake()
    {
        takeBtn.SetActive(true);
        _openWebCamMgr.toPlay();
    }

    public void backBtn_OnClick()
    {
        toClose();
    }

    public void takeBtn_OnClick()
    {
        // Hiding the shutter blocks a second shot while a search is in flight, and hiding it
        // before the capture keeps it out of the grabbed image.
        takeBtn.SetActive(false);
        tipObj.SetActive(false);
        _openWebCamMgr.toPause();
        StartCoroutine(shotAndSearch(new Rect(0, 0, Screen.width, Screen.height)));
    }

    IEnumerator shotAndSearch(Rect rect)
    {
        // ReadPixels only sees a finished image after rendering completes; waiting for the end of
        // frame also lets the buttons hidden in this frame vanish from the picture.
        yield return new WaitForEndOfFrame();
        Texture2D shotTex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        shotTex.ReadPixels(rect, 0, 0);
        shotTex.Apply();
        byte[] images = shotTex.EncodeToJPG();
        Destroy(shotTex);

        FindObjMgr.getConstantMgr()._loadMgr.toShow("识别中...");
        WWWForm form = new WWWForm();
        form.AddField("image", Convert.ToBase64String(images));
        form.AddField("sex", FittingMgr.sexStr);
        UnityWebRequest uwr = UnityWebRequest.Post(ConstantMgr.domain + searchPath, form);
        yield return uwr.SendWebRequest();

        // null means the request or its parsing failed, while an empty list means the search
        // worked but nothing reached limitscore; the two cases show different toasts below.
        List<string> matchids = null;
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError("AISearchMgr>>>uwr.error:" + uwr.error);
        }
        else
        {
            try
            {
                matchids = getMatchIds(JsonUtility.FromJson<DeSearchClass>(uwr.downloadHandler.text), zyxApi.getInstance().limitscore);
            }
            catch (Exception e)
            {
                Debug.LogError("AISearchMgr>>>e.Message:" + e.Message);
            }
        }
        uwr.Dispose();

        if (matchids == null)
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            FindObjMgr.getConstantMgr()._toastMgr.toShow("识别失败，请重试！", -300f);
            toRetake();
        }
        else if (matchids.Count <= 0)
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            FindObjMgr.getConstantMgr()._toastMgr.toShow("未找到相似的搭配，请换个角度再试！", -300f);
            toRetake();
        }
        else
        {
            showMatchs(matchids);
        }
    }

    /// <summary>
    /// The outfit ids (brief) of the results scoring at least limitscore, best first, each once.
    /// </summary>
    public static List<string> getMatchIds(DeSearchClass _DeSearchClass, float limitscore)
    {
        // A copy is sorted so the parsed reply keeps its order; sorting by descending score makes
        // the first occurrence of each brief its best-scoring one.
        List<searchResult> results = new List<searchResult>(_DeSearchClass.result);
        results.Sort((a, b) => b.score.CompareTo(a.score));
        List<string> matchids = new List<string>();
        for (int i = 0; i < results.Count; i++)
        {
            // Example: (A,0.9), (B,0.5), (A,0.7) with limitscore 0.6 sort to A 0.9, A 0.7, B 0.5
            // and yield [A]; the second A is a duplicate and B is below the limit.
            if (results[i].score >= limitscore && !matchids.Contains(results[i].brief))
            {
                matchids.Add(results[i].brief);
            }
        }
        return matchids;
    }

    void showMatchs(List<string> matchids)
    {
        matchdataByIds _matchdataByIds = new matchdataByIds();
        _matchdataByIds.matchidsData = matchids;
        NordedexApi.getInstance().getMatchDataByIds(FittingMgr.sexStr, JsonUtility.ToJson(_matchdataByIds), (result) =>
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            try
            {
                if (result != "ERROR")
                {
                    DeMatchData _deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                    if (_deMatchData.code == 1 && _deMatchData.data.Count > 0)
                    {
                        MatchDisPlayMgr _matchDisPlayMgr = FindObjMgr.getConstantMgr()._matchDisPlayMgr;
                        _matchDisPlayMgr.arsearchMatchDataList.Clear();
                        _matchDisPlayMgr.arsearchMatchDataList.AddRange(_deMatchData.data);
                        // toClose stops the camera and hides this panel before the results open,
                        // and the return skips the failure toast that every other outcome reaches.
                        toClose();
                        _matchDisPlayMgr.toShow_arsearch();
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AISearchMgr>>>e.Message:" + e.Message);
            }
            FindObjMgr.getConstantMgr()._toastMgr.toShow("识别失败，请重试！", -300f);
            toRetake();
        });
    }
}
