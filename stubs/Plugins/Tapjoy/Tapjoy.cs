// Stand-in for the Tapjoy SDK (namespace TapjoyUnity): logs the user id it is given.
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static void SetUserID(string userId) => Debug.Log("Tapjoy.SetUserID: " + userId);
    }
}
