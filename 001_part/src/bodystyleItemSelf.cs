/*
 * A card in a body-style carousel. Every frame it scales itself by its horizontal distance from
 * the scroll panel's centre, using the same formula as the basket cards but with a reach of 520.
 * Once it is close to the centre, it reports its index to BodyStyleMgr.
 */
using UnityEngine;
using System;

public class bodystyleItemSelf : MonoBehaviour {

    public BodyStyleMgr _bodyStyleMgr;
    public int index;
    public UIScrollView uIScrollView_card;
    public GameObject DuiHao;

    public Vector3 panelCenter; //屏幕的中心中心点
    public Vector3 cp;
    public Vector3 cc;
    public Vector3 InverseTransPoint;
    public Vector3 _pos;

    private float DisW = 520;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        updateDragEffect();
    }

    public void updateDragEffect()
    {
        try
        {
            Vector3[] corners = uIScrollView_card.panel.worldCorners;
            panelCenter = (corners[2] + corners[0]) * 0.5f;

            Transform ctrans = uIScrollView_card.panel.cachedTransform;

            cp = ctrans.InverseTransformPoint(this.transform.position);
            cc = ctrans.InverseTransformPoint(panelCenter);
            InverseTransPoint = (cp - cc);

            float xx =  Mathf.Abs( InverseTransPoint.x);
            float scalef = 0.9f + ((DisW - xx) / DisW) * 0.1f;
            this.transform.localScale = new Vector3(scalef, scalef, scalef);

            // A scale above 0.95 means the card is within 260 units (half of DisW) of the centre.
            // updatePoint is called on every frame the card stays inside that range.
            if(scalef>0.95f&&_bodyStyleMgr!=null)
            {
                _bodyStyleMgr.updatePoint(index);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("e.Message:" + this.gameObject.name);

            Debug.LogError("e.Message:" + e.Message);
        }
    }

    public void toggleBtn_OnClick()
    {
        // Flips only this card's mark; other cards' marks are left as they are.
        DuiHao.SetActive(!DuiHao.activeSelf);
    }
}
