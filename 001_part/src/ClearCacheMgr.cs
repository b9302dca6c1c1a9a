/*
 * Deletes asset-bundle files in persistentDataPath that have not been accessed for over 30 days,
 * then shows a countdown label from 100 down to 0 and hides itself. cacheBtn_OnClick deletes first
 * and then calls toShow. Update lowers curVale each frame until the next step would reach zero,
 * and toClose then resets it to 1.
 */
using System;
using UnityEngine;

public class ClearCacheMgr : MonoBehaviour
{
	public UILabel LabelValue;

	private float curVale = 1f;

	private void Start()
	{
	}

	private void Update()
	{
		UpdateSpritefillAmount();
	}

	public void toShow()
	{
		curVale = 1f;
		LabelValue.text = "100";
		base.gameObject.SetActive(true);
	}

	public void toClose()
	{
		curVale = 1f;
		LabelValue.text = "100";
		base.gameObject.SetActive(false);
	}

	private void UpdateSpritefillAmount()
	{
		// Random.Range with ints excludes the maximum, so the factor is 1 to 3. At 60 fps a step
		// is about 0.017–0.05, so the countdown lasts roughly 0.33–1 second.
		float step = Time.deltaTime * (float)UnityEngine.Random.Range(1, 4);
		if (curVale - step > 0f)
		{
			curVale -= step;
		}
		else
		{
			toClose();
		}
		// Also runs after toClose, where the reset value 1 writes "100".
		LabelValue.text = (int)(curVale * 100f) + string.Empty;
	}

	private void CachePanelShow()
	{
		base.gameObject.SetActive(true);
	}

	private void CachePanelClose()
	{
		base.gameObject.SetActive(false);
	}

	public void cacheBtn_OnClick()
	{
		DelelFileByDurTime();
		toShow();
	}

	public void DelelFileByDurTime()
	{
		try
		{
			Debug.LogError("DelelFileByDurTime>>>>>>");
			int maxDays = 30;
			DateTime now = DateTime.Now;
			// Only files directly in the folder are scanned, and only names containing "unity3d"
			// or "assetbundle" are considered.
			string[] files = System.IO.Directory.GetFiles(Application.persistentDataPath);
			foreach (string filePath in files)
			{
				if (filePath.Contains("unity3d") | filePath.Contains("assetbundle"))
				{
					DateTime lastAccessTime = System.IO.File.GetLastAccessTime(filePath);
					// Compares whole days, so a file exactly 30 days unused is kept. The absolute
					// value also catches access times more than 30 days in the future.
					if (Mathf.Abs((now - lastAccessTime).Days) > maxDays)
					{
						Debug.LogError("fileName2:" + filePath);
						// The attributes are reset to Normal before deleting so that read-only
						// files can be removed. Any exception stops the remaining files silently.
						System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.Normal);
						System.IO.File.Delete(filePath);
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}
}
