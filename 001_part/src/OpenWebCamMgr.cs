/*
 * Drives a camera preview shown in a UITexture. The constructor rotates the widget a quarter turn
 * about z and gives it a 1920x1080 size. toPlay resumes an existing WebCamTexture, or else starts
 * the OpenCamera coroutine on the object from FindObjMgr.getConstantMgr(). OpenCamera stops any
 * old texture, asks for camera permission, opens the first device and waits until it reports a
 * real size. It then scales the widget and assigns the texture. toPause and toStop do nothing
 * until a camera texture exists, and _RefuseWebCamCallback reports a denial or the absence of any
 * camera.
 */
using System.Collections;
using UnityEngine;

public class OpenWebCamMgr
{
    public WebCamTexture cameraTexture;
    public UITexture TakeTexture;
    public Texture2D ShotTex2d;
    /// <summary>
    /// Requested capture size passed to the WebCamTexture constructor. The device may deliver a
    /// different size, which OpenCamera reads back.
    /// </summary>
    private int camWith = 1920;
    private int camHight = 1080;
    private float takeTexScale = 1f;
    private int CameraNum;
    private int CameraID;
    public string cameraName = string.Empty;
    private bool isPlay;

    public RefuseWebCamCallback _RefuseWebCamCallback;
    /// <summary>
    /// Invoked with an empty string when permission is missing or no device exists.
    /// </summary>
    public delegate void RefuseWebCamCallback(string result);

    public OpenWebCamMgr(UITexture _taketex)
    {
        this.TakeTexture = _taketex;
        init();
    }

    public void init()
    {
        TakeTexture.transform.localEulerAngles = new Vector3(0, 0, -90);
        TakeTexture.width = 1920;
        TakeTexture.height = 1080;
        Resources.UnloadUnusedAssets();
    }

    public void toPlay()
    {
        if (cameraTexture != null)
        {
            cameraTexture.Play();
        }
        else
        {
            FindObjMgr.getConstantMgr().StartCoroutine(OpenCamera(camWith, camHight));
        }
    }

    public void toPause()
    {
        if (cameraTexture != null)
        {
            cameraTexture.Pause();
        }
    }

    public void toStop()
    {
        if (cameraTexture != null)
        {
            cameraTexture.Stop();
        }
    }

    IEnumerator OpenCamera(int w, int h)
    {
        // An old texture is stopped and detached first, so the widget never shows a stopped feed
        // while the new one opens.
        if (cameraTexture != null)
        {
            cameraTexture.Stop();
            TakeTexture.mainTexture = null;
            Resources.UnloadUnusedAssets();
        }
        // Waits for the permission request to finish before checking it. On refusal, or with no
        // camera, only the callback fires.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam) && WebCamTexture.devices.Length > 0)
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            CameraNum = devices.Length;
            // Always uses the first device.
            cameraName = devices[0].name;
            CameraID = 0;

            // The size and the 20 fps are requests only. The real width and height are read after
            // the wait below.
            cameraTexture = new WebCamTexture(cameraName, w, h, 20);
            cameraTexture.Play();
            int i = 0;
            // Width stays small until frames arrive. The loop polls every 0.01 s with no limit, so
            // it hangs if the device never delivers.
            while (cameraTexture.width < 100)
            {
                yield return new WaitForSeconds(0.01f);
                i++;
            }
            try
            {
                Debug.LogError("cameraTexture>>>w:" + cameraTexture.width + " h:" + cameraTexture.height + " s:" + cameraTexture.requestedWidth);
                // The camera width is scaled to the screen height because the widget is rotated.
                // For example, a screen height of 1920 and a 1280x720 feed give a scale of 1.5 and
                // a widget of 1922x1082.
                takeTexScale = Screen.height / (cameraTexture.width * 1f);
                Debug.LogError("takeTexScale:" + takeTexScale);
                TakeTexture.width = (int)(cameraTexture.width * takeTexScale) + 2;
                TakeTexture.height = (int)(cameraTexture.height * takeTexScale) + 2;
                TakeTexture.transform.localScale = new Vector3(1, 1, 1);
                Debug.LogError("takeTexScale:" + takeTexScale + "  TakeTexture.width:" + TakeTexture.width + "  TakeTexture.height:" + TakeTexture.height);

                isPlay = true;
                // The texture is assigned only after sizing, so the feed never appears at the
                // placeholder size.
                changeMainTex();
            }
            catch (System.Exception ex)
            {
                Debug.LogError("OpenCamera>>>" + ex.Message);
            }
        }
        else
        {
            if (_RefuseWebCamCallback != null)
            {
                _RefuseWebCamCallback(string.Empty);
            }
        }
    }

    void changeMainTex()
    {
        this.TakeTexture.mainTexture = cameraTexture;
    }
}
