using UnityEngine;

/// <summary>
/// The mask in front of the model: it keeps facing its target (the model camera), rises and falls
/// with the model's height, and is hidden while the model is shown in AR.
/// </summary>
public class maskLookAt : MonoBehaviour
{
    public Transform lookTarget;
    /// <summary>
    /// The height, in cm, that the mask's placed position belongs to.
    /// </summary>
    public float initHeight = 170f;
    Vector3 initLocalPos;

    void Awake()
    {
        initLocalPos = transform.localPosition;
    }

    void LateUpdate()
    {
        if (lookTarget != null)
        {
            // Turned about y towards the target, then tilted up or down to it.
            Vector3 dir = lookTarget.position - transform.position;
            float flat = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
            transform.rotation = Quaternion.Euler(-Mathf.Atan2(dir.y, flat) * Mathf.Rad2Deg, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0f);
        }
    }

    public void updatePosbyBody()
    {
        transform.localPosition = new Vector3(initLocalPos.x, initLocalPos.y * GlobalData.G_Height / initHeight, initLocalPos.z);
    }

    public void toAR()
    {
        gameObject.SetActive(false);
    }

    public void ARBack()
    {
        gameObject.SetActive(true);
        updatePosbyBody();
    }
}
