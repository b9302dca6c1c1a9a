using UnityEngine;

/// <summary>
/// The AR scene: the model is put under ModelRoot, and the AR interface (UIRoot_AR, with its start
/// button) shows while the scene lives.
/// </summary>
public class ARManager : MonoBehaviour
{
    public GameObject UIRoot_AR;
    public GameObject StartBtn;
    public GameObject ModelRoot;

    void Update()
    {
        if (UIRoot_AR != null && !UIRoot_AR.activeSelf)
        {
            UIRoot_AR.SetActive(true);
        }
    }

    void OnDestroy()
    {
        if (UIRoot_AR != null)
        {
            UIRoot_AR.SetActive(false);
        }
    }
}
