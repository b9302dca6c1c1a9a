/*
 * Turns touch input into rotation and pinch scaling of this transform each frame, keeping the
 * previous two touches between frames to measure the change in pinch distance.
 */
using UnityEngine;

public class ScaleAndRotate : MonoBehaviour
{
    private Touch oldTouch1;  //上次触摸点1(手指1)  
    private Touch oldTouch2;  //上次触摸点2(手指2)  

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }
        else if (Input.touchCount == 1)
        {
            //当有两点触摸时，判定为缩放状态，而不是旋转了
            Touch touch = Input.GetTouch(0);
            Vector2 deltaPos = touch.deltaPosition;

            // A one-finger drag rotates about world axes at one degree per pixel moved: horizontal
            // movement turns around the world vertical axis and vertical movement around world
            // right.
            transform.Rotate(Vector3.down * deltaPos.x, Space.World);
            transform.Rotate(Vector3.right * deltaPos.y, Space.World);
        }
        else
        {
            //多点触摸, 放大缩小  
            Touch newTouch1 = Input.GetTouch(0);
            Touch newTouch2 = Input.GetTouch(1);

            //第2点刚开始接触屏幕, 只记录，不做处理  
            if (newTouch2.phase == TouchPhase.Began)
            {
                // On the first frame of the second finger only a baseline is recorded, so no scale
                // jump comes from older positions.
                oldTouch2 = newTouch2;
                oldTouch1 = newTouch1;
                return;
            }

            //计算老的两点距离和新的两点间距离，变大要放大模型，变小要缩放模型  
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);

            //两个距离之差，为正表示放大手势， 为负表示缩小手势  
            float offset = newDistance - oldDistance;

            //放大因子， 一个像素按 0.01倍来算(100可调整)  
            float scaleFactor = offset / 100f;
            Vector3 lossScale = transform.localScale;
            // Every axis grows by (new distance − old distance) / 100. Example: fingers moving
            // from 200 to 250 pixels apart add 0.5, turning scale 1 into 1.5.
            Vector3 newmodelscale = new Vector3(lossScale.x + scaleFactor, lossScale.y + scaleFactor, lossScale.z + scaleFactor);

            // A change that would bring any axis to 0.3 or below is dropped, but the baseline
            // below is still updated.
            if (newmodelscale.x > 0.3f && newmodelscale.y > 0.3f && newmodelscale.z > 0.3f)
            {

                transform.localScale = newmodelscale;


            }

            //记住最新的触摸点，下次使用  
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;

        }
    }
}
