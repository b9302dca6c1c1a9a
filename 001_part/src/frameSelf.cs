using UnityEngine;

/// <summary>
/// The 360-degree view of an outfit card: one of the outfit's frames, shown over the card's
/// thumbnail; matchItemSelf turns it frame by frame, and a drag turns it while it is up.
/// </summary>
public class frameSelf : MonoBehaviour
{
    public UITexture frameTexture;
    public matchItemSelf _matchItemSelf;

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow(Texture _tex, matchItemSelf _tempmatchItemSelf)
    {
        _matchItemSelf = _tempmatchItemSelf;
        gameObject.SetActive(true);
        mainMgr.IsCanRotate = true;
        updateFrameTex(_tex);
    }

    public void updateFrameTex(Texture _tex)
    {
        frameTexture.mainTexture = _tex;
    }

    /// <summary>
    /// The frames belong to the card's loader, so only the reference is dropped.
    /// </summary>
    public void toClose()
    {
        frameTexture.mainTexture = null;
        gameObject.SetActive(false);
        mainMgr.IsCanRotate = false;
    }
}
