/*
 * Shows basket goods as a sliding list. toShow activates the panel, builds one row per item and
 * plays TweenPosition forward, and toClose plays it in reverse. TweenPosition_OnFinish then hides
 * the panel and destroys the rows only when the panel has ended below y -1000, which leaves the
 * forward play's result untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyMgr : MonoBehaviour
{
	public UISprite BuyHeightAdjust;

	public Transform Root;

	public GameObject buyItempref;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void setScale(int H, float scale = 1f)
	{
		base.transform.localScale = new Vector3(scale, scale, scale);
		// The scale and the BuyHeightAdjust height are set together by the caller.
		BuyHeightAdjust.height = H;
	}

	public void toShow(List<goodsItemData> buybasketDataList)
	{
		base.gameObject.SetActive(true);
		generatebuyItem(buybasketDataList);
		GetComponent<TweenPosition>().PlayForward();
	}

	public void toClose()
	{
		// The body manager may hold main's model (the older home opened over the tabs); the buy panel turns mainMgr's.
		BodyUIManager.getInstance().onModel(FindObjMgr.getMainMgr().Doll, BodyUIManager.getInstance().toRoateFront);
		GetComponent<TweenPosition>().PlayReverse();
		Resources.UnloadUnusedAssets();
	}

	public void TweenPosition_OnFinish()
	{
		// A y below -1000 is taken as the hidden end of the tween. Any other finish keeps the
		// panel active.
		if (base.transform.localPosition.y < -1000f)
		{
			base.gameObject.SetActive(false);
			clearbuyItems();
			Resources.UnloadUnusedAssets();
		}
		else
		{
		}
	}

	public void clearbuyItems()
	{
		myTools.DestroyChildFromParent(Root);
	}

	public void generatebuyItem(List<goodsItemData> _basketDataList)
	{
		// Clearing first lets repeated toShow calls rebuild rather than duplicate the rows.
		clearbuyItems();
		int lastIndex = 0;
		for (int i = 0; i < _basketDataList.Count; i++)
		{
			lastIndex = i;
			GameObject buyItem = UnityEngine.Object.Instantiate(buyItempref);
			buyItem.transform.parent = Root;
			buyItem.transform.localScale = new Vector3(1f, 1f, 1f);
			// Item i sits at y = -280 × i, so the third item is at -560.
			buyItem.transform.localPosition = new Vector3(0f, 0f - (float)i * 280f, 0f);
			buyItem.GetComponent<buyItemSelf>().toInit(_basketDataList[i], i);
		}
	}

	public void backBtn_OnClick()
	{
		toClose();
	}
}
