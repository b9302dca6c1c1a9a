/*
 * Fills a row of body-measurement labels from a name table chosen by the current sex, and switches
 * every person icon between two sprite names.
 */
using UnityEngine;

public class BodyDataLabelUpdata : MonoBehaviour
{

    public UILabel[] bodydatalabel = new UILabel[5];

    /// <summary>
    /// 男女人物图标
    /// </summary>
    public UISprite[] SexSprite;


    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 更新label显示
    /// </summary>
    public void UpdataDataLabelShow()
    {
        // Label i takes Global.G_BodyDataName[GlobalData.SEX, i], so the table's second dimension
        // must hold at least as many entries as bodydatalabel.
        for (int i = 0; i < bodydatalabel.Length; i++)
        {
            bodydatalabel[i].text = Global.G_BodyDataName[GlobalData.SEX, i];
        }
    }


    /// <summary>
    /// 设置人物图标是男还是女
    /// </summary>
    public void setSexSprite(int sexindex)
    {
       

        for (int i = 0; i < SexSprite.Length; i++)
        {
            // sexindex 0 picks "female3" and any other value picks "male3".
            SexSprite[i].spriteName = (sexindex==0)?"female3":"male3";
        }
    }


}
