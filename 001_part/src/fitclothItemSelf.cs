using UnityEngine;

/// <summary>
/// Carried by each garment FittingMgr has put on the model: which garment it is, in which colour
/// and size.
/// </summary>
public class fitclothItemSelf : MonoBehaviour
{
    public FitInfo _fitInfo;

    void Start()
    {

    }

    void Update()
    {

    }
}
