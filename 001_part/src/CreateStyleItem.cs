/*
 * Toggles a style menu. The first OnClick builds one StyleItemPref per menu name of the current
 * gender, stacked 80 units apart from y -36, and turns DirObj to -90 degrees. The next click
 * destroys them, unloads unused assets and turns DirObj back.
 */
using UnityEngine;
//风格
public class CreateStyleItem : MonoBehaviour
{
    public GameObject StyleItemPref;
    public Transform StyleRoot;
    public GameObject DirObj;
    /// <summary>
    /// Tracks whether the list is built, so clicks alternate between building and clearing.
    /// </summary>
    bool IsOpen = false;
    // Use this for initialization
    void Start()
    {
    }
    private void OnClick()
    {
        if (!IsOpen)
        {
            IsOpen = true;
            creatClothMenu();
        }
        else
        {
            IsOpen = false;
            clearTyeItem();
        }
    }
    public void clearTyeItem()
    {
        myTools.DestroyChildFromParent(StyleRoot);
        Resources.UnloadUnusedAssets();
        DirObj.transform.localEulerAngles = new Vector3(0, 0, 0);
    }
    private void creatClothMenu()
    {
       
        for (int i = 0; i < Global.G_menu_name[GlobalData.SEX].Count; i++)
        {
            GameObject obj = Instantiate(StyleItemPref) as GameObject;
            obj.transform.parent = StyleRoot;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = new Vector3(50, -36 - i * 80, 0);
        }
        DirObj.transform.localEulerAngles = new Vector3(0, 0, -90);

    }
}
