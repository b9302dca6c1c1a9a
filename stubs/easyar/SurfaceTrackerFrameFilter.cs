// Stand-in for the EasyAR Sense plug-in's surface tracker (easyar.SurfaceTrackerFrameFilter): no camera tracking, enabling it only switches it.
using UnityEngine;

namespace easyar
{
    public class SurfaceTrackerFrameFilter : MonoBehaviour
    {
    }
}
