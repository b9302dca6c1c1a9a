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
		// Drops by deltaTime times 1 to 3 each frame, since the int Range excludes its max. Going
		// from 100 to 0 takes about a third of a second to one second.
		float num = Time.deltaTime * (float)UnityEngine.Random.Range(1, 4);
		if (curVale - num > 0f)
		{
			curVale -= num;
		}
		else
		{
			// Closing also resets the value to 1, so the label then shows 100.
			toClose();
		}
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

	/// <summary>
	/// Deletes only top-level files under persistentDataPath whose name contains "unity3d" or
	/// "assetbundle" and that were last accessed more than 30 days ago. Any exception silently ends
	/// the loop.
	/// </summary>
	public void DelelFileByDurTime()
	{
		try
		{
			Debug.LogError("DelelFileByDurTime>>>>>>");
			int num = 30;
			DateTime now = DateTime.Now;
			string[] files = System.IO.Directory.GetFiles(Application.persistentDataPath);
			foreach (string text in files)
			{
				if (text.Contains("unity3d") | text.Contains("assetbundle"))
				{
					DateTime lastAccessTime = System.IO.File.GetLastAccessTime(text);
					if (Mathf.Abs((now - lastAccessTime).Days) > num)
					{
						Debug.LogError("fileName2:" + text);
						// Clearing attributes lets read-only files be deleted.
						System.IO.File.SetAttributes(text, System.IO.FileAttributes.Normal);
						System.IO.File.Delete(text);
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}
}
