using UnityEngine;
using Fabric.Runtime;

namespace Fabric.Internal
{
    /// <summary>
    /// Starts Fabric when the first screen wakes.
    /// </summary>
    public class FabricInit : MonoBehaviour
    {
        void Awake ()
        {
            Fabric.Runtime.Fabric.Initialize ();
        }
    }
}
