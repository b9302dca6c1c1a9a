using UnityEngine;

/// <summary>
/// The share platforms, started once the user has agreed to sharing ("sharetip"); ShareMgr's
/// panel offers them.
/// </summary>
public class ShareDemo : MonoBehaviour
{
    public bool IsInit = false;

    void Start()
    {

    }

    void Update()
    {

    }

    public void toInit()
    {
        if (IsInit)
        {
            return;
        }
        IsInit = true;
        Debug.Log("ShareDemo>toInit>>>");
    }
}
