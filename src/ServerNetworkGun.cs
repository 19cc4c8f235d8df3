using UnityEngine;

namespace Landfall.Network
{
    public class ServerNetworkGun : MonoBehaviour
    {
        /// <summary>
        /// The setter is private, and nothing in this class assigns it.
        /// </summary>
        public NetworkGun NetGun { get; private set; }
        /// <summary>
        /// These chunk coordinates are integers on the X and Z axes.
        /// </summary>
        public int ChunkPositionX;
        public int ChunkPositionZ;
    }
}
