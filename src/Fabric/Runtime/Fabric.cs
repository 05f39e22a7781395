/*
 * Asks the platform backend to start Fabric, which returns a comma-separated list of kit entry
 * points, and then calls each entry by reflection. Each entry names a type and a method, and the
 * type is resolved and instantiated: as a ScriptableObject when it derives from one, otherwise
 * through Activator. The method is then invoked with no arguments. Entries whose type, method or
 * instance cannot be found are skipped without any error.
 */
using System;
using Fabric.Internal.Runtime;
using Fabric.Runtime.Internal;

namespace Fabric.Runtime
{
    public class Fabric
    {
        static readonly Impl impl;

        static Fabric ()
        {
            impl = Impl.Make ();
        }

        public static void Initialize ()
        {
            var ret = impl.Initialize ();
            // A null or empty result means there are no kits to start, which is what the
            // non-Android backend returns.
            if (string.IsNullOrEmpty (ret))
                return;

            var kits = ret.Split (',');
            foreach (var kit in kits)
                Initialize (kit);
        }

        internal static void Initialize (string kitMethod)
        {
            const System.Reflection.BindingFlags flags =
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.Static;

            // Splits at the last dot, so "A.B.Init" gives type "A.B" and method "Init".
            var i = kitMethod.LastIndexOf ('.');
            var type = kitMethod.Substring (0, i);
            var name = kitMethod.Substring (i + 1);

            var t = Type.GetType (type);
            if (t == null)
                return;

            // The flags include Static but not Instance, so only static methods are found, and the
            // created object is passed to Invoke only as its target.
            var m = t.GetMethod (name, flags);
            if (m == null)
                return;

            var obj = typeof (UnityEngine.ScriptableObject).IsAssignableFrom (t)
                ? UnityEngine.ScriptableObject.CreateInstance (t)
                : Activator.CreateInstance (t);
            if (obj == null)
                return;

            m.Invoke (obj, new object[] {});
        }
    }
}
