// Stand-in for the EasyAR Sense plug-in's surface tracker (easyar.SurfaceTrackerFrameFilter): no camera tracking, switching it on or off is logged.
using UnityEngine;

namespace easyar
{
    public class SurfaceTrackerFrameFilter : MonoBehaviour
    {
        void OnEnable() { Debug.Log("EasyAR stand-in: surface tracking on"); }

        void OnDisable() { Debug.Log("EasyAR stand-in: surface tracking off"); }
    }
}
