/*
 * Handles a click on a list item, where BtnIdex picks the action. For a background item, index
 * selects the saved photo ID, the texture loaded from Resources and the matching bgdesc entry
 * shown in the description label.
 */
using UnityEngine;

public class BgItemonClick : MonoBehaviour {

	public int BtnIdex;
	public int index;
	public UITexture curUITexture;
	
	// Use this for initialization
	void Start () {

	}

	void OnClick(){
		switch(BtnIdex){
		case 0:
			BGitemOnClick();
			break;
		case 1:
			ShareitemClick();
			break;
		}

	}


	
	void BGitemOnClick(){
		
		// PhotoID and the resource name are one-based, so index 0 saves 1 and loads BG/BG1, while
		// bgdesc is read with the zero-based index.
		PlayerPrefs.SetInt("PhotoID",index+1);
		FindObjMgr.getConstant().BGPanel.GetComponent<Renderer>().sharedMaterial.mainTexture = (Texture)Resources.Load("BG" + "/" + "BG"+(index+1));
		FindObjMgr.getConstant().bgdescLabel.text = bgdesc[index];
		FindObjMgr.getConstant().bgdescLabel.gameObject.SetActive(true);
		
		
	}

	void ShareitemClick(){
		
	}

	
	public static string[] bgdesc = {"新加坡-滨海湾建筑群","英国-大本钟","法国-埃菲尔铁塔","美国-国会大厦","西班牙-加纳利群岛","英国-白金汉宫","中国广州-国际金融中心","中国苏州-东方之门",string.Empty};
}
