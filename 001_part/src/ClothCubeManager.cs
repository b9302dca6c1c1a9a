using UnityEngine;

/// <summary>
/// On a worn cloth's mesh: the basket strip item of that cloth, whose size button shows while the
/// cloth is worn and hides when it is taken off.
/// </summary>
public class ClothCubeManager : MonoBehaviour
{
    public GameObject BasketItemButton;

    void OnDestroy()
    {
        if (BasketItemButton != null)
        {
            BasketItemButton.transform.Find("SizeBtn").gameObject.SetActive(false);
        }
    }
}
