/*
 * Builds a vertical list of coupon items from the static CouponInfo array and loads a separate
 * rule image. createCoupon instantiates one prefab per entry under RootTrans and fills it in. It
 * starts each item's image load as a coroutine on the caller's MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System;

public class CouponManager : MonoBehaviour
{
    public GameObject couponpref;
    public Transform RootTrans;
    public UITexture ruleTexture;
    /// <summary>
    /// Static and filled outside this class. While it is null, createCoupon returns without
    /// creating anything.
    /// </summary>
    public static string[] CouponInfo;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void createCoupon(MonoBehaviour th)
    {
        if (CouponInfo == null)
        {
            return;
        }
        for (int i = 0; i < CouponInfo.Length; i++)
        {
            // Each entry is "description|image URL|link" and needs at least three '|' fields for
            // the indexing below.
            string[] temp = CouponInfo[i].Split('|');
            GameObject coupong = UnityEngine.Object.Instantiate<GameObject>(couponpref);//产
            coupong.transform.parent = RootTrans;
            coupong.transform.localScale = new Vector3(1, 1, 1);
            // Items step down 200 units from y = -80, so entry 2 sits at y = -480.
            coupong.transform.localPosition = new Vector3(338, -80 - i * 200, 0);
            couponItemOnClick couponitem = coupong.GetComponent<couponItemOnClick>();
            couponitem.dscLabel.text = temp[0];
            couponitem.textureURL = temp[1];
            couponitem.LinkURL = temp[2];
            th.StartCoroutine(couponitem.setTexture(temp[1]));//优惠券 url
        }
    }

    public void setruleTexture(MonoBehaviour th, string textureurl)
    {
        th.StartCoroutine(setruleTexture2(textureurl));
    }

    /// <summary>
    /// Loads straight from the URL with no local cache. An error or exception hides the rule
    /// texture instead of showing it.
    /// </summary>
    public IEnumerator setruleTexture2(string textureurl)
    {
        string filepath = textureurl;


        WWW uiasset = new WWW(filepath);
        yield return uiasset;
        if (uiasset.error == null)
        {
            try
            {
                ruleTexture.mainTexture = uiasset.texture;
                ruleTexture.gameObject.SetActive(true);
            }
            catch
            {
                ruleTexture.gameObject.SetActive(false);
            }

        }
        else
        {
            ruleTexture.gameObject.SetActive(false);
        }
    }
}
