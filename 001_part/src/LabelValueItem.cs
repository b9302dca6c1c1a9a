/*
 * Edits one numeric field through a UIInput, keeping it at or above minLimit and, when maxLimit is
 * nonzero, at or below maxLimit. submit clamps typed text, and the two buttons step the value by
 * one.
 */
using UnityEngine;

public class LabelValueItem : MonoBehaviour {
	public UIInput valueInput;
	public float minLimit = 0;
	public float maxLimit = 0;//set 0 for no limit
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void submit()
	{
		try{
			float value = float.Parse(valueInput.value);
			// With maxLimit 0 only the lower bound applies: with a minimum of 35, a typed 30
			// becomes 35 and a typed 500 stays 500.
			value = maxLimit!=0f ? Mathf.Clamp(value,minLimit,maxLimit) : Mathf.Max(value,minLimit);
			valueInput.value = value.ToString();
		}
		catch(System.Exception ex)
		{
			// Text that float.Parse rejects is left in the field as typed, and a toast is shown.
			FindObjMgr.getConstantMgr()._toastMgr.toShow("无效数据！",-300f,2f,640,70);
			Debug.LogError("submit>>>e.Message:"+ex.Message);
		}
	}
	public void subbtn_OnClick()
	{
		try{
			float value = float.Parse(valueInput.value);
			// A value just above minLimit stops at it, for example 35.5 becomes 35 with a minimum of 35.
			if(value>minLimit)
			{
				value = Mathf.Max(value-1,minLimit);
				valueInput.value = value.ToString();
			}
			else
			{
				FindObjMgr.getConstantMgr()._toastMgr.toShow("已到最小限制！",-300f,2f,640,70);
			}
		}
		catch(System.Exception ex)
		{
			
			Debug.LogError("submit>>>e.Message:"+ex.Message);
		}
	}
	public void addbtn_OnClick()
	{
		try{
			float value = float.Parse(valueInput.value);
			// At or above maxLimit the value is still written back, reformatted but unchanged.
			if(maxLimit!=0f)
			{
				if(value<maxLimit)
				{
					value = Mathf.Clamp(value+1,minLimit,maxLimit);
	
				}
				else
				{
					FindObjMgr.getConstantMgr()._toastMgr.toShow("已到最大限制！",-300f,2f,640,70);
				}
			}
			else
			{
					value+=1;
			}
			valueInput.value = value.ToString();
		}
		catch(System.Exception ex)
		{
			
			Debug.LogError("submit>>>e.Message:"+ex.Message);
		}
	}



}
