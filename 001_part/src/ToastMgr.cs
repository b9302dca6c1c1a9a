using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one timed message with its box sized to the text.
/// </summary>
public class ToastMgr : MonoBehaviour {
    public UILabel mainLabel;
    public UISprite mainSprite;
    Coroutine toastCoroutine;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="showtext">显示的文本</param>
    /// <param name="posY">文字放置的位置</param>
    /// <param name="time">持续时间</param>
    /// <param name="with">使用到的宽度</param>
    /// <param name="height">高度，大于150的时候，文字整体偏移到中心点</param>
    /// <param name="pivot">文字对齐方式</param>
    public void toShow(string showtext, float posY = -300f,float time = 2,int with = 640,int height = 70,UIWidget.Pivot pivot = UIWidget.Pivot.Center)
    {
        Vector3 newpos = new Vector3(0,posY, 0);
        // The coroutine runs on ConstantMgr because this object may be inactive, and Unity cannot
        // start a coroutine on an inactive object.
        // The previous toast's timer is stopped by its handle, so it cannot hide this one early.
        MonoBehaviour monoBheaviourTester = FindObjMgr.getConstantMgr();
        if (toastCoroutine != null)
        {
            monoBheaviourTester.StopCoroutine(toastCoroutine);
        }
        toastCoroutine = monoBheaviourTester.StartCoroutine(StartShowToastPanel(showtext, newpos, time, with, height,pivot));
    }

    //显示的文本 参数2 开始的位置  参数3 持续时间
    private IEnumerator StartShowToastPanel(string showtext, Vector3 newpos,float time,int with = 640,int height = 70,UIWidget.Pivot pivot = UIWidget.Pivot.Center)
    {
        mainLabel.gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.transform.localPosition = newpos;
        mainLabel.text = showtext;
        // Heights over 150 use the given size. Otherwise the with and height arguments are ignored
        // and the box is sized from the character count.
        if (height > 150)
        {
            mainSprite.width = (with + 30);
            mainSprite.height = (height);
            mainLabel.width = (with);
            mainLabel.height = (height);
        }
        else
        {
            // At 30 units per character, 10 characters give a box 320 wide and 70 high. From 22
            // characters on, the fixed 670 by 120 box is used.
            if ((showtext.ToCharArray().Length * 30) > 640) 
            {
                mainSprite.width = (670);
                mainSprite.height = (120);
            }
            else
            {
                mainSprite.width = (showtext.ToCharArray().Length * 30 + 20);
                mainSprite.height = (70);
            }
        }
        mainLabel.pivot = pivot;
        
        // After time seconds both the label and the panel are hidden.
        yield return new WaitForSeconds(time); //持续时间
        
        mainLabel.gameObject.SetActive(false);
        gameObject.SetActive(false);
        
        
    }

    public void CloseToastPanel()
    {
        mainLabel.gameObject.SetActive(false);
    }
}
