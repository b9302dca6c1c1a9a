using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using UnityExtension;

public partial class main : MonoBehaviour
{
	#region ==============================screen states and their buttons

	/// <summary>
	/// The tab buttons carry their sprite on the button itself, so the selected look is the same
	/// sprite swap that myTools does for any button.
	/// </summary>
	private void setMainBtnBg(GameObject btn, string spritename)
	{
		myTools.setBtnSprite(btn, spritename);
	}

	/// <summary>
	/// The grid is built or laid out again for the current sex by CreateClothItem on its next
	/// Update.
	/// </summary>
	private void init_ClothState()
	{
		AllMainPanel.SetActive(true);
		ClothPanel.SetActive(true);
		ClothItemPanel.SetActive(true);
		ClothMenu.GetComponent<CreateClothItem>().IsCreateClothItem = true;
		if (Global.JudgeNeedHelp("clothhelp"))
		{
			FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>().ShowClothHelp();
		}
	}

	/// <summary>
	/// The open detail card always goes. ResetMenu false is for callers that have already left the
	/// grid for an outfit link and keep the type menu as the user left it.
	/// </summary>
	public void exit_ClothState(bool ResetMenu, string msg)
	{
		DetailBack_OnClick();
		ClothPanel.SetActive(false);
		ClothItemPanel.SetActive(false);
		if (ResetMenu)
		{
			ClothTypeBtn.GetComponent<TypeOnClick>().ToClose();
			ClothMenu.GetComponent<JudgeScrollView>().PannelReset();
		}
	}

	/// <summary>
	/// The bookmarked clothes are the last type of the menu. IsShowCollect keeps CreateClothItem
	/// refreshing the grid while it is shown.
	/// </summary>
	private void init_ColloctState()
	{
		IsShowCollect = true;
		ClothPanel.SetActive(true);
		ClothItemPanel.SetActive(true);
		ClothMenu.GetComponent<CreateClothItem>().HideClothItemBySex();
		ClothMenu.GetComponent<CreateClothItem>().resetClothItemByType(Global.G_menu_name[GlobalData.SEX].Count - 1);
	}

	private void exit_ColloctState()
	{
		IsShowCollect = false;
		ClothPanel.SetActive(false);
		ClothItemPanel.SetActive(false);
	}

	/// <summary>
	/// CreateMatchItem builds or re-roots the outfit grid for the current sex on its next Update.
	/// </summary>
	private void init_MatchState()
	{
		AllMainPanel.SetActive(true);
		MatchLight.SetActive(true);
		MatchPanel.SetActive(true);
		MatchPanel.GetComponent<CreateMatchItem>().IsCreateMatchItem = true;
		setMainBtnBg(matchBtn, "mainmatch2");
		matchBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
	}

	/// <summary>
	/// The outfit's garments stay queued in curRenderClassList only when the next screen is home,
	/// where Home_OnClick dresses the model with them.
	/// </summary>
	public void exit_MatchState(int newstate)
	{
		curMatchManager.Destroy();
		MatchPanel.SetActive(false);
		MatchbackPanel.SetActive(false);
		MatchShowPanel.SetActive(false);
		MatchLinkPanel.SetActive(false);
		MatchLight.SetActive(false);
		if (newstate != HomeState)
		{
			curMatchManager.curRenderClassList.Clear();
		}
		setMainBtnBg(matchBtn, "mainmatch");
		matchBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(122f, 122f, 122f, 255f));
	}

	private void init_SetState()
	{
		SetPanel.GetComponent<SetPanelManager>().ShowPersonalPanel();
		setMainBtnBg(SetBtn, "mainset2");
		SetBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
	}

	/// <summary>
	/// Bookmarked outfits are shown in the outfit grid's saved view while in this state, so the
	/// grid is put back to the all view and hidden on leaving.
	/// </summary>
	private void exit_SetState()
	{
		SetPanel.GetComponent<SetPanelManager>().Exit();
		MatchPanel.GetComponent<CreateMatchItem>().setMatchBack();
		setMainBtnBg(SetBtn, "mainset");
		SetBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(122f, 122f, 122f, 255f));
	}

	/// <summary>
	/// msg is the basket item id that init_HomeState tries on.
	/// </summary>
	public void setHomeState(string msg)
	{
		setMainState(HomeState, msg);
	}

	public void SetMatchState()
	{
		setMainState(MatchState);
	}

	/// <summary>
	/// A queued outfit (from the outfit screens or a PC copy) replaces everything worn: state 4
	/// then dresses its garments one after another.
	/// </summary>
	public void Home_OnClick()
	{
		setMainState(HomeState);
		if (curMatchManager.curRenderClassList.Count > 0)
		{
			DestroyAllDress();
			setGlobalState(DoubleRenderState, "Home_OnClick");
		}
	}

	public void Cloth_OnClick()
	{
		setMainState(ClothState);
	}

	public void AddCloth_OnClick()
	{
		setMainState(ClothState);
	}

	public void ClothToBasket_OnClick()
	{
		setMainState(HomeState);
		basketpanelToShow();
		BasketBtnControl.IsBasketOpen = true;
	}

	public void MatchBtn_OnClick()
	{
		setMainState(MatchState);
	}

	/// <summary>
	/// The body panel is opened from home and closes back to it. The model stays on screen while
	/// the body is adjusted.
	/// </summary>
	public void Body_OnClick()
	{
		if (curMainState == BodyState)
		{
			setMainState(HomeState);
			return;
		}
		setMainState(BodyState);
		if (Doll != null)
		{
			Doll.SetActive(true);
		}
	}

	/// <summary>
	/// Swaps the sex, then enters the current screen again so it is rebuilt for the new sex.
	/// </summary>
	public void SexAdjust_OnClick()
	{
		init_SexState();
		setMainState(curMainState);
	}

	/// <summary>
	/// Only the set screen needs converting: its bookmarked outfit is closed the way the outfit
	/// screen's exit would close it.
	/// </summary>
	public void SetMatchToFit()
	{
		curMatchManager.MatchShowToHome(false);
	}

	/// <summary>
	/// A show opened without a back entry (from the bookmark thumbnails) goes straight back.
	/// </summary>
	public void matchX_OnClick()
	{
		if (MatchManager.matchshowbackList.Count > 0)
		{
			curMatchManager.MatchShowback_OnClick();
		}
		else
		{
			curMatchManager.MatchShow_back();
		}
	}

	/// <summary>
	/// Closes the loaded outfit and brings the grid back. In the set screen issetmatchback returns
	/// to the bookmarked outfits.
	/// </summary>
	public void matchX_OnClick_old(bool issetmatchback)
	{
		curMatchManager.Destroy();
		MatchbackPanel.SetActive(false);
		if (issetmatchback && curMainState == SetState)
		{
			MatchPanel.GetComponent<CreateMatchItem>().toSetMatch();
		}
		else
		{
			MatchPanel.SetActive(true);
		}
	}

	/// <summary>
	/// The outfit's garments go into the basket (MatchManager skips repeats and stops at 15), which
	/// is then shown for buying.
	/// </summary>
	public void matchbuyBtn_OnClick()
	{
		curMatchManager.addBasket();
		MainBuyBtn_OnClick();
	}

	public void MainBuyBtn_OnClick()
	{
		if (Global.G_ClothBasketListArr[GlobalData.SEX].Count == 0)
		{
			FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_buyNone, new Vector3(0f, -300f, 0f));
			return;
		}
		BuyPanel.SetActive(true);
		FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().setBasketViewRootShow(GlobalData.SEX);
		FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
	}

	/// <summary>
	/// The worn garment hit by the ray check (its cube is named after its slot) or else the last one
	/// dressed opens in the size and colour window, as its clothes-list item.
	/// </summary>
	public void SKU_OnClick()
	{
		GameObject worn = (Global.G_RayClothName == "cube_ku") ? cube_ku : ((Global.G_RayClothName == "clothCoat") ? clothCoat : clothwww);
		if (worn == null)
		{
			worn = curCloth;
		}
		if (worn == null)
		{
			FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_skuNone, new Vector3(0f, -300f, 0f));
			return;
		}
		mainmenuPanel.GetComponent<mainpanelManager>().Close();
		SKUWindow.GetComponent<SKUController>().curCloth = Global.getClothfromClothItemArr(worn.GetComponent<cloth_attribute>().realclothName);
		SKUWindow.SetActive(true);
	}

	public void DetailBack_OnClick()
	{
		FindObjMgr.getConstant().DetailPanel.GetComponent<DetailPanelManager>().DestroyDetailItem();
		FindObjMgr.getConstant().DetailPanel.SetActive(false);
		ClothItemClick.IsDetailShow = false;
	}

	/// <summary>
	/// Bookmarks or un-bookmarks the garment last dressed, by its clothes-list item. Bookmarking
	/// needs a login and stops at 30.
	/// </summary>
	public void TryCollect_OnClick()
	{
		if (!UserInfo.IsLogin())
		{
			FindObjMgr.getConstant().ShowToastPanel("请登录后收藏！", new Vector3(0f, -300f, 0f));
			return;
		}
		if (curCloth == null)
		{
			FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_skuNone, new Vector3(0f, -300f, 0f));
			return;
		}
		GameObject item = Global.getClothfromClothItemArr(curCloth.GetComponent<cloth_attribute>().realclothName);
		string clothname = item.GetComponent<cloth_attribute>().clothName;
		if (Global.JudgeRepeatCollect(clothname))
		{
			Global.CollectRemove(clothname);
			FindObjMgr.getConstant().ShowToastPanel("已取消收藏！", new Vector3(0f, -300f, 0f));
		}
		else if (Global.G_ClothItemArr[GlobalData.SEX][Global.G_menu_name[GlobalData.SEX].Count - 1].Count >= 30)
		{
			FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_collectUp, new Vector3(0f, -300f, 0f));
		}
		else
		{
			Global.CollectAdd(item);
			FindObjMgr.getConstant().ShowToastPanel("已成功收藏！", new Vector3(0f, -300f, 0f));
		}
		RefreshColletShow();
	}

	public void TryDelete_OnClick()
	{
		DestroyAllDress();
		RefreshColletShow();
	}

	/// <summary>
	/// The collect button shows whether the garment last dressed is bookmarked.
	/// </summary>
	public void RefreshColletShow()
	{
		bool iscollect = curCloth != null && Global.JudgeRepeatCollect(curCloth.GetComponent<cloth_attribute>().realclothName);
		setMainBtnBg(TryCollectButton, iscollect ? "favorite_fittingpage" : "unfavorite_fittingpage");
	}

	/// <summary>
	/// Open is exactly y 0 (clickHandler and init_BodyState test it); closed sits below the screen.
	/// </summary>
	public void basketpanelToShow()
	{
		BasketPanel.transform.localPosition = new Vector3(BasketPanel.transform.localPosition.x, 0f, 0f);
		basketBtn.SetActive(false);
		basketbackBtn.SetActive(true);
	}

	public void basketpanelToClose()
	{
		BasketPanel.transform.localPosition = new Vector3(BasketPanel.transform.localPosition.x, -300f, 0f);
		basketBtn.SetActive(true);
		basketbackBtn.SetActive(false);
	}

	/// <summary>
	/// Loads the model of the sex (sex 1 loads "model_1_A") and everything kept per sex: the body
	/// data, the body buttons, the basket roots and the two grids. The model is shown only on the
	/// home and body screens.
	/// </summary>
	public void setModelSex(int sex, bool isFollow = false)
	{
		if (sex == curSex)
		{
			return;
		}
		curSex = sex;
		GlobalData.SEX = sex;
		PlayerPrefs.SetInt("sexhistory", sex);
		// The worn clothes go with the old model; the new one comes with its bare-body textures.
		DestroyAllDress();
		if (Doll != null)
		{
			DestroyImmediate(Doll);
		}
		Doll = Instantiate(Resources.Load("model_" + sex + "_A")) as GameObject;
		Doll.transform.parent = ModelRoot.transform;
		Doll.transform.localScale = new Vector3(80f, 80f, 80f);
		// It comes facing front (resetModelInfo's turn), which the body manager keeps as its front.
		Doll.transform.Find("Global").localRotation = Quaternion.Euler(90f, 90f, 0f);
		Doll.SetActive(curMainState == HomeState || curMainState == BodyState);
		// The body manager is shared with mainMgr's model: a hidden model takes it when home shows it, and only for
		// its body meanwhile.
		if (Doll.activeSelf)
		{
			BodyUIManager.getInstance().bone_assign(Doll);
		}
		BodyUIManager.getInstance().onModel(Doll, () =>
		{
			// Following the sex mainMgr switched to keeps the measures; a switch starts the sex's body.
			if (!isFollow)
			{
				BodyUIManager.getInstance().initBodyData(sex);
			}
			BodyUIManager.getInstance().UpdateSliderData(sex);
		});
		BodyPanel.GetComponent<BodyPanelManager>().setBodyBtnShow(sex);
		FindObjMgr.getConstant().CreateBasketItemObj.GetComponent<CreateBasketItem>().setBasketRootShow(sex);
		FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().setBasketViewRootShow(sex);
		ClothMenu.GetComponent<CreateClothItem>().IsCreateClothItem = true;
		CreateMatchItem.IsSexChange = true;
		MatchPanel.GetComponent<CreateMatchItem>().IsCreateMatchItem = true;
	}

	/// <summary>
	/// Turns the model to face front, then by angle about the axis that drags turn it, and brings
	/// the camera back to its default distance.
	/// </summary>
	private void resetModelInfo(float angle)
	{
		if (BodyUIManager.getInstance().getmodelGlobal() != null)
		{
			BodyUIManager.getInstance().getmodelGlobal().transform.localRotation = Quaternion.Euler(90f, 90f, 0f);
			BodyUIManager.getInstance().getmodelGlobal().transform.Rotate(new Vector3(angle, 0f, 0f));
		}
		ModelCamera.GetComponent<SmoothFollow_torneno>().distance = 3f;
	}

	#endregion

	#region ==============================try-on download

	/// <summary>
	/// Fetches the garment mesh that the render server wrote (plain OBJ text) into the slot being
	/// dressed. LoadobjWWW feeds the progress label meanwhile.
	/// </summary>
	private IEnumerator downobj(string url)
	{
		LoadobjWWW = new WWW(url);
		yield return LoadobjWWW;
		if (!string.IsNullOrEmpty(LoadobjWWW.error))
		{
			DownObjFail(LoadobjWWW.error);
			yield break;
		}
		try
		{
			curCloth.GetComponent<MeshFilter>().mesh.LoadOBJ(OBJLoader.LoadOBJ(myTools.ByteToStream(LoadobjWWW.bytes)));
		}
		catch (Exception ex)
		{
			DownObjFail(ex.Message);
			yield break;
		}
		UnzipProgress = 100f;
		DownObjSuccess();
	}

	/// <summary>
	/// The mesh is there: state 3 applies the textures once both bundles have arrived.
	/// </summary>
	public void DownObjSuccess()
	{
		DownObjError = false;
		once = true;
		onceA = true;
		RefreshColletShow();
		setGlobalState(DressState, "DownObjSuccess");
	}

	/// <summary>
	/// The first failure means the server has not rendered this garment on this body yet, so the
	/// render is started on workThread and state 2 shows its progress, fetching again once it
	/// reports "Done". A second failure, or a render that ends otherwise, gives up like an asset
	/// error.
	/// </summary>
	public void DownObjFail(string errorcode)
	{
		Debug.LogError("DownObjFail>>>" + errorcode + "  objURL:" + objURL);
		if (!DownObjError)
		{
			DownObjError = true;
			GlobalData.renderisDone = false;
			workThread = new Thread(U3DClient.GetInstance().WorkThread);
			workThread.Start();
			return;
		}
		DownObjError = false;
		once = true;
		onceA = true;
		GlobalData.renderisDone = false;
		FindObjMgr.getConstant().ShowToastPanel("加载失败，请重试！", new Vector3(0f, -300f, 0f));
		DestroyAllDress();
		setGlobalState(NormalState, "DownObjFail");
	}

	/// <summary>
	/// A frame of MainRun threw: the error is recorded with the server and the load under way is
	/// dropped. In the idle state there is no load to drop and nothing is recorded, so a fault that
	/// repeats every frame is not sent every frame.
	/// </summary>
	public void StartErrorThread(string info)
	{
		if (GlobalState == NormalState)
		{
			return;
		}
		PhpElravexApi.getInstance().ErrorRecord(PhpElravexApi.getInstance().getJson_ErrorRecord(info));
		DestroyAllDress();
		setGlobalState(NormalState, "StartErrorThread");
	}

	/// <summary>
	/// bundle only points at the slot bundle that DownloadAsset unloads itself, so it is just
	/// dropped.
	/// </summary>
	private void clear_bundle()
	{
		bundle = null;
	}

	/// <summary>
	/// A bundle must be unloaded before one of the same name loads again. Unload(false) keeps the
	/// normal maps already on materials.
	/// </summary>
	private void clear_bundleNomal()
	{
		if (bundle_normal != null)
		{
			bundle_normal.Unload(false);
			bundle_normal = null;
		}
	}

	#endregion

	#region ==============================mesh fitting helpers

	/// <summary>
	/// The body as a collider on the "model" layer for the fitting rays: the skinned body baked in
	/// its current shape onto a hidden cube placed like the garment cubes. The fitting passes
	/// destroy it when done.
	/// </summary>
	private void createCurModelMesh(int sex)
	{
		if (modelmeshCube != null)
		{
			DestroyImmediate(modelmeshCube);
		}
		modelmeshCube = createClothCube("modelmesh_" + SexnameStr[sex]);
		modelmeshCube.layer = LayerMask.NameToLayer("model");
		Mesh bodymesh = new Mesh();
		Doll.GetComponent<ModelRoot>().MainBody.GetComponent<SkinnedMeshRenderer>().BakeMesh(bodymesh);
		modelmeshCube.GetComponent<MeshFilter>().mesh = bodymesh;
		modelmeshCube.AddComponent<MeshCollider>();
	}

	/// <summary>
	/// Fits the trousers inside a long coat: a vertex whose inward ray meets the coat is pulled in
	/// past it, stopping half a layer outside the body. Only the coat keeps a cloth collider
	/// meanwhile. Errors are logged and bottommesh is returned as it stands.
	/// </summary>
	public Mesh bottomINcoat(Mesh coatmesh, Mesh bottommesh, float scalevale = 0.01f)
	{
		try
		{
			createCurModelMesh(curSex);
			if (clothwww != null && clothwww.GetComponent<MeshCollider>() != null)
			{
				DestroyImmediate(clothwww.GetComponent<MeshCollider>());
			}
			if (clothCoat.GetComponent<MeshCollider>() == null)
			{
				clothCoat.AddComponent<MeshCollider>();
			}
			Vector3[] bottommv = bottommesh.vertices;
			float hafdis = Vector3.Distance(bottommv[0], bottommv[1]) * scalevale;
			LayerMask clothmask = 1 << LayerMask.NameToLayer("cloth");
			LayerMask modelmask = 1 << LayerMask.NameToLayer("model");
			RaycastHit hit;
			for (int i = 0; i < bottommv.Length; i++)
			{
				bottommv[i] *= scalevale;
				Vector3 curVector = new Vector3(0f, bottommv[i].y, 0f) - bottommv[i];
				float cenddis = Vector3.Distance(bottommv[i], new Vector3(0f, bottommv[i].y, 0f));
				if (Physics.Raycast(bottommv[i], curVector, out hit, cenddis, clothmask))
				{
					Vector3 endpoint = hit.point + curVector.normalized * hafdis;
					if (Physics.Raycast(bottommv[i], curVector, out hit, Vector3.Distance(bottommv[i], endpoint), modelmask))
					{
						endpoint = hit.point - curVector.normalized * hafdis / 2f;
					}
					bottommv[i] = endpoint;
				}
				bottommv[i] /= scalevale;
			}
			bottommesh.vertices = bottommv;
			DestroyImmediate(clothCoat.GetComponent<MeshCollider>());
			if (modelmeshCube != null)
			{
				Destroy(modelmeshCube);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("bottomINcoat>>>e.Message:" + e.Message);
		}
		return bottommesh;
	}

	/// <summary>
	/// box is a unit cube in its own space, grown by margin on every side.
	/// </summary>
	private bool BoxContainsPoint(Transform box, Vector3 point, float margin)
	{
		Vector3 local = box.InverseTransformPoint(point);
		return Mathf.Abs(local.x) <= 0.5f + margin && Mathf.Abs(local.y) <= 0.5f + margin && Mathf.Abs(local.z) <= 0.5f + margin;
	}

	private bool leftArmout(Vector3 point)
	{
		return armOut(BodyUIManager.getInstance().LeftCollider.transform, point);
	}

	private bool rightArmout(Vector3 point)
	{
		return armOut(BodyUIManager.getInstance().RightCollider.transform, point);
	}

	/// <summary>
	/// Past the arm box on its far side from the body axis, in the box's own x.
	/// </summary>
	private bool armOut(Transform arm, Vector3 point)
	{
		float axisx = arm.InverseTransformPoint(new Vector3(0f, point.y, 0f)).x;
		float x = arm.InverseTransformPoint(point).x;
		return (axisx < 0f) ? (x > 0.5f) : (x < -0.5f);
	}

	#endregion

	#region ==============================touch

	/// <summary>
	/// A horizontal drag turns the model on the home and body screens, inside that screen's touch
	/// area (the body screen's sits on the left, where the model is shifted).
	/// </summary>
	private void myTouch1()
	{
		if (Doll == null || (curMainState != HomeState && curMainState != BodyState))
		{
			return;
		}
		Rect touchrect = (curMainState == BodyState) ? (curConstant.IsPad ? BodyRect_ipad : BodyRect) : HomeRect1;
		if (Event.current.type == EventType.MouseDown)
		{
			prePosition = Event.current.mousePosition;
		}
		if (Event.current.type == EventType.MouseDrag && touchrect.Contains(prePosition))
		{
			curPosition = Event.current.mousePosition;
			if (Mathf.Abs(curPosition.x - prePosition.x) >= Mathf.Abs(curPosition.y - prePosition.y))
			{
				BodyUIManager.getInstance().getmodelGlobal().transform.Rotate(new Vector3(curPosition.x - prePosition.x, 0f, 0f));
			}
			prePosition = curPosition;
		}
	}

	/// <summary>
	/// After a release the pinch starts from nothing; resetCameraScale then eases the distance
	/// back.
	/// </summary>
	private void resetCameraAtrr()
	{
		IsresetCameraAtrr = false;
		oldDistance = 0f;
		newDistance = 0f;
		offset = 0f;
	}

	#endregion
}
