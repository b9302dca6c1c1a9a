/*
 * Serializable containers shaped like a body-detection result: a person count, a list of people
 * each with named keypoints and a bounding box, and a log id. bodypartsClass.getList flattens a
 * chosen subset of keypoints into a fixed order, and posClass.Distance measures the distance
 * between two of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class DeDetectClass
{

    public int person_num = 0;
    public List<personinfoClass> person_info = new List<personinfoClass>();
    public string log_id = string.Empty;
}


[System.Serializable]
public class personinfoClass
{
    public bodypartsClass body_parts = new bodypartsClass();
    public locationClass location = new locationClass();
}


[System.Serializable]
public class bodypartsClass
{
    public posClass left_hip;
    public posClass top_head;
    public posClass right_mouth_corner;
    public posClass neck;
    public posClass left_shoulder;
    public posClass left_knee;
    public posClass left_ankle;
    public posClass left_mouth_corner;
    public posClass right_elbow;
    public posClass right_ear;
    public posClass nose;
    public posClass left_eye;
    public posClass right_eye;
    public posClass right_hip;
    public posClass left_wrist;
    public posClass left_ear;
    public posClass left_elbow;
    public posClass right_shoulder;
    public posClass right_ankle;
    public posClass right_knee;
    public posClass right_wrist;



    /// <summary>
    /// Returns 14 points in a fixed order, starting with left_hip, neck and left_shoulder;
    /// top_head, the eyes, the ears and the mouth corners are left out. Callers that read by
    /// position depend on this order, so inserting a point shifts every later index.
    /// </summary>
    public List<posClass> getList()
    {
        List<posClass> l = new List<posClass>();
        l.Add(left_hip);

        //添加颈部
        l.Add(neck);


        l.Add(left_shoulder);
        l.Add(left_knee);
        l.Add(left_ankle);
        l.Add(right_elbow);

        l.Add(nose);

        l.Add(right_hip);


        l.Add(left_wrist);


        l.Add(left_elbow);

       
        
        l.Add(right_shoulder);
        l.Add(right_ankle);
        l.Add(right_knee);
        l.Add(right_wrist);

        return l;
    }

}

[System.Serializable]
public class posClass
{
    public float x;
    public float y;
    public float score;

    /// <summary>
    /// Plain 2D Euclidean distance on x and y, with score ignored. Example: (0,0) and (3,4) give 5.
    /// </summary>
    public static float Distance(posClass p1, posClass p2)
    {
        return Vector2.Distance(new Vector2(p1.x, p1.y), new Vector2(p2.x, p2.y));
    }
}

[System.Serializable]
public class locationClass
{
    public float width;
    public float top;
    public float height;
    public float left;
    public float score;
}
