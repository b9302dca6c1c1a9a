using UnityEngine;

/// <summary>
/// On the model camera: stays distance in front of the target (the follow cube), height above it,
/// facing it along +z, easing there by damping per second. Pinching changes distance.
/// </summary>
public class SmoothFollow_torneno : MonoBehaviour
{
    public Transform target;
    public float distance = 3f;
    public float height = 0f;
    public float damping = 5f;

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Vector3 wantedPosition = target.position + new Vector3(0f, height, -distance);
        transform.position = Vector3.Lerp(transform.position, wantedPosition, Mathf.Clamp01(damping * Time.deltaTime));
    }
}
