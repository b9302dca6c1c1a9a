/*
 * Grabs a screen region, encodes it as JPEG and ranks search results against known items.
 * encoderJPG shows the loading panel, encodes at quality 75, re-encodes at 50 when the output
 * passes 2 MB, and hands the bytes to toSearch. getSearch rebuilds
 * Global.MatchItemAll[GlobalData.SEX,3] from the slot-0 items whose matchname equals a result's
 * brief.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//this class is for testing
public class matchtakeMgr : MonoBehaviour {
	public GameObject matchPanel;
	public bool isDefaultFrontCamera = false;

	
	
	//For iPad : Desable Auto cancel popover when touch outside
	public bool iPadPopover_DisableAutoClose = false;


	private float takeTexScale = 1f;  // 主纹理缩放比，默认为保持原封不动。数值大于1为放大，小于1为缩小。
	public UITexture showTexture; //show the image that take from the camera.


	


	//安全起见可设置为等比例缩放图片，以免拉长或者拉宽
	//设置为启用时，将按照输出画布的最大宽高的边进行等比缩放
	//设置为不启用时，按照输出画布的宽高进行等比缩放
	public bool bUseOriginalImageSize = true;
	
	
	private bool isPlay = false;		//是否开始拍照
	

	
	public int curtaketype;//0:search 1:match


	private Texture2D ShotTex2d;

	private DateTime d1,d2,d3,d0;


	// Use this for initialization
	void Start () {

	

	}
	
	public void photoBtn_OnClick()
	{
		//have no camera,for testing
	}
	public void toClose()
	{
		this.gameObject.SetActive(false);
	}
	
	void Update () {
	
	}

	IEnumerator shottex(Rect  rect){
		yield return new WaitForSeconds(0.1f);
	
		// ReadPixels reads the frame buffer, so it waits for the end of the frame, once rendering
		// has finished.
		yield return new WaitForEndOfFrame();
		ShotTex2d = new Texture2D((int)rect.width,(int)rect.height,TextureFormat.RGB24,false); 
		ShotTex2d.ReadPixels(rect,0,0);//读取屏幕图像，ReadPixels会考虑横竖屏幕配置在坐标系，Y需要换算转换  
		ShotTex2d.Apply();

	}
	
	IEnumerator encoderJPG(Texture2D tex2d){
		
		d1 = System.DateTime.Now;
		Debug.LogError(">>>d1:"+d1.ToString());
		Debug.LogError(">>>dur00:"+(d1-d0).Seconds.ToString());
		
		FindObjMgr.getConstant().LoadingPanel.SetActive(true);
		FindObjMgr.getConstant().LoadingPanel.transform.Find("Label").gameObject.SetActive(false);
		
		
		JPGEncoder encoder = new JPGEncoder(tex2d, 75);

		// The coroutine polls isDone every 0.05 s and reads GetBytes only once it is true.
		while(!encoder.isDone){
			yield return new WaitForSeconds(0.05f);
		}
		byte[] images = encoder.GetBytes();
		// 2097152 bytes is 2 MiB; the quality-50 output replaces the bytes, and its size is not
		// checked again.
		if(images.Length>2097152)//大于2M
		{
			encoder = new JPGEncoder(tex2d, 50);
			while(!encoder.isDone){
				yield return new WaitForSeconds(0.1f);
				Debug.LogError(">>>>>>>>>>>>>>>>>JPGEncoder>>>50");
			}
			images = encoder.GetBytes();
		}
		
		
		
		d2 = System.DateTime.Now;
		Debug.LogError(">>>d2:"+d2.ToString());
		Debug.LogError("JPGEncoderTime:"+(d2-d1).Seconds.ToString());
		
		Debug.LogError("333333>>>images.Length:"+images.Length);
		toSearch(images);
		
		
		
		
	
	}

	public void albumBtn_OnClick()
	{
		float width = Screen.width/3;
		float height = Screen.height/5;
		float left = width/3.0f;
		// The rect is a third of the screen wide and a fifth tall, placed at the top in Unity's
		// bottom-left screen coordinates, then shifted right; 1080×1920 gives x 120, y 1536,
		// 360×384.
		Rect rect = new Rect(0,Screen.height-height,width,height);//竖屏
		rect.x = left;

	}

	public bool getSearch(DeSearchClass _DeSearchClass)
	{
		Global.MatchItemAll[GlobalData.SEX,3].Clear();
		
		
		// When even the best result, result[0], scores below 0.55, the threshold drops to 0.50.
		// This assumes results are sorted by score; an empty list matches nothing.
		float scoreLine = 0.55f;
		if(_DeSearchClass.result.Count>0&&_DeSearchClass.result[0].score<scoreLine)
		{
			scoreLine = 0.50f;
		}
		
		for(int i=0;i<_DeSearchClass.result.Count;i++)
		{
			searchResult oneResult = _DeSearchClass.result[i];
			// An item passes at or above scoreLine, or when it is among the first four results
			// with a score above 0.45; one result may add several same-named items, and duplicates
			// are skipped.
			if(oneResult.score>=scoreLine|(i<4&&oneResult.score>0.45f))
			{
				for(int j=0;j<Global.MatchItemAll[GlobalData.SEX,0].Count;j++)
				{
					if(oneResult.brief == Global.MatchItemAll[GlobalData.SEX,0][j].transform.GetComponent<match_attribute>().matchname)
					{
						if(!Global.MatchItemAll[GlobalData.SEX,3].Contains(Global.MatchItemAll[GlobalData.SEX,0][j]))
						{
							Global.MatchItemAll[GlobalData.SEX,3].Add(Global.MatchItemAll[GlobalData.SEX,0][j]);
						}
					}
				}
				
			}
			// The check runs after each whole result, so the list can go past 10 before the loop
			// stops.
			if(Global.MatchItemAll[GlobalData.SEX,3].Count>=10)
			{
				break;
			}
		}
		if(Global.MatchItemAll[GlobalData.SEX,3].Count > 0)
		{
			return true;
		}
		return false;
	}

	public void toSearch(byte[] images_search)
	{ 

	}
}
