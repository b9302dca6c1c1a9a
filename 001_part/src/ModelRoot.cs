using UnityEngine;

/// <summary>
/// On a model: its body mesh and the body mesh that carries the face texture.
/// </summary>
public class ModelRoot : MonoBehaviour
{
    public GameObject MainBody;
    public GameObject MainBody_new;
}
