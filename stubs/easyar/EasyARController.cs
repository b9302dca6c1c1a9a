// Stand-in for the EasyAR Sense plug-in's controller (easyar.EasyARController): no AR device here, initialization is recorded.
using UnityEngine;

namespace easyar
{
    public class EasyARController : MonoBehaviour
    {
        static bool initialized;

        public static void GlobalInitialization()
        {
            if (!initialized)
            {
                initialized = true;
                Debug.Log("EasyAR stand-in: global initialization");
            }
        }
    }
}
