/*
 * Chooses the backend for the current platform: Android gets AndroidImpl. Every other platform
 * gets this base class, whose Initialize only logs that it is unimplemented and returns an empty
 * kit list.
 */
using UnityEngine;

namespace Fabric.Runtime.Internal
{
    internal class Impl
    {
        protected const string Name = "Fabric";

        public static Impl Make ()
        {
            if (Application.platform == RuntimePlatform.Android)
                return new AndroidImpl ();
            return new Impl ();
        }

        public virtual string Initialize ()
        {
            global::Fabric.Internal.Runtime.Utils.Log (Name, "Method Initialize () is unimplemented on this platform");
            return string.Empty;
        }
    }
}
