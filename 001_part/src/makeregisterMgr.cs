using UnityEngine;

/// <summary>
/// Holds no fields or logic; attaching it adds no behaviour.
/// </summary>
public class makeregisterMgr : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
 
}
