/*
 * A loading overlay whose label shows the passed message, or a fixed default text when toShow gets
 * none; updateContent changes the text, and toClose hides it.
 */
using UnityEngine;

public class LoadMgr : MonoBehaviour
{
    public UILabel contentLabel;

    void Start()
    {

    }

    void Update()
    {
    }



    public void toShow(string msg = "")
    {
        if (msg == string.Empty)
        {
            contentLabel.text = "加载中...";
        }
        else
        {
            contentLabel.text = msg;
        }

        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
    }

    public void  updateContent(string msg = "")
    {
        contentLabel.text = msg;
    }

}
