using UnityEngine;
using LitJson;
using System.Security.Cryptography;
using MyServerData;


public class YS3Mgr : MonoBehaviour
{
    public int flg;
    public GameObject ysPanel;
    void Start()
    {
    }

    void Update()
    {
    }



    public void toShow(int _flg)
    {
        flg = _flg;
        ysPanel.SetActive(false);
        gameObject.SetActive(true);
    }

    public void Loginregister_OnClick()
    {
    }

    public void ok_OnClick()
    {
        gameObject.SetActive(false);

    }

    public void cancel_OnClick()
    {
        gameObject.SetActive(false);
        Application.Quit();
    }

    public void ToggleBtn_OnClick()
    {
       
    }

    public void ysBtn_OnClick()
    {
        ysPanel.SetActive(true);
    }

    public void ysbackbtn_OnClick()
    {
        ysPanel.SetActive(false);
    }

    public void toClose()
    {
        flg = 0;
        ysPanel.SetActive(false);
        gameObject.SetActive(false);
    }

}
