using UnityEngine;

public class SettingOnClick : MonoBehaviour
{
    // index 0:Setting_OnClick; 1:BJ_OnClick; 2:YinShi_OnClick; 3:OpenHelpUrl; 5:CancelLogin_OnClick
    public int index;
    public GameObject SettingItem;
    public GameObject BGPanel;
    public GameObject YinShiPanel;
    public GameObject setPanel;
    public GameObject LoginPanel;

    
    void Start()
    {

    }

    void OnClick()
    {
        switch (index)
        {
            case 0:
                Setting_OnClick();
                break;
            case 1:
                BJ_OnClick();
                break;
            case 2:
                YinShi_OnClick();
                break;
            case 3:
                OpenHelpUrl();
                break;
            case 5:
                CancelLogin_OnClick();
                break;
        }
    }

    //设置按钮点击
    void Setting_OnClick()
    {
        if (BGPanel.activeSelf)
        {
            BGPanel.SetActive(false);
        }
        else
        {
            if (!SettingItem.activeSelf)
            {
                SettingItem.SetActive(true);
            }
            else
            {
                SettingItem.SetActive(false);
            }
        }
    }

    //背景按钮点击
    void BJ_OnClick()
    {
        BGPanel.SetActive(true);
    }

    //隐私按钮点击
    void YinShi_OnClick()
    {
        YinShiPanel.GetComponent<setYSMgr>().toShow(false);
    }

    //帮助 咨询按钮点击
    void OpenHelpUrl()
    {
    }

    //退出登录点击
    void CancelLogin_OnClick()
    {
        LoginPanel.GetComponent<LoginMgr>().toShow(false, -1);
        setPanel.SetActive(false);
        UserInfo.clearUserInfo();
    }
}
