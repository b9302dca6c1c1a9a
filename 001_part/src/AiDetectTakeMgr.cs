using UnityEngine;
using System.Collections;

/// <summary>
/// The photo step of measuring the body by photo: the camera's view (the user alone, or a helper
/// taking the picture), one shot, and the shot handed to AiDetectLoadMgr to be measured.
/// </summary>
public class AiDetectTakeMgr : MonoBehaviour
{
    public AiDetectMgr _aiDetectMgr;
    public UITexture TakeTexture;
    public GameObject selfTip;
    public GameObject helpTip;
    public GameObject shotBtn;

    public int curtaketype = 0;//0-自拍;1-帮拍

    private OpenWebCamMgr _openWebCamMgr;

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow(int taketype)
    {
        curtaketype = taketype;
        gameObject.SetActive(true);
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

    /// <summary>
    /// The camera runs again for another shot.
    /// </summary>
    public void toRetake()
    {
        selfTip.SetActive(curtaketype == 0);
        helpTip.SetActive(curtaketype != 0);
        shotBtn.SetActive(true);
        _openWebCamMgr.toPlay();
    }

    public void shotBtn_OnClick()
    {
        selfTip.SetActive(false);
        helpTip.SetActive(false);
        shotBtn.SetActive(false);
        _openWebCamMgr.toPause();
        StartCoroutine(shottex(new Rect(0, 0, Screen.width, Screen.height)));
    }

    /// <summary>
    /// The screen can be read only after the frame is drawn.
    /// </summary>
    IEnumerator shottex(Rect rect)
    {
        yield return new WaitForEndOfFrame();
        Texture2D shotTex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        shotTex.ReadPixels(rect, 0, 0);
        shotTex.Apply();
        byte[] images = shotTex.EncodeToJPG();
        Destroy(shotTex);
        _aiDetectMgr.aiDetectLoadMgr.toShow(images);
    }

    public void backBtn_OnClick()
    {
        toClose();
        _aiDetectMgr.frombodytakeback();
    }
}
