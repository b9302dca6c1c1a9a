/*
 * Holds per-sex measurement defaults. ModelNormalMgr fills ten min/max ranges from a sex index,
 * and only height gets a non-zero range. baseData holds one set of starting measurements per sex
 * and keeps a single cached instance, which getInstance rebuilds whenever the requested sex
 * changes.
 */
using UnityEngine;
using System;
using MyServerData;
using LitJson;

[System.Serializable]
public class ModelNormalMgr {

    /// <summary>
    /// Each Vector2 stores the lower bound in x and the upper bound in y.
    /// </summary>
    public Vector2 Height_limit = new Vector2(0, 0);
    public Vector2 Weight_limit = new Vector2(0, 0);
    public Vector2 shoulder_limit = new Vector2(0, 0);
    public Vector2 arm_limit = new Vector2(0, 0);
    public Vector2 breast_limit = new Vector2(0, 0);
    public Vector2 cup_limit = new Vector2(0, 0);
    public Vector2 abdomen_limit = new Vector2(0, 0);
    public Vector2 hip_limit = new Vector2(0, 0);
    public Vector2 legW_limit = new Vector2(0, 0);
    public Vector2 leg_limit = new Vector2(0, 0);


    public static baseData baseData_female;
    public static baseData baseData_male;


     //设置身高范围最终值
     public ModelNormalMgr(int sex)
    {
        // Index 0 gets height 150 to 180 and any other index gets 155 to 192, the same bounds
        // Slider.updateLabelText shows for height; every other range stays at (0, 0).
        if (sex == 0)//男
        {
            Height_limit = new Vector2(150, 180);
            Weight_limit = new Vector2(0, 0);
            shoulder_limit = new Vector2(0, 0);
            arm_limit = new Vector2(0, 0);
            breast_limit = new Vector2(0, 0);
            cup_limit = new Vector2(0, 0);
            abdomen_limit = new Vector2(0, 0);
            hip_limit = new Vector2(0, 0);
            legW_limit = new Vector2(0, 0);
            leg_limit = new Vector2(0, 0);
        }
        else//女
        {
            Height_limit = new Vector2(155, 192);
            Weight_limit = new Vector2(0, 0);
            shoulder_limit = new Vector2(0, 0);
            arm_limit = new Vector2(0, 0);
            breast_limit = new Vector2(0, 0);
            cup_limit = new Vector2(0, 0);
            abdomen_limit = new Vector2(0, 0);
            hip_limit = new Vector2(0, 0);
            legW_limit = new Vector2(0, 0);
            leg_limit = new Vector2(0, 0);
        }

    }


}

[System.Serializable]
public class baseData
{
    /// <summary>
    /// Sex the cached instance was built for; -1 means none has been built yet, so the first
    /// getInstance call always constructs one.
    /// </summary>
    public static int curSex = -1;
    public float Height;
    public float Weight;
    public float shoulder;
    public float arm;
    public float breast;
    public float cup;
    public float abdomen;
    public float hip;
    public float legW;
    public float leg;


    //添加单利
    public static baseData instance;
    public baseData(int sex)
    {
        if (sex == 0)//男
        {
            Height = 166;
            Weight = 50;
            shoulder = 38;
            arm = 22;
            breast = 80;
            cup = 9;
            abdomen = 1;
            hip = 1;
            legW = 44;
            leg = 1;
        }
        else//女
        {
            Height = 172;
            Weight = 67;
            shoulder = 38;
            arm = 26.5f;
            breast = 85;
            cup = 0;
            abdomen = 63;
            hip = 84;
            legW = 46;
            leg = 0;
        }

    }

    /// <summary>
    /// Returns the shared object while the sex stays the same. Example: getInstance(0) followed by
    /// getInstance(1) builds a fresh object with index-1 defaults and drops the first, so edits
    /// made to the earlier instance are lost. A second getInstance(1) returns that same object.
    /// </summary>
    public static baseData getInstance(int sex)
    {
        if (instance == null || curSex !=sex)
        {
            instance = new baseData(sex);
            curSex = sex;
        }

        return instance;

    }

  
}
