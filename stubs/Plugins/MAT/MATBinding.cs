// Stand-in for the MobileAppTracking SDK (namespace MATSDK): logs the measured events.
using UnityEngine;

namespace MATSDK
{
    public static class MATBinding
    {
        public static void MeasureEvent(string eventName) => Debug.Log("MATBinding.MeasureEvent: " + eventName);
    }
}
