/*
 * Builds the body-measurement slider list from three parallel per-sex tables, all indexed by
 * GlobalData.SEX: display names, GameObject names and default value text. createSliders_mxh
 * creates one prefab per entry, then names, labels and lays it out under ParentRoot. It then hands
 * the finished array to BodyUIManager, and Update asks BodyUIManager to refresh slider data every
 * frame. Enabling the component clears mainMgr.IsRotate and disabling it sets the flag again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Creat_Slider : MonoBehaviour
{

    public GameObject silderPref;
    public Transform ParentRoot;
    /// <summary>
    /// Index 0 holds ten entries, with the cup entry at position 5; index 1 holds nine and has no
    /// cup entry. All three tables must keep the same order and length for each index, because
    /// createSliders_mxh reads them with the same i.
    /// </summary>
    public static List<string>[] L_slidername = new List<string>[2]
 {
new List<string>{ //男性

                 "身高",
                 "体重",
                 "肩宽",
                 "上臂围",
                 "胸围",
                 "罩杯",
                 "腰围",
                 "臀围",
                 "腿围",
                 "腿长"
                
},
                //女性
                    new List<string>{
                         "身高",
                 "体重",
                 "肩宽",
                 "上臂围",
                 "胸围",
                 "腰围",
                 "臀围",
                 "腿围",
                 "腿长"

             }
        };


    /// <summary>
    /// These strings become the slider GameObject names, and Slider.updateLabelText switches on
    /// them, so renaming one here stops its range labels from updating.
    /// </summary>
    public static List<string>[] L_Objname = new List<string>[2]
{
    new List<string>{ //男性

                 "height",
                 "weight",
                 "shoulder",
                 "arm",
                 "breast",
                 "cup",
                 "abdoment",
                 "bottom",
                 "legW",
                 "leg",
         
                
},
    new List<string>{
                 "height",
                 "weight",
                 "shoulder",
                 "arm",
                 "breast",
                 "abdoment",
                 "bottom",
                 "legW",
                 "leg"
             }
        };


    /// <summary>
    /// Default value text shown in each slider's size_Label, paired by position with the two tables
    /// above.
    /// </summary>
    public static List<string>[] L_data = new List<string>[2]
{
    new List<string>{ //男性
                 "162cm",
                 "50kg",
                 "37cm",
                 "22cm",
                 "84cm",
                 "A",
                 "65cm",
                 "85cm",
                 "44cm",
                 "71cm"
                 
                
},
    new List<string>{
                 "175cm",
                 "65kg",
                 "37cm",
                 "22cm",
                 "84cm",
                 "65cm",
                 "85cm",
                 "44cm",
                 "71cm"
                 


             }
        };

    void Awake()
    {
        Debug.Log("Awake>>>");
    }

    public void OnEnable()
    {
        Debug.Log("OnEnable>>>");
        mainMgr.IsRotate = false;
    }

    public void OnDisable()
    {
        Debug.Log("OnDisable>>>");
        mainMgr.IsRotate = true;
    }


    // Update is called once per frame
    void Update()
    {
        // Runs every frame while the component is enabled, always for the current GlobalData.SEX.
        BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
    }




    /// <summary>
    /// 清除所以滑动条
    /// </summary>
    public void ClearSlidersItem()
    {
        // Passes ParentRoot to myTools.DestroyChildFromParent; createSliders_mxh removes no older
        // sliders itself.
        myTools.DestroyChildFromParent(ParentRoot);
    }
    /// <summary>
    /// 生成相应个数的滑动条
    /// </summary>
    public void createSliders_mxh()
    {
        // Both array lengths come from L_slidername, so L_Objname and L_data need at least that
        // many entries for the current sex, or indexing them throws.
        GlobalData.cruSliderALL = new GameObject[Creat_Slider.L_slidername[GlobalData.SEX].Count];
        GameObject[] sliders = new GameObject[L_slidername[GlobalData.SEX].Count];
        for (int i = 0; i < L_slidername[GlobalData.SEX].Count; i++)
        {
           

            GameObject obj = (GameObject)GameObject.Instantiate(silderPref);
            obj.name = L_Objname[GlobalData.SEX][i];
            // The same index i is also written to the Thumb child below, so both the root and its
            // thumb report the table position.
            obj.GetComponent<Slider>().id = i;
            obj.GetComponent<Slider>().initRedSprite();

            if (FindObjMgr.getConstantMgr().IsPad)//平板
            {
                obj.transform.GetComponent<UISprite>().width=322;
            }else//手机
            {

            }


            // Children are matched by exact name; if a prefab lacks name_Label, size_Label or
            // Thumb, that step is simply skipped.
            foreach (Transform tr in obj.transform)
            {
                //设置名称
                if (tr.gameObject.name == "name_Label")
                {
                    UILabel label = tr.gameObject.GetComponent<UILabel>();
                    label.text = L_slidername[GlobalData.SEX][i] + ":";
                }
                //设置恰当的数值
                if (tr.gameObject.name == "size_Label")
                {
                    UILabel label = tr.gameObject.GetComponent<UILabel>();
                    label.text = L_data[GlobalData.SEX][i];
                }
                if (tr.gameObject.name == "Thumb")
                {
                    tr.GetComponent<Slider>().id = i;
                }
            }


            obj.transform.parent = ParentRoot;

            // Entry 3, named "arm" in both tables, is created but scaled to zero. Later entries
            // move up one slot through i - 1, so no gap is left. Example on a phone: i = 4 gives y
            // = -94 * 3 = -282, the slot entry 3 would have used; on a pad, i = 5 gives y = -136 *
            // 4 = -544.
            if (i < 3)
            {
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FindObjMgr.getConstantMgr().IsPad)//平板
                {
                    obj.transform.localPosition = new Vector3(-640, -136 * i, 0f);
                }else//手机
                {
                    obj.transform.localPosition = new Vector3(0, -94 * (i), 0f);
                }
                
            }
            else if (i == 3)
            {
                obj.transform.localScale = new Vector3(0f, 0f, 0f);
            }
            else
            {
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FindObjMgr.getConstantMgr().IsPad)//平板
                {
                    obj.transform.localPosition = new Vector3(-640, -136 * (i - 1), 0f);
                }else//手机
                {
                    obj.transform.localPosition = new Vector3(0, -94 * (i - 1), 0f);
                }
                
            }

            // Both arrays receive the same objects: sliders goes to BodyUIManager.setALlslider
            // after the loop, and GlobalData.cruSliderALL keeps them reachable through GlobalData.
            sliders[i] = obj;
            //为了图像位置的
            GlobalData.cruSliderALL[i] = obj;
        }
        //非常核心的数据
        BodyUIManager.getInstance().setALlslider(GlobalData.SEX, sliders);
    }
}
