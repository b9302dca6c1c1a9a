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
        // The same cloth dressed again (another size) is worn by a new mesh of the same item, and
        // its button stays.
        main m = FindObjMgr.getMain();
        foreach (GameObject worn in new GameObject[] { m.getclothwww(), m.getcube_ku(), m.getclothCoat() })
        {
            if (worn != null && worn != gameObject && worn.GetComponent<ClothCubeManager>().BasketItemButton == BasketItemButton)
            {
                return;
            }
        }
        if (BasketItemButton != null)
        {
            BasketItemButton.transform.Find("SizeBtn").gameObject.SetActive(false);
        }
    }
}
