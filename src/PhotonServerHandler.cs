/*
 * Connects a Photon peer in Awake and keeps ProjectileSyncWatcher objects by index.
 * ClientRequestProjectileSyncEvent sends index, destroy flag and payload as one ProjectileSync
 * operation, and OnEvent turns the returning event into a call on the watcher registered for that
 * index. A payload is one SyncProjectileDataType byte followed by the values it names, read back
 * with BinaryReader. The handler also exposes the player prefab, the enemy material and the local
 * player, and the last awoken handler as instance.
 */
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using TABGPhoton.Common;
using UnityEngine;

namespace Landfall.Network
{
    /// <summary>
    /// Sends the owning watchers' projectile sync requests, and hands the events back to the registered copies.
    /// </summary>
    public class PhotonServerHandler : MonoBehaviour, IPhotonPeerListener
    {
        /// <summary>
        /// Set in Awake, so it refers to the handler that woke most recently.
        /// </summary>
        public static PhotonServerHandler instance;

        [SerializeField]
        private string m_ServerAddress = "localhost:5055";
        [SerializeField]
        private GameObject m_PlayerObject = default;
        [SerializeField]
        private Material m_EnemyMaterial = default;

        private PhotonPeer m_Peer;
        /// <summary>
        /// One watcher per index: registering a second watcher under the same index replaces the
        /// first, and only the registered one hears events.
        /// </summary>
        private readonly Dictionary<int, ProjectileSyncWatcher> m_SyncWatchers = new Dictionary<int, ProjectileSyncWatcher>();

        public GameObject PlayerObject => m_PlayerObject;
        public Material EnemyMaterial => m_EnemyMaterial;
        public TABGPlayerClient LocalPlayer { get; set; }

        private void Awake()
        {
            instance = this;
            m_Peer = new PhotonPeer(this);
            // The peer connects while the object wakes, so sends work only after the handler's
            // object has been activated.
            m_Peer.Connect(m_ServerAddress, "Game");
        }

        public void AddSyncWatcher(ProjectileSyncWatcher watcher)
        {
            m_SyncWatchers[watcher.WatcherIndex] = watcher;
        }

        public void RemoveSyncWatcher(int index)
        {
            // Removing an index that is not registered does nothing.
            m_SyncWatchers.Remove(index);
        }

        public void ClientRequestProjectileSyncEvent(int index, bool destroy, byte[] data)
        {
            // Keys 0, 1 and 2 are the ones OnEvent reads back; the index travels as a boxed int.
            var parameters = new Dictionary<byte, object>
            {
                { (byte)ParameterKey.SyncWatcherIndex, index }, { (byte)ParameterKey.SyncDestroy, destroy }, { (byte)ParameterKey.SyncData, data }
            };
            // Sent reliably; the server passes it back as an event of the same code, which reaches
            // OnEvent.
            m_Peer.OpCustom((byte)OperationCode.ProjectileSync, parameters, true);
        }

        #region IPhotonPeerListener implementation

        /// <summary>
        /// The listener callbacks other than OnEvent do nothing here.
        /// </summary>
        public void DebugReturn(DebugLevel level, string message)
        {
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
        }

        public void OnEvent(EventData eventData)
        {
            ProjectileSyncWatcher watcher;
            // Events of another code, or for an index with no registered watcher, are ignored. The
            // unboxing cast requires the index to arrive as an int, as
            // ClientRequestProjectileSyncEvent sends it.
            if (eventData.Code != (byte)OperationCode.ProjectileSync ||
                !m_SyncWatchers.TryGetValue((int)eventData.Parameters[(byte)ParameterKey.SyncWatcherIndex], out watcher))
            {
                return;
            }

            // Read before the destroy check, but a destroy request ignores the payload.
            var data = (byte[])eventData.Parameters[(byte)ParameterKey.SyncData];
            if ((bool)eventData.Parameters[(byte)ParameterKey.SyncDestroy])
            {
                // The watcher's own OnDestroy deregisters it.
                Destroy(watcher.gameObject);
                return;
            }
            // An empty payload has no kind byte to read, so it is handled before the reader and
            // calls DoStuff(true).
            if (data.Length == 0)
            {
                watcher.DoStuff(true);
                return;
            }

            // Example: an Int payload of 1337 is [2, 57, 5, 0, 0], kind byte 2 and then the int in
            // little-endian order (1337 = 5 × 256 + 57). A bool takes one byte, a float four, a
            // Vector3 twelve and a rigidbody two; a payload shorter than its kind needs makes the
            // reader throw EndOfStreamException.
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                // A kind byte outside the enum matches no case and the event is dropped; bytes
                // after the expected values are ignored.
                switch ((SyncProjectileDataType)reader.ReadByte())
                {
                    case SyncProjectileDataType.Action:
                        watcher.DoActionEvent();
                        break;
                    case SyncProjectileDataType.Bool:
                        watcher.DoStuffWithBool(reader.ReadBoolean());
                        break;
                    case SyncProjectileDataType.Int:
                        watcher.DoStuffWithInt(reader.ReadInt32());
                        break;
                    case SyncProjectileDataType.Float:
                        watcher.DoStuffWithFloat(reader.ReadSingle());
                        break;
                    case SyncProjectileDataType.Vector3:
                        watcher.DoStuffWithVector3(ReadVector3(reader));
                        break;
                    case SyncProjectileDataType.Vector3Vector3:
                        // Arguments are evaluated left to right, so the first twelve bytes form
                        // the first vector.
                        watcher.DoStuffWithTwoVector3(ReadVector3(reader), ReadVector3(reader));
                        break;
                    case SyncProjectileDataType.RigidBody:
                        watcher.DoStuffWithRig(ReadRigidbody(reader));
                        break;
                    case SyncProjectileDataType.RigidBodyVector3:
                        // The two rigidbody bytes come before the vector's twelve.
                        watcher.DoStuffWithRigAndVector3(ReadRigidbody(reader), ReadVector3(reader));
                        break;
                }
            }
        }

        #endregion

        private static Vector3 ReadVector3(BinaryReader reader)
        {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        // The rigidbody whose RigidBodyIndex holds the next Player and Index bytes.
        private static Rigidbody ReadRigidbody(BinaryReader reader)
        {
            // Takes the first active RigidBodyIndex found with both bytes equal; gives null when
            // none matches or the match has no Rigidbody.
            byte player = reader.ReadByte();
            byte index = reader.ReadByte();
            foreach (var rigIndex in FindObjectsOfType<RigidBodyIndex>())
            {
                if (rigIndex.Player == player && rigIndex.Index == index)
                {
                    return rigIndex.GetComponent<Rigidbody>();
                }
            }
            return null;
        }
    }
}
