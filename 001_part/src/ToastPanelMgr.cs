/*
 * Shows a short text label at a chosen height for half a second. toShow stores the position, stops
 * any running toast coroutine and starts a new one hosted on ConstantMgr. The coroutine places the
 * panel, sizes the sprite to the text and hides the label after 0.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToastPanelMgr : MonoBehaviour {
    public UILabel mainLabel;
    public UISprite mainSprite;

    /// <summary>
    /// Written by toShow before the coroutine starts, and read by the coroutine.
    /// </summary>
    Vector3 toastPosition = new Vector3(0,0,0);
    Coroutine toastCoroutine;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void toShow(string showtext, float posY = -300f)
    {
        Vector3 newpos = new Vector3(0, posY, 0);
        mainLabel.gameObject.SetActive(true);
        toastPosition = newpos;
        MonoBehaviour host = FindObjMgr.getConstantMgr();
        if (toastCoroutine != null)
        {
            host.StopCoroutine(toastCoroutine);
        }
        toastCoroutine = host.StartCoroutine(StartShowToastPanel(showtext));
    }

    //显示的文本
    private IEnumerator StartShowToastPanel(string showtext)
    {
        mainLabel.gameObject.SetActive(true);
        gameObject.transform.localPosition = toastPosition;
        mainLabel.text = showtext;
        // Width grows by 30 per character plus 10, so five characters give 160.
        mainSprite.width = showtext.ToCharArray().Length * 30 + 10;
        
        yield return new WaitForSeconds(0.5f);
        
        mainLabel.gameObject.SetActive(false);
        
    }

    public void CloseToastPanel()
    {
        mainLabel.gameObject.SetActive(false);
    }
}
