/*
 * Manages the on-screen card for one outfit list entry, using the match_attribute on the same
 * object. setTransformAndCA must run first to cache the transform and outfit data. updatecActive
 * reads the entry's world y position. Near the centre it shows the entry and builds a pooled card;
 * farther out it hides the entry, and farther still it returns the card. createMatchItem fills the
 * card's buy buttons and asks LoadMainTexture to load the asset bundle. The coroutine
 * LoadTexture_self reads the bundle from the local cache or the network, then setLogic places the
 * main image and button icons. IsActive, IsLoading and IsNeedDestroy coordinate that coroutine
 * with DestroyMainTextureAsset, so a bundle released mid-load is unloaded once it arrives.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class MatchItemManager : MonoBehaviour
{

	public static int IsLimitCount= 1;

	public MonoBehaviour curMatchManager;


	public static bool istex2tex2d = true;


	public string AssetVersion = string.Empty;




	public GameObject curAssetMatchItem;


	public GameObject MatchItemprefab;

	public bool IsActive = false;

	public bool IsNeedDestroy = false;

	public bool IsLoading = false;

	public AssetBundle bundle;

	Transform _transform;

	match_attribute curMatchCA;

	public static int curAssetMatchItemNum = 0;
	/// <summary>
	/// Call this before the other methods. It fills _transform and curMatchCA, and copies
	/// AssetVersion, which forms part of the local cache path.
	/// </summary>
	public void setTransformAndCA()
	{
		_transform = transform;
		curMatchCA = GetComponent<match_attribute>();
		AssetVersion = curMatchCA.AssetVersion;
	}

	/// <summary>
	/// This hides the entry and releases its card whatever its position.
	/// </summary>
	public void tofalse()
	{
		if (gameObject.activeSelf) 
		{
			gameObject.SetActive (false);
		}

		moveAssetMatchItem ();
	}
	public void updatecActive()
	{
		// The two thresholds give hysteresis. At y = 3 the entry is hidden but keeps its card and
		// bundle; at y = 6 the card also goes back to the pool.
		if(_transform.position.y > 2 | _transform.position.y < -2)
		{
			if (gameObject.activeSelf) 
			{
				gameObject.SetActive (false);
			}

			if(_transform.position.y > 5 | _transform.position.y < -5)
			{
				moveAssetMatchItem ();
			}

		}
		else
		{
			if (!gameObject.activeSelf) 
			{
				gameObject.SetActive (true);
			}
			// createMatchItem returns at once while a card is held, so only the price refresh
			// below repeats on each call.
			createMatchItem ();

			#region buyData更新价格
			for (int i = 0; i < curMatchCA.allBuyDataClass.Length	; i++) {
				if (curMatchCA.allBuyDataClass [i] != null) {
					curMatchCA.allBuyDataClass [i].UpdateGoodsInfo ();
				}
			}
			#endregion
		}
	}



	public static bool isuploadok = false;
	/// <summary>
	/// 创建链接按修改的布料
	/// </summary>
	public void createMatchItem()
	{

		if (curAssetMatchItem == null) {
			//先从缓存list拿
			if (CreateMatchItem.curMatchFreeList.Count <= 0) {
				curAssetMatchItem = UnityEngine.Object.Instantiate (MatchItemprefab) as GameObject;
				// The counter is static and shared by all managers, so each new card gets a
				// distinct name.
				curAssetMatchItemNum++;
				curAssetMatchItem.name = "matchitem_ios_new"+curAssetMatchItemNum;
			} else {
				curAssetMatchItem = CreateMatchItem.curMatchFreeList [0];
				CreateMatchItem.curMatchFreeList.RemoveAt (0);

			}
			//放入使用中列表
			CreateMatchItem.curMatchActiveList.Add (curAssetMatchItem);
		
			curAssetMatchItem.transform.parent = transform;
			curAssetMatchItem.transform.localScale = new Vector3 (1, 1, 1);
			curAssetMatchItem.transform.localPosition = new Vector3 (0, 0, 0);
			// IsActive arms LoadMainTexture for exactly one load request per card taken.
			IsActive = true;
			curAssetMatchItem.GetComponent<MatchItemAssetmanger> ().curBeselectIndex = 0;
			curAssetMatchItem.GetComponent<MatchItemAssetmanger> ().createMatchbuyTexture (curMatchCA);


			// Buy data entry i drives button i. Loaded entries show their info, and the rest go
			// through init2.
			for (int i = 0; i < curMatchCA.allBuyDataClass.Length; i++) {
				if (curMatchCA.allBuyDataClass [i] != null) {
					if (curMatchCA.allBuyDataClass [i].IsLoadOk) {
						curAssetMatchItem.GetComponent<MatchItemAssetmanger> ().matchbuyArr [i].transform.Find ("matchbuyBtn").GetComponent<MatchBuyOnClick> ().UpdateInfo (curMatchCA.allBuyDataClass [i]);
					} else {
						curAssetMatchItem.GetComponent<MatchItemAssetmanger> ().matchbuyArr [i].transform.Find ("matchbuyBtn").GetComponent<MatchBuyOnClick> ().init2 (curMatchCA.allBuyDataClass [i]);
					}
				}
			}

			// The coroutine runs on curMatchManager rather than this object, so hiding this entry
			// with SetActive(false) does not stop a load in progress.
			LoadMainTexture (curMatchManager);
			curAssetMatchItem.GetComponent<MatchItemAssetmanger>().init(gameObject, curMatchCA);
		}
	}

	public void moveAssetMatchItem()
	{
		if (curAssetMatchItem != null) {
			//移回使用前
			CreateMatchItem.curMatchActiveList.Remove (curAssetMatchItem);
			CreateMatchItem.curMatchFreeList.Add (curAssetMatchItem);

			//回归到对象池中
			curAssetMatchItem.transform.parent = FindObjMgr.getConstant().MatchFreeRoot;
			curAssetMatchItem.transform.localPosition = new Vector3 (0, 0, 0);
			DestroyMainTextureAsset ();		
			curAssetMatchItem = null;
		}
	}

	/// <summary>
	/// If a bundle is already held it is reused at once. If a load is in flight, clearing
	/// IsNeedDestroy cancels a pending unload so the arriving bundle is kept for this card.
	/// </summary>
	public void LoadMainTexture(MonoBehaviour thread)
	{
		string curMainTextureName = curMatchCA.matchname;
		if (IsActive)
		{
			IsActive = false;
			if (bundle == null)
			{
				if (!IsLoading)
				{
					thread.StartCoroutine(LoadTexture_self());
				}
				else
				{
					IsNeedDestroy = false;
				}
			}
			else
			{
				setLogic(bundle, curMainTextureName);
			}
		}
	}

	public IEnumerator LoadTexture_self()
	{
		IsLoading = true;
		string curMainTextureName = curMatchCA.matchname;
		string diffrealflg = string.Empty;
		if (curMainTextureName.Length < 12)
		{
			diffrealflg = "_r_";
		}
		

		// The cache path includes AssetVersion, so a new version misses the old cached file and
		// downloads again. The remote URL has no version part.
		string localpath = Constant.getLocalTempFoldPath() + "match_icon/" + AssetVersion + curMainTextureName + ".unity3d";

		string filepath = Constant.MatchiconURL + curMainTextureName + ".unity3d";

		string curPath = string.Empty;
		bool IsNetLoad = false;

		System.IO.FileInfo t = new System.IO.FileInfo(localpath);

		if (!t.Exists)  //如果此文件不存在
		{
			curPath = filepath;
			IsNetLoad = true;
		}
		else
		{
			curPath = "file:///"+localpath;
			IsNetLoad = false;
		}
		WWW selfwww = new WWW(curPath);


		yield return selfwww;
		if (string.IsNullOrEmpty(selfwww.error))
		{

			try
			{
				bundle = selfwww.assetBundle;

				setLogic(bundle, curMainTextureName);
				// Only network downloads are written to the cache; files read from the cache are
				// not rewritten.
				if (selfwww.isDone && IsNetLoad)
				{
					byte[] bytes = selfwww.bytes;
					int bytesCount = bytes.Length;
					myTools.CreateModelFile(localpath, bytes, IsNetLoad);
				}
				// DestroyMainTextureAsset ran while this load was in progress, so the bundle is
				// unloaded right after use.
				if (IsNeedDestroy)
				{
					IsNeedDestroy = false;
					if (bundle != null)
					{
						bundle.Unload(true);
						bundle = null;
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("LoadTexture>>>matchname:" + curMainTextureName+  "   e.Message:" + ex.Message);
			}
		}
		else
		{
			Debug.LogWarning("LoadTexture>>>222 selfwww.error:" + selfwww.error+"curPath:"+ curPath);
		}


		// The flag is reset on both success and error so that a later LoadMainTexture can start a
		// new load.
		IsLoading = false;
	}


	/// <summary>
	/// The texture is blitted into a temporary render texture sized like the card's UITexture and
	/// read back into an RGB24 Texture2D. The previous active render texture is then restored.
	/// </summary>
	Texture2D TextureToTexture2D(Texture texture)
	{
		int width = curAssetMatchItem.GetComponent<MatchItemAssetmanger> ().selfTexture.width;
		int height = curAssetMatchItem.GetComponent<MatchItemAssetmanger> ().selfTexture.height;
		Texture2D texture2D = new Texture2D (width, height, TextureFormat.RGB24, false);
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture renderTexture = RenderTexture.GetTemporary (width, height, 24);
		Graphics.Blit (texture, renderTexture);
		RenderTexture.active = renderTexture;
		texture2D.ReadPixels (new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
		texture2D.Apply ();
		RenderTexture.active = currentRT;
		RenderTexture.ReleaseTemporary (renderTexture);
		return texture2D;
	}

	/// <summary>
	/// Returns the first Texture2D whose name contains assetname. When assetname is only one part,
	/// the texture named exactly matchname is skipped: for matchname "a_b" and assetname "a", "a_b"
	/// is passed over.
	/// </summary>
	UnityEngine.Object getAssetTexture(UnityEngine.Object[] allAseet,string  assetname )
	{
		for (int i = 0; i < allAseet.Length; i++) {
			if (allAseet [i].GetType ().ToString () == "UnityEngine.Texture2D" && allAseet [i].name.Contains (assetname)) {
				if (curMatchCA.matchname != assetname) {
					if (allAseet [i].name != curMatchCA.matchname) {
						return allAseet [i];
					}
				} else {
					return allAseet [i];
				}
			}
		}
		return null;

	}
	/// <summary>
	/// Nothing is shown if the card was released before the bundle arrived.
	/// </summary>
	private void setLogic(AssetBundle bundle, string matchname)
	{
			if (curAssetMatchItem != null)
			{
				MatchItemAssetmanger matchitemass = curAssetMatchItem.GetComponent<MatchItemAssetmanger>();
				if (bundle.LoadAsset(matchname))
				{
					matchitemass.LoadingLabel.SetActive(false);
					matchitemass.Collectbtn.SetActive (true);
					Texture texture = (UnityEngine.Texture)bundle.LoadAsset(matchname);
					matchitemass.selfTexture.mainTexture = texture;
					int model_style = 10 +(curMatchCA.sex == "female"?0:1);
				}
			string[] strs = curMatchCA.matchname.Split ('_');
			UnityEngine.Object[] allAseet = bundle.LoadAllAssets ();
			for (int i = 0; i < strs.Length; i++) {
				string assetname = strs [i];
				// For a one-part outfit the main image has the same name as the part, so its
				// button icon is looked up as "<name>_0".
				if (strs.Length == 1) {
					assetname = strs [i] + "_0";
				}
				Texture texture = (UnityEngine.Texture)getAssetTexture(allAseet,assetname);
				if (texture != null) {
					matchitemass.matchbuyArr[i].GetComponent <UITexture>().mainTexture = texture;
					matchitemass.matchbuyArr[i].SetActive(true);
					matchitemass.matchbuyArr[i].transform.localScale = new Vector3 (1, 1, 1);
					matchitemass.matchbuyArr[i].transform.Find("matchbuyBtn").GetComponent<MatchBuyOnClick>().OnClick(); 
				} else {
					matchitemass.matchbuyArr[i].SetActive(false);
					// A hidden button gives its slot to the next one, closing gaps. If button 0
					// has no icon, button 1 moves to y = -200.
					if (i < strs.Length - 1) {
						matchitemass.matchbuyArr[i + 1].transform.localPosition = matchitemass.matchbuyArr[i].transform.localPosition;
					}
				}
			}
		}

	}





	public void DestroyMainTextureAsset()
	{
		// A combination still in the back chain keeps its bundle loaded; its item, which goes back
		// to the pool, is cleared all the same.
		if (MatchLinkManager.IsRepeatMatchlinkbackList (curMatchCA.matchname)) {
			if (curAssetMatchItem != null) {
				curAssetMatchItem.GetComponent<MatchItemAssetmanger>().Destroy();
			}
			return;
		}

		// While a load is in flight the bundle is not yet assigned, so IsNeedDestroy tells the
		// coroutine to unload it when it finishes.
		IsActive = false;
		if (IsLoading)
		{
			IsNeedDestroy = true;
		}
		if (bundle != null)
		{
			bundle.Unload(true);
			bundle = null;
		}
		if (curAssetMatchItem != null)
		{
			curAssetMatchItem.GetComponent<MatchItemAssetmanger>().Destroy();
		}
	
	}
}
