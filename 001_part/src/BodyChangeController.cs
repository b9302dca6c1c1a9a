using UnityEngine;

/// <summary>
/// Has only an empty Start, so it adds no behaviour to its GameObject.
/// </summary>
public class BodyChangeController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
}
