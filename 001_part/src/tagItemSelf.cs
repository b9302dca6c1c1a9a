/*
 * Shows the active search tag as a label sized to its text, with a close button that clears the
 * tag search and hides the tag.
 */
using UnityEngine;

public class tagItemSelf : MonoBehaviour
{
    public UILabel tagLabel;

    public string curTag = string.Empty;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void toInit(string _tag)
    {
        curTag = _tag;
        tagLabel.text = curTag;
        // The label width is its printed width plus 20, and the item moves right by half of that
        // width plus 100. Text 80 wide gives width 100 and x = 100.
        int charnum = (int)tagLabel.printedSize.x + 20;
        tagLabel.width = charnum;

        float middle = (charnum + 100) / 2f;
        this.transform.localPosition = new Vector3(middle, 0, 0);
    }

    public void XbtnClick()
    {
        // Searches again with both tag strings empty, then closes the tag.
        FindObjMgr.getConstantMgr()._GoodsMgr.toSearchByTags(string.Empty, string.Empty, true);
        FindObjMgr.getConstantMgr()._GoodsMgr.toCloseTag(false);
    }
}
