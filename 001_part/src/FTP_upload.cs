using UnityEngine;

/// <summary>
/// Holds no behaviour; attaching it does nothing beyond Start being called.
/// </summary>
public class FTP_upload : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }
}
