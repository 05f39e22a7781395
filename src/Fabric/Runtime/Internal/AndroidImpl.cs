/*
 * Android backend that calls the Java FabricInitializer class to start Fabric and returns the kit
 * list string it reports.
 */
using UnityEngine;

namespace Fabric.Runtime.Internal
{
    internal class AndroidImpl : Impl
    {
        /// <summary>
        /// Bound once, when the class is first used, and shared by every instance.
        /// </summary>
        private static readonly AndroidJavaClass FabricInitializer = new AndroidJavaClass ("io.fabric.unity.android.FabricInitializer");

        public AndroidImpl () : base ()
        {
        }

        public override string Initialize ()
        {
            return FabricInitializer.CallStatic<string> ("JNI_InitializeFabric");
        }
    }
}
