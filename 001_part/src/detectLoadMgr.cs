using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The waiting panel while a photo is measured. startDelay gives the measuring overTime seconds;
/// if the panel is still up then, it closes and _detectLoadCallback hears "timeout".
/// </summary>
public class detectLoadMgr : MonoBehaviour
{
    public Action<string> _detectLoadCallback;
    public float overTime = 20f;

    public void toShow()
    {
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        StopAllCoroutines();
        this.gameObject.SetActive(false);
    }

    public void startDelay()
    {
        StopAllCoroutines();
        StartCoroutine(delayTimeOut());
    }

    IEnumerator delayTimeOut()
    {
        yield return new WaitForSeconds(overTime);
        toClose();
        if (_detectLoadCallback != null)
        {
            _detectLoadCallback("timeout");
        }
    }
}
