/*
 * Shows a notice described by one pipe-separated string and remembers in PlayerPrefs which notice
 * version has been seen. setShow fills the label and stores the button URL, OKBtn_OnClick opens
 * that URL, and closeBtn_OnClick hides the panel. Every handler swallows exceptions.
 */
using UnityEngine;

public class NoticeManger : MonoBehaviour {

    public GameObject CloseBtn;
    public UILabel NoticeLabel;
    public UILabel BtnLabel;
    public string versionValue= "v1";
    public string BtnName = string.Empty;
    public string BtnURL =  string.Empty;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void setShow(string noticeInfo)
    {

        try
        {
            // Expected layout: version|text|url|button name|close flag. With fewer than five
            // fields the method returns without touching the panel; extra fields are ignored.
            string[] infos = noticeInfo.Split('|');
            if(infos.Length<5)
            {
                return;
            }
            string version = infos[0];
            string noticeText = infos[1];
            string btnURL = infos[2];
            string btnName = infos[3];
            string IsShowClose = infos[4];

         

            string Myversion = string.Empty;
            if (PlayerPrefs.HasKey("noticeversion"))
            {
                Myversion = PlayerPrefs.GetString("noticeversion");
            }
            else
            {
               
            }
            //非强制
            if (IsShowClose != "true")
            {
               
                // Only a flag exactly equal to "true" counts. Without it the notice appears once
                // per version: a matching stored version returns early, otherwise the new version
                // is saved and the notice filled in. With "true" the close button is hidden and
                // nothing is stored, so the notice shows every time.
                if (Myversion == version)
                {
                   
                    return;
                }
                else
                {
                   
                    PlayerPrefs.SetString("noticeversion", version);
                }
            }else
            {
                CloseBtn.SetActive(false);
            }
           
            Myversion = version;
            NoticeLabel.text = noticeText;
            BtnURL = btnURL;
            BtnName = btnName;
        }
        catch
        {

        }
    }


    public void OKBtn_OnClick()
    {
        try
        {
            // When BtnURL is empty the button does nothing.
            if (BtnURL != string.Empty)
            {
                Application.OpenURL(BtnURL);
            }
            else
            {
                
            }
        }
        catch
        {

        }
        
    }


    public void closeBtn_OnClick()
    {
        try
        {
            
            gameObject.SetActive(false);
        }
        catch
        {

        }
    }
}
