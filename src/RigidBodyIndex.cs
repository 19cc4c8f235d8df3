using UnityEngine;

namespace Landfall.Network
{
    /// <summary>
    /// Names a rigidbody across the network by its player and index, one byte each.
    /// </summary>
    public class RigidBodyIndex : MonoBehaviour
    {
        public byte Player;
        public byte Index;
    }
}
