/*
 * Drives a dressing state machine on GlobalState. It loads each garment's colour and normal-map
 * asset bundles, caching downloads on disk, and reports a progress percentage that never goes
 * down. It also fits the garment mesh, material and colliders against whatever is already worn,
 * then picks the next state. The download coroutines fill the bundle fields and set asseterror,
 * and the DressState branch of MainRun polls both before running initDressState through
 * BodyUIManager.onModel. After a garment is dressed, the next one comes from the MatchManager
 * render queue, a pending suit half, a pose change or a saved coat. If none applies, the machine
 * returns to NormalState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class main : MonoBehaviour
{
	/// <summary>
	/// Runs one step of the state named by GlobalState. IsHaveinit gates one-time setup in each
	/// state, so setGlobalState (not shown) is assumed to clear it when the state changes.
	/// </summary>
	private void MainRun()
	{
		DebugPanel.ERROR1 = "MainRun >>> GlobalState:" + GlobalState;
		switch (GlobalState)
		{
		case NormalState:
			if (!IsHaveinit)
			{
				IsHaveinit = true;
				// initNormalState runs once per entry into NormalState. The slider and mask
				// refresh below runs on every call while the body panel is open.
				initNormalState();
			}
			progress = 0f;
			if (BodyPanel.activeSelf && Doll != null)
			{
				BodyUIManager.getInstance().UpdateSliderData(curSex);
				maskRoot.GetComponent<maskLookAt>().updatePosbyBody();
			}
			break;
		case LoadObjState:
			if (CloseCurtain())
			{
				// Without rendering, both bundle downloads start once, and DownObjSuccess is
				// called on every pass through this branch.
				if (!getIsNeedRender())
				{
					if (getcurCloth() != null)
					{
						curCloth = getcurCloth();
					}
					if (!IsHaveinit)
					{
						IsHaveinit = true;
						// The coroutines are started by string name so that the DressState error
						// path can stop them by name with StopCoroutine(string).
						StartCoroutine("DownloadAsset");
						StartCoroutine("DownloadAsset_Normal");
					}
					DownObjSuccess();
					break;
				}
				if (!IsHaveinit)
				{
					IsHaveinit = true;
					// The body manager may hold mainMgr's model; the older try-on dresses main's.
					BodyUIManager.getInstance().onModel(Doll, initLoadObjState);
				}
				if (DownObjError)
				{
					if (!U3DClient.full)
					{
						// Unless U3DClient.full is set, the render share creeps up by 0.01 per
						// call (ten steps of 0.001). It stops once it reaches rendProgress + 0.1.
						// For example, with rendProgress 0.5 it rises until it passes 0.6.
						if (U3DClient.rendProgress <= 1f && progress < U3DClient.rendProgress + 0.1f)
						{
							for (int i = 0; i < 10; i++)
							{
								progress += 0.001f;
							}
						}
						if (!FindObjMgr.getConstant().QuanObj.activeSelf)
						{
							FindObjMgr.getConstant().QuanObjShow(0);
						}
					}
					else
					{
						FindObjMgr.getConstant().QuanObjShow(0);
					}
					// Mathf.Lerp clamps progress to 0..1, so renderProgress is always 0..100.
					renderProgress = (int)(Mathf.Lerp(0f, 1f, progress) * 100f);
					if (LoadobjWWW != null)
					{
						ObjProgress = (int)(LoadobjWWW.progress * 100f);
					}
					if (mapWWW != null)
					{
						MapProgress = (int)(mapWWW.progress * 100f);
					}
					// Integer division. With render 50, obj 100, map 40, unzip 0 and one garment,
					// the result is 190 / 4 = 47. With two garments and every part at 100, it is
					// 400 / 8 = 50.
					TotalProgress = (renderProgress + ObjProgress + MapProgress + UnzipProgress) / (4 * getclothnum());
					// Acts as a ratchet: the displayed value only rises, and a lower reading is
					// replaced by the best value seen so far.
					if (TotalProgress > preTotalProgress)
					{
						preTotalProgress = TotalProgress;
					}
					else
					{
						TotalProgress = preTotalProgress;
					}
					LabelLoading.text = TotalProgress.ToString();
				}
				else
				{
					if (LoadobjWWW != null)
					{
						ObjProgress = (int)(LoadobjWWW.progress * 100f);
					}
					if (mapWWW != null)
					{
						MapProgress = (int)(mapWWW.progress * 100f);
					}
					// Averages three parts instead of four because this branch has no render
					// share.
					TotalProgress = (ObjProgress + MapProgress + UnzipProgress) / (3 * getclothnum());
					if (TotalProgress > preTotalProgress)
					{
						preTotalProgress = TotalProgress;
					}
					else
					{
						TotalProgress = preTotalProgress;
					}
					LabelLoading.text = TotalProgress.ToString();
					Global.Done = false;
					// onceA ensures downobj is started only once, even though this branch runs on
					// every call.
					if (onceA)
					{
						StartCoroutine(downobj(objURL));
						onceA = false;
					}
				}
				// When the render reports done, the result is checked. The string "Done" means
				// success, and any other value fails the load with code "11".
				if (GlobalData.renderisDone)
				{
					if (GlobalData.Error == "Done")
					{
						if (once)
						{
							StartCoroutine(downobj(objURL));
							once = false;
						}
						if (LoadobjWWW != null)
						{
							ObjProgress = (int)(LoadobjWWW.progress * 100f);
						}
						if (mapWWW != null)
						{
							MapProgress = (int)(mapWWW.progress * 100f);
						}
						TotalProgress = (ObjProgress + MapProgress + UnzipProgress) / (3 * getclothnum());
						if (TotalProgress > preTotalProgress)
						{
							preTotalProgress = TotalProgress;
						}
						else
						{
							TotalProgress = preTotalProgress;
						}
						LabelLoading.text = TotalProgress.ToString();
					}
					else
					{
						DownObjFail("11");
					}
				}
			}
			break;
		case DressState:
			if (LoadobjWWW != null)
			{
				ObjProgress = (int)(LoadobjWWW.progress * 100f);
			}
			if (mapWWW != null)
			{
				MapProgress = (int)(mapWWW.progress * 100f);
			}
			// Counts the render share as a full 100, so only the download and unzip shares move
			// the value here.
			TotalProgress = (100 + ObjProgress + MapProgress + UnzipProgress) / (4 * getclothnum());
			if (TotalProgress > preTotalProgress)
			{
				preTotalProgress = TotalProgress;
			}
			else
			{
				TotalProgress = preTotalProgress;
			}
			LabelLoading.text = TotalProgress.ToString();
			// initDressState runs only after both bundles are loaded. Until then, time waiting is
			// summed, and after more than 6 seconds it is treated as an asset error.
			if (IsDressAssetOK())
			{
				if (!IsHaveinit)
				{
					IsHaveinit = true;
					try
					{
						BodyUIManager.getInstance().onModel(Doll, initDressState);
					}
					catch (Exception ex)
					{
						Debug.LogError("initDressState>>>e.Message:" + ex.Message);
					}
				}
			}
			else
			{
				DressForceExitTime += Time.deltaTime;
				if (DressForceExitTime > 6f)
				{
					asseterror = true;
				}
			}
			// On an asset error, the flag is cleared and the downloads are stopped. All dress
			// objects are destroyed, the state goes back to NormalState, and renderisDone is reset
			// so a stale render result is not reused.
			if (asseterror)
			{
				asseterror = false;
				StopCoroutine("DownloadAsset");
				StopCoroutine("DownloadAsset_Normal");
				DestroyAllDress();
				setGlobalState(NormalState, "asseterror");
				GlobalData.renderisDone = false;
			}
			break;
		case DoubleRenderState:
			DoubleRenderLogic();
			break;
		}
	}

	/// <summary>
	/// Returns true only when no asset error is flagged and both the colour bundle and the
	/// normal-map bundle are loaded.
	/// </summary>
	private bool IsDressAssetOK()
	{
		if (!asseterror && bundle != null && bundle_normal != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the loaded bundles to whichever garment was just fitted, then chooses the next
	/// state. There are four branches: a garment whose type or label contains 连衣裙 or 连体, a garment
	/// where FitData.IsKu is true, any other garment while a coat is present, and a plain top.
	/// </summary>
	private void initDressState()
	{
		// Releases assets that are no longer referenced before the temporary clothW_tem,
		// clothK_tem and clothC_tem objects are destroyed immediately.
		Resources.UnloadUnusedAssets();
		if (clothW_tem != null)
		{
			UnityEngine.Object.DestroyImmediate(clothW_tem);
			clothW_tem = null;
		}
		if (clothK_tem != null)
		{
			UnityEngine.Object.DestroyImmediate(clothK_tem);
			clothK_tem = null;
		}
		if (clothC_tem != null)
		{
			UnityEngine.Object.DestroyImmediate(clothC_tem);
			clothC_tem = null;
		}
		Global.assetState = "assetbundle导入";
		// The non-short-circuit | evaluates all three Contains checks. This same 连衣裙/连体 test
		// recurs throughout the method.
		if ((Global.G_FitData.clothType.Contains("连衣裙") | Global.G_FitData.clothlabel.Contains("连衣裙")) | Global.G_FitData.clothlabel.Contains("连体"))
		{
			if (clothCoat != null)
			{
				Global.cloth_dress = true;
				DestroyKu();
				// Copies the mesh's first UV set into uv2 so that anything reading the second
				// channel gets the same mapping.
				clothwww.GetComponent<MeshFilter>().mesh.uv2 = clothwww.GetComponent<MeshFilter>().mesh.uv;
				clothwww.GetComponent<MeshRenderer>().enabled = true;
				Material dressMaterial = Global.G_FitData.getMaterial("ku");
				if (IsDressAssetOK())
				{
					dressMaterial = assign_TEX_new(dressMaterial, bundle, bundle_normal);
				}
				clothwww.GetComponent<MeshRenderer>().material = dressMaterial;
				if (getIsNeedRender())
				{
					// Saves the top's current vertices in tempCloth and restores the coat's saved
					// coatVerticals. The combine step then starts from the stored shapes, and its
					// returned mesh replaces the top's mesh.
					tempCloth = clothwww.GetComponent<MeshFilter>().mesh.vertices;
					clothCoat.GetComponent<MeshFilter>().mesh.vertices = coatVerticals;
					clothwww.GetComponent<MeshFilter>().mesh = coatINtop_toOne_old(clothCoat.GetComponent<MeshFilter>().mesh, clothwww.GetComponent<MeshFilter>().mesh, 0.01f);
					BodyUIManager.getInstance().toLegLess();
				}
			}
			else
			{
				Global.cloth_dress = true;
				DestroyKu();
				clothwww.GetComponent<MeshRenderer>().enabled = true;
				Material dressMaterial = Global.G_FitData.getMaterial("ku");
				if (IsDressAssetOK())
				{
					dressMaterial = assign_TEX_new(dressMaterial, bundle, bundle_normal);
				}
				clothwww.GetComponent<MeshRenderer>().material = dressMaterial;
				if (getIsNeedRender())
				{
					tempCloth = clothwww.GetComponent<MeshFilter>().mesh.vertices;
				}
			}
		}
		else if (Global.G_FitData.IsKu())
		{
			if ((bool)clothwww)
			{
				cloth_attribute topAttr = clothwww.GetComponent<cloth_attribute>();
				// A bottom is being dressed under a 连衣裙/连体 top, so the top is destroyed. If a coat
				// exists, an inactive clone is kept and IsKS is set, and the IsKS branch below
				// re-dresses that clone later.
				if ((topAttr.clothType.Contains("连衣裙") | topAttr.clothlabel.Contains("连衣裙")) | topAttr.clothlabel.Contains("连体"))
				{
					DestroyWWW();
					if (clothCoat != null)
					{
						IsKS = true;
						clothCoat_temp = UnityEngine.Object.Instantiate(clothCoat);
						clothCoat_temp.SetActive(false);
					}
				}
				else if (IsPreSuitDign && !IsSuitSign)
				{
					DestroyWWW();
				}
				else if (clothCoat == null && getIsNeedRender())
				{
					// No coat is involved, so the top gets back the vertices saved in tempCloth.
					clothwww.GetComponent<MeshFilter>().mesh.vertices = tempCloth;
				}
			}
			cube_ku.GetComponent<MeshRenderer>().enabled = true;
			cube_ku.GetComponent<MeshFilter>().mesh.uv2 = cube_ku.GetComponent<MeshFilter>().mesh.uv;
			Material kuMaterial = Global.G_FitData.getMaterial("ku");
			if (IsDressAssetOK())
			{
				kuMaterial = assign_TEX_new(kuMaterial, bundle, bundle_normal);
			}
			cube_ku.GetComponent<MeshRenderer>().material = kuMaterial;
			// The bottom's vertices are captured when rendering, or the first time tempVerticals
			// is still null. The later bottomINtop step restores from this copy.
			if (getIsNeedRender() | (tempVerticals == null))
			{
				tempVerticals = cube_ku.GetComponent<MeshFilter>().mesh.vertices;
			}
		}
		else if (clothCoat != null)
		{
			cloth_attribute curClothAttr = curCloth.GetComponent<cloth_attribute>();
			// A KS or KSNY garment is dressed onto the coat slot using the "layer2" material. The
			// coat's vertices are saved in coatVerticals before the top is rebuilt against it.
			if (curClothAttr.curTypeFlag == Global.TypeFlags.KS | curClothAttr.curTypeFlag == Global.TypeFlags.KSNY)
			{
				clothCoat.GetComponent<MeshRenderer>().enabled = true;
				clothCoat.GetComponent<MeshFilter>().mesh.uv2 = clothCoat.GetComponent<MeshFilter>().mesh.uv;
				Material coatMaterial = Global.G_FitData.getMaterial("layer2");
				if (IsDressAssetOK())
				{
					coatMaterial = assign_TEX_new(coatMaterial, bundle, bundle_normal);
				}
				clothCoat.GetComponent<MeshRenderer>().material = coatMaterial;
				if (clothCoatCopy != null)
				{
					// A separate Material copy is made so that swapping the shader on
					// clothCoatCopy leaves the coat's own material unchanged.
					clothCoatCopy.GetComponent<MeshRenderer>().material = new Material(coatMaterial);
					clothCoatCopy.GetComponent<MeshRenderer>().material.shader = Shader.Find("Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES_layer2_mask");
				}
				if (getIsNeedRender())
				{
					coatVerticals = clothCoat.GetComponent<MeshFilter>().mesh.vertices;
					clothwww.GetComponent<MeshFilter>().mesh.vertices = tempCloth;
					clothwww.GetComponent<MeshFilter>().mesh = coatINtop_toOne_old(clothCoat.GetComponent<MeshFilter>().mesh, clothwww.GetComponent<MeshFilter>().mesh, 0.01f);
					cloth_attribute topAttr = clothwww.GetComponent<cloth_attribute>();
					if ((topAttr.clothType.Contains("连衣裙") | topAttr.clothlabel.Contains("连衣裙")) | topAttr.clothlabel.Contains("连体"))
					{
						BodyUIManager.getInstance().toLegLess();
					}
				}
			}
			else
			{
				// A non-KS garment while a coat exists is dressed as the top. The top is then
				// recombined with the coat from the coat's saved vertices.
				clothwww.GetComponent<MeshRenderer>().enabled = true;
				clothwww.GetComponent<MeshFilter>().mesh.uv2 = clothwww.GetComponent<MeshFilter>().mesh.uv;
				Material topMaterial = Global.G_FitData.getMaterial(string.Empty);
				if (IsDressAssetOK())
				{
					try
					{
						topMaterial = assign_TEX_new(topMaterial, bundle, bundle_normal);
					}
					catch (Exception ex)
					{
						Debug.LogError("main xxx>>>:" + ex.Message);
					}
				}
				clothwww.GetComponent<MeshRenderer>().material = topMaterial;
				if (getIsNeedRender())
				{
					tempCloth = clothwww.GetComponent<MeshFilter>().mesh.vertices;
					clothCoat.GetComponent<MeshFilter>().mesh.vertices = coatVerticals;
					clothwww.GetComponent<MeshFilter>().mesh = coatINtop_toOne_old(clothCoat.GetComponent<MeshFilter>().mesh, clothwww.GetComponent<MeshFilter>().mesh, 0.01f);
					cloth_attribute topAttr = clothwww.GetComponent<cloth_attribute>();
					if ((topAttr.clothType.Contains("连衣裙") | topAttr.clothlabel.Contains("连衣裙")) | topAttr.clothlabel.Contains("连体"))
					{
						BodyUIManager.getInstance().toLegLess();
					}
				}
			}
		}
		else
		{
			// The existing bottom is removed only when IsPreSuitDign is set and IsSuitSign is not.
			if ((bool)cube_ku && IsPreSuitDign && !IsSuitSign)
			{
				DestroyKu();
			}
			clothwww.GetComponent<MeshRenderer>().enabled = true;
			Material topMaterial = Global.G_FitData.getMaterial(string.Empty);
			if (IsDressAssetOK())
			{
				try
				{
					topMaterial = assign_TEX_new(topMaterial, bundle, bundle_normal);
				}
				catch (Exception ex)
				{
					Debug.LogError("main xxx>>>:" + ex.Message);
				}
			}
			clothwww.GetComponent<MeshRenderer>().material = topMaterial;
			if (getIsNeedRender())
			{
				tempCloth = clothwww.GetComponent<MeshFilter>().mesh.vertices;
			}
		}
		// Runs when a separate top and bottom are both worn. The top's colliders are replaced with
		// a fresh MeshCollider, and the bottom is rebuilt from its saved vertices against the top
		// mesh.
		if ((bool)cube_ku && (bool)clothwww && !Global.cloth_dress)
		{
			UnityEngine.Object.Destroy(clothwww.GetComponent<BoxCollider>());
			UnityEngine.Object.Destroy(clothwww.GetComponent<MeshCollider>());
			clothwww.AddComponent<MeshCollider>();
			if (!Global.G_FitData.IsKu() && getIsNeedRender())
			{
				cube_ku.GetComponent<MeshFilter>().mesh.vertices = tempVerticals;
			}
			if (getIsNeedRender())
			{
				cube_ku.GetComponent<MeshFilter>().mesh = bottomINtop(clothwww.GetComponent<MeshFilter>().mesh, cube_ku.GetComponent<MeshFilter>().mesh, 0.01f);
				// The | operator binds tighter than &&, so both label checks run only when
				// clothCoat exists. A 大衣 or 长衫 coat then adjusts the bottom a second time.
				if (clothCoat != null && clothCoat.GetComponent<cloth_attribute>().clothlabel.Contains("大衣") | clothCoat.GetComponent<cloth_attribute>().clothlabel.Contains("长衫"))
				{
					cube_ku.GetComponent<MeshFilter>().mesh = bottomINcoat(clothCoat.GetComponent<MeshFilter>().mesh, cube_ku.GetComponent<MeshFilter>().mesh, 0.01f);
				}
			}
			// toLegLess is called unless the bottom's label contains 短裤.
			if (!cube_ku.GetComponent<cloth_attribute>().clothlabel.Contains("短裤"))
			{
				BodyUIManager.getInstance().toLegLess();
			}
		}
		// The just-dressed render info is copied into the "previous" slots, body first and then
		// the top, bottom and coat.
		Global.G_preRenderInfo = BodyUIManager.getInstance().getRenderInfo();
		Global.G_preRenderInfo_www = Global.G_curRenderInfo_www;
		Global.G_preRenderInfo_ku = Global.G_cureRenderInfo_ku;
		Global.G_preRenderInfo_coat = Global.G_curRenderInfo_coat;
		List<UsedItemClss> curRenderClassList = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList;
		if (IsSuit)
		{
			IsSuit = false;
			IsChangepose = false;
			// Builds the other half of a suit. Every "_C" and "_K" is stripped from the name, then
			// "_C" is appended, so "A1_K" becomes "A1_C". The kind is set to 1 and loading
			// restarts in LoadObjState.
			GlobalData.clothName = GlobalData.clothName.Replace("_C", string.Empty);
			GlobalData.clothName = GlobalData.clothName.Replace("_K", string.Empty);
			GlobalData.clothName += "_C";
			GlobalData.G_curClothKind = 1;
			Global.G_FitData.clothType = "套装牛仔裤";
			Global.G_FitData.clothName = GlobalData.clothName;
			Global.curMaterial = getMaterialByID(GlobalData.clothName);
			setGlobalState(LoadObjState, string.Empty);
		}
		else if (IsChangepose)
		{
			IsChangepose = false;
			if (Global.G_Cubeku != null)
			{
				setGlobalClothInfo(Global.G_Cubeku);
			}
			else
			{
				setGlobalState(NormalState, string.Empty);
			}
		}
		else if (curRenderClassList.Count > 0)
		{
			// getCanusedItemClss may drop entries from the queue. When it finds nothing usable,
			// the whole queue is cleared and the state returns to normal.
			UsedItemClss canusedItemClss = getCanusedItemClss();
			if (canusedItemClss == null)
			{
				FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.Clear();
				setGlobalState(NormalState, "curUsedItemClss == null");
				return;
			}
			canusedItemClss.usedItem.GetComponent<cloth_attribute>().resetdata();
			canusedItemClss.usedItem.GetComponent<cloth_attribute>().setColorValue(canusedItemClss.colorValue);
			Global.G_FitData = new FitData(canusedItemClss.usedItem.GetComponent<cloth_attribute>().realclothName);
			setGlobalClothInfo(canusedItemClss.usedItem);
			// The chosen item is always at index 0 (see getCanusedItemClss), so RemoveAt(0)
			// dequeues exactly that item.
			FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.RemoveAt(0);
		}
		else if (IsKS)
		{
			// Re-dresses the coat clone saved by the bottom branch. The clone is then destroyed
			// and its coat bundle unloaded while keeping the loaded objects (Unload(false)).
			if (clothCoat_temp != null)
			{
				setGlobalClothInfo(clothCoat_temp);
				IsKS = false;
				UnityEngine.Object.DestroyImmediate(clothCoat_temp);
				clothCoat_temp = null;
				if (bundle_coat != null)
				{
					bundle_coat.Unload(false);
					bundle_coat = null;
				}
			}
		}
		else
		{
			setGlobalState(NormalState, string.Empty);
		}
		// Makes sure every worn garment ends up with a MeshCollider, including garments whose
		// branch did not add one.
		if (clothwww != null && clothwww.GetComponent<MeshCollider>() == null)
		{
			clothwww.AddComponent<MeshCollider>();
		}
		if (cube_ku != null && cube_ku.GetComponent<MeshCollider>() == null)
		{
			cube_ku.AddComponent<MeshCollider>();
		}
		if (clothCoat != null && clothCoat.GetComponent<MeshCollider>() == null)
		{
			clothCoat.AddComponent<MeshCollider>();
		}
		GlobalData.renderisDone = false;
		Global.IsHaveRender = true;
	}

	/// <summary>
	/// Takes the next usable queued garment and dresses it, in the same way as the queue branch of
	/// initDressState. An empty or unusable queue is cleared and the state returns to NormalState.
	/// </summary>
	private void DoubleRenderLogic()
	{
		UsedItemClss canusedItemClss = getCanusedItemClss();
		if (canusedItemClss == null)
		{
			FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.Clear();
			setGlobalState(NormalState, "DoubleRenderLogic");
		}
		else if (JudgeBasketRenderState(canusedItemClss.usedItem) == 0)
		{
			canusedItemClss.usedItem.GetComponent<cloth_attribute>().setColorValue(canusedItemClss.colorValue);
			Global.G_FitData = new FitData(canusedItemClss.usedItem.GetComponent<cloth_attribute>().realclothName);
			setGlobalClothInfo(canusedItemClss.usedItem);
			FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Looks up the garment by name in the current sex's basket list. Any exception is logged, and
	/// the method returns 0.
	/// </summary>
	private int JudgeBasketRenderState(GameObject clothitem)
	{
		try
		{
			for (int i = 0; i < Global.G_ClothBasketListArr[GlobalData.SEX].Count; i++)
			{
				if (Global.G_ClothBasketListArr[GlobalData.SEX][i].selfClothItem.name == clothitem.name)
				{
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("JudgeBasketRenderState>>>e.Message:" + ex.Message);
		}
		return 0;
	}

	/// <summary>
	/// Scans the render queue from its head and removes entries that cannot be dressed now. Every
	/// path either returns or removes entry i and steps back, so any item returned is at index 0.
	/// An unusable last entry is left in place, and null is returned.
	/// </summary>
	private UsedItemClss getCanusedItemClss()
	{
		List<UsedItemClss> curRenderClassList = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList;
		for (int i = 0; i < curRenderClassList.Count; i++)
		{
			cloth_attribute itemAttr = curRenderClassList[i].usedItem.GetComponent<cloth_attribute>();
			// A negative initial limit-size id marks the item as unusable. It is dropped unless it
			// is the last entry.
			if (itemAttr.GetComponent<cloth_attribute>().getInitLimitSizeId() < 0)
			{
				if (i < curRenderClassList.Count - 1)
				{
					FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.Remove(curRenderClassList[i]);
					i--;
					continue;
				}
				return null;
			}
			// With no current FitData there is nothing to check against, so the head item is
			// taken.
			if (Global.G_FitData == null)
			{
				return curRenderClassList[i];
			}
			if ((bool)clothwww)
			{
				cloth_attribute topAttr = clothwww.GetComponent<cloth_attribute>();
				// While a 连衣裙/连体 top is worn, only a KS or KSNY item can go next. Any other item
				// makes the method return null without removing it.
				if ((topAttr.clothType.Contains("连衣裙") | topAttr.clothlabel.Contains("连衣裙")) | topAttr.clothlabel.Contains("连体"))
				{
					if (itemAttr.curTypeFlag == Global.TypeFlags.KS | itemAttr.curTypeFlag == Global.TypeFlags.KSNY)
					{
						return curRenderClassList[i];
					}
					return null;
				}
			}
			// A bottom is dropped from the queue when a bottom (cube_ku) is already worn.
			if (itemAttr.IsKu() && cube_ku != null)
			{
				if (i < curRenderClassList.Count - 1)
				{
					FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.Remove(curRenderClassList[i]);
					i--;
					continue;
				}
				return null;
			}
			// A KS or KSNY item needs IsCanKS to accept the current top. Without a top, the item
			// is taken directly.
			if (itemAttr.curTypeFlag == Global.TypeFlags.KS | itemAttr.curTypeFlag == Global.TypeFlags.KSNY)
			{
				if ((bool)clothwww)
				{
					if (IsCanKS(clothwww.GetComponent<cloth_attribute>()))
					{
						return curRenderClassList[i];
					}
					if (i < curRenderClassList.Count - 1)
					{
						FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.Remove(curRenderClassList[i]);
						i--;
						continue;
					}
					return null;
				}
				return curRenderClassList[i];
			}
			return curRenderClassList[i];
		}
		return null;
	}

	/// <summary>
	/// Returns a new Material copied from Global.curMaterial.
	/// </summary>
	private Material getMaterialByID(string clothname)
	{
		Material result = new Material(Global.curMaterial);
		return result;
	}

	private bool OpenCurtain()
	{
		return true;
	}

	private bool CloseCurtain()
	{
		return true;
	}

	/// <summary>
	/// Loads the normal-map bundle. The folder is the cloth name with "_C" and "_K" removed, so
	/// clothName "A1_K" with G_curCoat "c" gives "A1/A1_Kc_nmap.unity3d", tried from the local
	/// cache before AssetAssetURL.
	/// </summary>
	private IEnumerator DownloadAsset_Normal()
	{
		clear_bundleNomal();
		string id = GlobalData.clothName;
		string folderNmae = GlobalData.clothName;
		folderNmae = folderNmae.Replace("_C", string.Empty);
		folderNmae = folderNmae.Replace("_K", string.Empty);
		string path = Constant.AssetURL + folderNmae + "/" + id + GlobalData.G_curCoat + "_nmap.unity3d";
		string templocalpath = Constant.getLocalTempFoldPath() + folderNmae + "/" + id + GlobalData.G_curCoat + "_nmap.unity3d";
		string folddir = Path.GetDirectoryName(templocalpath);
		if (!FilesHelper.DirectoryIsExists(folddir))
		{
			FilesHelper.CreateDirectory(folddir);
		}
		string curPath = path;
		bool IsNetLoad = false;
		FileInfo t = new FileInfo(templocalpath);
		if (!t.Exists)
		{
			curPath = path;
			IsNetLoad = true;
		}
		else if (t.Exists)
		{
			curPath = "file:///" + templocalpath;
		}
		// When ConstantMgr.IsZS is false, the cache is never read and the download always comes
		// from the network. The result is still written to the cache.
		if (!ConstantMgr.IsZS)
		{
			curPath = path;
			IsNetLoad = true;
		}
		WWW asset = new WWW(curPath);
		yield return asset;
		if (string.IsNullOrEmpty(asset.error))
		{
			bundle_normal = asset.assetBundle;
			if (bundle_normal == null)
			{
				// A null bundle without a WWW error still counts as an asset error for the
				// DressState timeout check.
				asseterror = true;
			}
			else if (asset.isDone && IsNetLoad)
			{
				byte[] bytes = asset.bytes;
				// Only bytes fetched from the network are written back to the local cache path.
				myTools.CreateModelFile(templocalpath, bytes, true);
			}
		}
		else
		{
			asseterror = true;
			Debug.LogError("DownloadAsset_Normal>>>asseterror:" + asset.error + "  curPath:" + curPath);
		}
	}

	private IEnumerator DownloadAsset()
	{
		// Unloads the previous bundle of the same slot (bottom, coat or top) while keeping its
		// loaded objects.
		if (Global.G_FitData != null)
		{
			if (Global.G_FitData.IsKu())
			{
				if (bundle_ku != null)
				{
					bundle_ku.Unload(false);
					bundle_ku = null;
				}
			}
			else if (IsCoatCltoh(Global.G_FitData.G_curCA))
			{
				if (bundle_coat != null)
				{
					bundle_coat.Unload(false);
					bundle_coat = null;
				}
			}
			else if (bundle_www != null)
			{
				bundle_www.Unload(false);
				bundle_www = null;
			}
		}
		clear_bundle();
		Global.assetState = "开始加载assetbundle";
		string id = GlobalData.clothName;
		string folderNmae = GlobalData.clothName;
		folderNmae = folderNmae.Replace("_C", string.Empty);
		folderNmae = folderNmae.Replace("_K", string.Empty);
		// Requires Global.G_FitData and a matching cloth item. The item's selfColorValue selects
		// the colour bundle, for example "A1/A1_Kc_color_3.unity3d".
		string colorvalue = Global.getClothfromClothItemArr(Global.G_FitData.realclothName).GetComponent<cloth_attribute>().selfColorValue;
		string path = Constant.AssetURL + folderNmae + "/" + id + GlobalData.G_curCoat + "_color_" + colorvalue + ".unity3d";
		string templocalpath = Constant.getLocalTempFoldPath() + folderNmae + "/" + id + GlobalData.G_curCoat + "_color_" + colorvalue + ".unity3d";
		string folddir = Path.GetDirectoryName(templocalpath);
		if (!FilesHelper.DirectoryIsExists(folddir))
		{
			FilesHelper.CreateDirectory(folddir);
		}
		string curPath = path;
		bool IsNetLoad = false;
		FileInfo t = new FileInfo(templocalpath);
		if (!t.Exists)
		{
			curPath = path;
			IsNetLoad = true;
		}
		else if (t.Exists)
		{
			curPath = "file:///" + templocalpath;
		}
		if (!ConstantMgr.IsZS)
		{
			curPath = path;
			IsNetLoad = true;
		}
		WWW asset = new WWW(curPath);
		// Exposed as mapWWW so that MainRun can read its download progress.
		mapWWW = asset;
		yield return asset;
		if (string.IsNullOrEmpty(asset.error))
		{
			// The loaded bundle goes into the slot matching the garment kind and is also set as
			// bundle, which IsDressAssetOK and the texture assignment read.
			if (Global.G_FitData != null)
			{
				if (Global.G_FitData.IsKu())
				{
					bundle_ku = asset.assetBundle;
					bundle = bundle_ku;
				}
				else if (IsCoatCltoh(Global.G_FitData.G_curCA))
				{
					bundle_coat = asset.assetBundle;
					bundle = bundle_coat;
				}
				else
				{
					bundle_www = asset.assetBundle;
					bundle = bundle_www;
				}
				Global.assetState = "加载assetBundle完成！！！";
				if (bundle == null)
				{
					asseterror = true;
				}
				else if (asset.isDone && IsNetLoad)
				{
					byte[] bytes = asset.bytes;
					myTools.CreateModelFile(templocalpath, bytes, true);
				}
			}
			else
			{
				asseterror = true;
			}
		}
		else
		{
			Global.assetError = asset.error;
			asseterror = true;
			Debug.LogError("DownloadAsset>>>id:" + id + "asset.error" + asset.error + "  path:" + path);
		}
	}

	/// <summary>
	/// Fills _myMaterial from the bundles and returns the same instance. The front colour texture
	/// is named "&lt;cloth&gt;&lt;coat&gt;_color_&lt;value&gt;" and the back one "_color_b_". The
	/// back texture falls back to the front one, and a missing front texture clears both slots.
	/// </summary>
	private Material assign_TEX_new(Material _myMaterial, AssetBundle bundle, AssetBundle bundlenormal = null)
	{
		if (Global.G_preclothName != GlobalData.clothName)
		{
			Global.G_preclothName = GlobalData.clothName;
		}
		diffTexture_ = null;
		backTexture_ = null;
		normalTexture = null;
		backnormalTexture = null;
		occTexture_ = null;
		string clothName = GlobalData.clothName;
		string selfColorValue = Global.getClothfromClothItemArr(Global.G_FitData.realclothName).GetComponent<cloth_attribute>().selfColorValue;
		string assetName = clothName + GlobalData.G_curCoat + "_color_" + selfColorValue;
		string backAssetName = clothName + GlobalData.G_curCoat + "_color_b_" + selfColorValue;
		_myMaterial.color = Color.white;
		// Tints the back side a light grey of 0.94 while the front colour stays white.
		_myMaterial.SetColor("_ColorBack", new Vector4(0.94f, 0.94f, 0.94f, 1f));
		// The if test relies on Unity's Object-to-bool conversion, so a missing asset gives false
		// and leaves the texture null.
		if (bundle.LoadAsset(assetName))
		{
			diffTexture_ = (Texture)bundle.LoadAsset(assetName);
		}
		if (diffTexture_ != null)
		{
			_myMaterial.SetTexture("_MainTex", diffTexture_);
			if (bundle.LoadAsset(backAssetName))
			{
				backTexture_ = (Texture)bundle.LoadAsset(backAssetName);
				_myMaterial.SetTexture("_MainTexBack", backTexture_);
			}
			else
			{
				_myMaterial.SetTexture("_MainTexBack", diffTexture_);
			}
		}
		else
		{
			_myMaterial.SetTexture("_MainTex", null);
			_myMaterial.SetTexture("_MainTexBack", null);
		}
		// Normal maps are applied only when a normal bundle is given. A missing back normal map is
		// cleared, not replaced by the front one.
		if (bundlenormal != null)
		{
			string normalAssetName = clothName + GlobalData.G_curCoat + "_nmap";
			string backNormalAssetName = clothName + GlobalData.G_curCoat + "_nmap_b";
			if (bundlenormal.LoadAsset(normalAssetName))
			{
				normalTexture = (Texture)bundlenormal.LoadAsset(normalAssetName);
			}
			if (normalTexture != null)
			{
				_myMaterial.SetTexture("_BumpMap", normalTexture);
				if (bundlenormal.LoadAsset(backNormalAssetName))
				{
					backnormalTexture = (Texture)bundlenormal.LoadAsset(backNormalAssetName);
					_myMaterial.SetTexture("_BumpMapBack", backnormalTexture);
				}
				else
				{
					_myMaterial.SetTexture("_BumpMapBack", null);
				}
			}
			else
			{
				_myMaterial.SetTexture("_BumpMap", null);
				_myMaterial.SetTexture("_BumpMapBack", null);
			}
		}
		return _myMaterial;
	}
}
