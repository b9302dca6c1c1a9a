/*
 * Turns the AR panel on and off by enabling the surface tracker frame filter together with the
 * panel object. The Start button is visible only while the filter is off, and the Stop button only
 * while it is on.
 */
using UnityEngine;
using System.Collections;
using easyar;

public class EasyARMgr : MonoBehaviour {

    public Transform ARModelRoot;
    public GameObject StartBtn;
    public GameObject StopBtn;

    public SurfaceTrackerFrameFilter _SurfaceTrackerFrameFilter;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void toShow() {
        _SurfaceTrackerFrameFilter.enabled = true;

        StartBtn.SetActive(false);
        StopBtn.SetActive(true);

        this.gameObject.SetActive(true);
    }

    public void toclose() {
        this.gameObject.SetActive(false);
        _SurfaceTrackerFrameFilter.enabled = false;

        StartBtn.SetActive(true);
        StopBtn.SetActive(false);
    }

    public void resetBtn_click()
    {
        toReset();
    }

    public void toReset()
    {
        StartCoroutine(reset());
    }

    /// <summary>
    /// Disables the filter, waits 0.1 s and enables it again, so the filter goes through a full
    /// off/on cycle; the buttons end in the tracking-on state.
    /// </summary>
    IEnumerator reset()
    {
        _SurfaceTrackerFrameFilter.enabled = false;

        yield return new WaitForSeconds(0.1f);

        _SurfaceTrackerFrameFilter.enabled = true;

        StartBtn.SetActive(false);
        StopBtn.SetActive(true);
    }
}
