using UnityEngine;

/// <summary>
/// On the outfit's model in the 3D view: the pose it stands in and the face map of its head.
/// </summary>
public class MatchHumanMgr : MonoBehaviour
{
    public SkinnedMeshRenderer headRenderer;

    public string curPose = string.Empty;
    public int curSex;
    public Texture2D curHeadTex;

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow(string pose, int sex, Texture2D headTex)
    {
        curPose = pose;
        curSex = sex;
        curHeadTex = headTex;
        Material headMaterial = headRenderer.material;
        if (headMaterial != null)
        {
            headMaterial.mainTexture = headTex;
        }
    }
}
