/*
 * Category button for one largeClass. init stores the category and shows its cateName. A click
 * asks the TypeOnClick on the main ClothTypeBtn to build that category's subclasses, and
 * setBeSelect toggles the highlight sprite with a red or grey label.
 */
using UnityEngine;

public class largeClassItemSelf : MonoBehaviour
{
    public GameObject SpriteSelect;
    public UILabel viewLabel;
    public largeClass curlargeClass;

    void Start() {

    }

    void Update() {
    
    }

    public void init(largeClass _largeClass) {
        curlargeClass = _largeClass;
        viewLabel.text = _largeClass.cateName;
    }

    #region 鼠标事件

    /// <summary>
    /// 鼠标单击的方法
    /// </summary>
    void OnClick() {
        // A button that was never given a category through init ignores clicks.
        if (curlargeClass == null) {
            return;
        }
        FindObjMgr.getMain().ClothTypeBtn.GetComponent<TypeOnClick>().creatsmallClass(curlargeClass);
    }
    #endregion

    public void setBeSelect(bool isSelect) {
        SpriteSelect.SetActive(isSelect);
        viewLabel.color = isSelect ? myTools.getColor255To1(new Color(255, 0, 0, 255)) : myTools.getColor255To1(new Color(85, 85, 85, 255));
    }
}
