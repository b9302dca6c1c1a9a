using UnityEngine;
using LitJson;
using System.Security.Cryptography;
using MyServerData;


public class setYSMgr : MonoBehaviour
{
    public GameObject ysPanel;
    public UIScrollView scrollView;
    public UIScrollView scrollView2;
    public bool IsOnlyYS = false;
    void Start()
    {
    }

    void Update()
    {
    }

    public void toShow(bool isys=false)
    {
        IsOnlyYS = isys;
        ysPanel.SetActive(IsOnlyYS);
        gameObject.SetActive(true);
        scrollView.ResetPosition();
    }

    public void ysBtn_OnClick()
    {
        ysPanel.SetActive(true);
        scrollView2.ResetPosition();
    }

    public void ysbackBtn_OnClick()
    {
        if (IsOnlyYS)
        {
            ysPanel.SetActive(false);
            gameObject.SetActive(false);
        }
        else
        {
            ysPanel.SetActive(false);
        }
    }

}
