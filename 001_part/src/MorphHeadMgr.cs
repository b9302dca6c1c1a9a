using UnityEngine;

/// <summary>
/// 面部形体管理: the face-shape holder ConstantMgr keeps in its scene; the face screens do their own
/// work.
/// </summary>
public class MorphHeadMgr : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
