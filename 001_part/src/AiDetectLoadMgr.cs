using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;

/// <summary>
/// The measuring step of measuring the body by photo: the shot goes to the body analysis service,
/// and the body points it finds go to AiDetectOKMgr, which works the measures out of them.
/// </summary>
public class AiDetectLoadMgr : MonoBehaviour
{
    public AiDetectMgr _aiDetectMgr;

    /// <summary>
    /// The body analysis service, on the app's own server.
    /// </summary>
    public static string detectPath = "/aiapi/body_analysis";

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow(byte[] images)
    {
        gameObject.SetActive(true);
        StartCoroutine(detect(images));
    }

    public void toClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The picture goes base64 in the form field "image". A failed request or a picture with no
    /// person in it returns to the camera for another shot.
    /// </summary>
    IEnumerator detect(byte[] images)
    {
        WWWForm form = new WWWForm();
        form.AddField("image", Convert.ToBase64String(images));
        UnityWebRequest uwr = UnityWebRequest.Post(ConstantMgr.domain + detectPath, form);
        yield return uwr.SendWebRequest();

        DeDetectClass _DeDetectClass = null;
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError("AiDetectLoadMgr>>>uwr.error:" + uwr.error);
        }
        else
        {
            try
            {
                _DeDetectClass = JsonUtility.FromJson<DeDetectClass>(uwr.downloadHandler.text);
            }
            catch (Exception e)
            {
                Debug.LogError("AiDetectLoadMgr>>>e.Message:" + e.Message);
            }
        }
        uwr.Dispose();
        toClose();

        if (_DeDetectClass == null)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("检测失败，请重试！", -300f);
            _aiDetectMgr._aiDetectTakeMgr.toRetake();
        }
        else if (_DeDetectClass.person_num <= 0 || _DeDetectClass.person_info.Count <= 0)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("未检测到人体，请重试！", -300f);
            _aiDetectMgr._aiDetectTakeMgr.toRetake();
        }
        else
        {
            _aiDetectMgr._aiDetectTakeMgr.toClose();
            _aiDetectMgr._aiDetectOKMgr.toShow(_DeDetectClass);
        }
    }
}
