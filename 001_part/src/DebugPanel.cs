/*
 * Debug overlay that, every frame, writes the static ERROR1 and ERROR3 strings and
 * GlobalData.Error into three labels, so any code can show a message just by assigning one of
 * those fields.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour {
    public static string ERROR1 = "ERROR1";
    public static string ERROR2 = "ERROR2";
    public static string ERROR3 = "ERROR3";
    public static string TouchState = "None";

    public UILabel label_1;
    public UILabel label_2;
    public UILabel label_3;
   
    public Object ggg;

    Material aa;

    // Use this for initialization
    void Start () {
       
	}
	
	// Update is called once per frame
	void Update () {
        label_1.GetComponent<UILabel>().text = "ERROR1:" + ERROR1;
        label_2.GetComponent<UILabel>().text = "GlobalData.Error:" + GlobalData.Error;
        label_3.GetComponent<UILabel>().text = "ERROR3:" + ERROR3;
    }

}
