using UnityEngine;
using Fabric.Runtime;

namespace Fabric.Internal
{
    /// <summary>
    /// Declares no members, so attaching it adds no behaviour.
    /// </summary>
    public class FabricInit : MonoBehaviour
    {
    }
}
