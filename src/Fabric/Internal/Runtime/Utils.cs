/*
 * Writes a debug-level message to the Android system log, using the kit name as the tag.
 */
using UnityEngine;

namespace Fabric.Internal.Runtime
{
    public static class Utils
    {
        public static void Log (string kit, string message)
        {
            var log = new AndroidJavaClass ("android.util.Log");
            log.CallStatic<int> ("d", kit, message);
        }
    }
}
