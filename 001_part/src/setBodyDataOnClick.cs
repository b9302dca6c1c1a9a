using MyServerData;
using UnityEngine;

public class setBodyDataOnClick : MonoBehaviour
{
    string[,] BodyData_old = {
    {
"0.375_0.25_0.2222222_0.2857143_0.1176471_0.12_0.1818182_0.3030303_0.4545455_0.6470591",
"0.375_0.1119103_0.007439505_0.2857143_0.125_0.1_0.125_0.125_0.125_0.6470591",

"0.375_0.5350741_0.2222222_0.2857143_0.6314467_0.5621595_0.8079041_0.7264574_0.6993085_0.6470591",
                             },
    {
"0.5_0.3035987_0.4444444_0.4848485_0.3333333_87_0.2_0.1428571_0.48_0.6875002",
"0.5_0.1395635_0.2259743_0.4848485_0.1570338_82_0.102736_0.102736_0.2927995_0.6875002",

"0.5_0.5603821_0.6111111_0.4848485_0.6843863_97_0.7115352_0.7793969_0.6436735_0.6875002"
    }
};
    string[,] BodyData = {
    {
"0.375_0.25_0.2222222_0.2857143_0.1176471_0.12_0.1818182_0.3030303_0.4545455_0.6470591",
"0.375_0.1119103_0.007439505_0.2857143_0.125_0.1_0.125_0.125_0.125_0.6470591",

"0.375_0.5350741_0.2222222_0.2857143_0.6314467_0.5621595_0.8079041_0.7264574_0.6993085_0.6470591",
                             },
    {
"0.4594595_0.3384615_0.4444444_0.4848485_0.3333333_85_0.2_0.1428571_0.48_0.6875002",
"0.5_0.1395635_0.2259743_0.4848485_0.1570338_82_0.102736_0.102736_0.2927995_0.6875002",

"0.5_0.5603821_0.6111111_0.4848485_0.6843863_97_0.7115352_0.7793969_0.6436735_0.6875002"
    }
};

    public int curIndex;
    void OnClick()
    {
        //输入推荐身体数据
        // The body manager may hold mainMgr's model (its tab opened over this panel); the preset shapes main's.
        BodyUIManager.getInstance().onModel(FindObjMgr.getMain().Doll, () => ImportBodyData(GlobalData.SEX, curIndex));
    }



    void ImportBodyData(int sexindex,int index)
    {
        BodyUIManager.getInstance().setcurBodydta(BodyData[sexindex,index]);
        BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);

        BodyUIManager.getInstance().setcurBodydta(BodyData[sexindex, index]);
        BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
    }
}
