using UnityEngine;

/// <summary>
/// The bookmarked outfits of the current sex as thumbnails (MatchCollectItem), three to a row. A
/// thumbnail opens its outfit and hides the panel; toFalse clears it when that outfit is left.
/// </summary>
public class setMatchCollectPanel : MonoBehaviour
{
    public GameObject CollectItemPref;
    public Transform CollectRoot;

    public void toShow()
    {
        myTools.DestroyChildFromParent(CollectRoot);
        for (int i = 0; i < Global.MatchItemAll[GlobalData.SEX, 1].Count; i++)
        {
            GameObject obj = Instantiate(CollectItemPref) as GameObject;
            obj.transform.parent = CollectRoot;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3((i % 3) * 250, -(i / 3) * 380, 0);
            obj.GetComponent<MatchCollectItem>().matchItem = Global.MatchItemAll[GlobalData.SEX, 1][i];
        }
        this.gameObject.SetActive(true);
    }

    public void toFalse()
    {
        myTools.DestroyChildFromParent(CollectRoot);
        this.gameObject.SetActive(false);
    }
}
