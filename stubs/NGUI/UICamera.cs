// Stand-in for NGUI's UICamera: no touch ray-casting; a tap on a control is UICamera.Click, which sends it the OnClick message.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>A tap on go: its components get OnClick (UIEventListener.onClick and UIButton.onClick run from there). Inactive controls take no taps.</summary>
    public static void Click(GameObject go)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
