/*
 * Debug overlay that copies the static strings ERROR1 to ERROR3 onto three labels every frame;
 * other code, such as ConstantMgr.OnApplicationPause, overwrites those strings.
 */
using UnityEngine;
public class DebugMgr : MonoBehaviour {


    public static string ERROR1 = "ERROR1";
    public static string ERROR2 = "ERROR2";
    public static string ERROR3 = "ERROR3";
    public static string TouchState = "None";

    public Transform ModelRoot;
    public Camera ModelCamera;
    public Camera BGCamera;
    public UILabel label_1;
    public UILabel label_2;
	// Use this for initialization
	void Start () {
	
	}
	
    public UILabel label_3;
	// Update is called once per frame
	void Update () {
        label_1.GetComponent<UILabel>().text = "ERROR1:"+ERROR1;
        label_2.GetComponent<UILabel>().text = "ERROR2:" + ERROR2;
        label_3.GetComponent<UILabel>().text = "ERROR3:" + ERROR3;
	}

    Material aa;
    /// <summary>
    /// Hides the overlay; while the object is inactive Update does not run, so the labels stay
    /// frozen until it is shown again.
    /// </summary>
    public void updateBtn_click()
    {
        this.gameObject.SetActive(false);
    }
}
