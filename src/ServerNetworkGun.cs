/*
 * Caches the NetworkGun on the same object in Awake and carries two public chunk coordinates.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class ServerNetworkGun : MonoBehaviour
    {
        public NetworkGun NetGun { get; private set; }
        public int ChunkPositionX;
        public int ChunkPositionZ;

        private void Awake()
        {
            NetGun = GetComponent<NetworkGun>();
        }
    }
}
