// Stand-in for Edy's Vehicle Physics vehicle controller (plugin not available here).
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public WheelData[] wheelData = new WheelData[0];

        public class WheelData
        {
            public bool grounded;
        }
    }
}
