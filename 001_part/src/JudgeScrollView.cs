/*
 * PannelReset moves the clipped scroll panel back to the origin and zeroes its clip offset.
 */
using UnityEngine;

public class JudgeScrollView : MonoBehaviour {
    public UIPanel scrollPanel;

    // Use this for initialization
    void Start () {
	
	}

    public void PannelReset()
    {
        scrollPanel.transform.localPosition = new Vector3(0, 0, 0);
        scrollPanel.clipOffset = new Vector2(0, 0);
    }
}
