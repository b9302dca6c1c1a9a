/*
 * One coupon row, which CouponManager fills and whose image it loads through setTexture. A click
 * opens LinkURL. setTexture loads directly from the URL, and on error or exception the texture
 * stays unchanged.
 */
using UnityEngine;
using System.Collections;

public class couponItemOnClick : MonoBehaviour
{
    public UILabel dscLabel;
    public UITexture showTexyure;
    public string LinkURL = "";
    public string textureURL = "";
    // Use this for initialization
    void Start()  
    {  
  
    }

    // Update is called once per frame
    void Update() 
    {
    }

    void OnClick()
    {
        // LinkURL is opened as given, without the "close" or "null" checks that CouponGuidManager
        // applies.
        Application.OpenURL(LinkURL);
    }

 

    public  IEnumerator setTexture(string textureurl)
    {
        string filepath = textureurl;


        WWW uiasset = new WWW(filepath);
        yield return uiasset;
        if (uiasset.error == null)
        {
            try
            {
                showTexyure.mainTexture = uiasset.texture;
            }
            catch
            {

            }

        }
    }
}
