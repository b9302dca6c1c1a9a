using UnityEngine;

/// <summary>
/// android 照片压缩: the photo helper ConstantMgr keeps in its scene; nothing calls it.
/// </summary>
public class AndroidPhoto : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
