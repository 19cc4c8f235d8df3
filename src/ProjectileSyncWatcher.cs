/*
 * Packs typed projectile actions into byte arrays and sends them through a shared
 * PhotonServerHandler, keyed by WatcherIndex. Init sets the index and whether this client has
 * control. Only a watcher with control sends requests, and a watcher without control registers
 * itself with the handler. Each Call* method writes one SyncProjectileDataType byte, then the
 * values in BinaryWriter's little-endian layout, and passes the array to RequestAction. The
 * matching Do* methods only log their arguments. On destroy, a controlling watcher sends a final
 * request with its flag set to true, and every watcher unregisters its index.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace Landfall.Network
{
    public class ProjectileSyncWatcher : MonoBehaviour
    {
        public int WatcherIndex { get; private set; }

        [SerializeField]
        private UnityEvent ActionEvent;

        private bool m_HasControl;
        /// <summary>
        /// Static, so every watcher shares one handler reference. It is taken from
        /// PhotonServerHandler.instance when the first watcher wakes while the field is still null.
        /// </summary>
        private static PhotonServerHandler m_ServerHandler;
        private bool m_Inited;

        private void Awake()
        {
            InitReferences();
        }

        private void InitReferences()
        {
            if (m_ServerHandler == null)
            {
                m_ServerHandler = PhotonServerHandler.instance;
            }
        }

        //local
        public void LocalInit(int index)
        {
            WatcherIndex = index;
            m_HasControl = true;
        }

        public void Init(int index, bool control)
        {
            // A second Init is refused and logged, which stops a non-controlling watcher from
            // being added to the handler twice.
            if (m_Inited)
            {
                Debug.Log("SYncWatcher already inited!");
                return;
            }

            WatcherIndex = index;
            m_HasControl = control;

            if (!control)
            {
                m_ServerHandler.AddSyncWatcher(this);
            }
            m_Inited = true;
            // A controlling watcher sends the whole sample set of requests right after init.
            if (m_HasControl)
                TestFunctions();
        }

        void TestFunctions()
        {
            CallDoActionEvent();
            CallDoStuffWithBool(true);
            CallDoStuffWithFloat(5f);
            CallDoStuffWithVector3(new Vector3(1, 4, 123));
            CallDoStuffWithInt(1337);
            // The two rigidbody calls pass null and return before building any data, so neither
            // sends a request.
            CallDoStuffWithRig(null);
            CallDoStuffWithRigAndVector3(null, new Vector3(1, 2, 3));
        }

        /// <summary>
        /// With networkForce true, the serialized ActionEvent is invoked locally and nothing is
        /// sent. Otherwise, only a controlling watcher sends a request with the flag false and an
        /// empty payload.
        /// </summary>
        public void DoStuff(bool networkForce = false)
        {
            if (networkForce)
            {
                if (ActionEvent != null)
                {
                    ActionEvent.Invoke();
                }
            }
            else
            {
                if (m_HasControl)
                {
                    m_ServerHandler.ClientRequestProjectileSyncEvent(WatcherIndex, false, new byte[0]);
                }
            }
        }

        public void WriteLog()
        {
            Debug.LogError("Stuff was done on projectile: " + WatcherIndex + " Control: " + m_HasControl.ToString());
        }

        private void OnDestroy()
        {
            if (m_HasControl)
            {
                // Sent before RemoveSyncWatcher, with the flag true and null data instead of a
                // payload.
                m_ServerHandler.ClientRequestProjectileSyncEvent(WatcherIndex, true, null);
            }
            m_ServerHandler.RemoveSyncWatcher(WatcherIndex);
        }

        /// <summary>
        /// This is the single send path for every Call* method, and it does nothing for a watcher
        /// without control.
        /// </summary>
        void RequestAction(byte[] addData)
        {
            if (m_HasControl)
            {
                m_ServerHandler.ClientRequestProjectileSyncEvent(WatcherIndex, false, addData);
            }
        }

        public void CallDoActionEvent()
        {
            // The payload is one zero byte.
            RequestAction(new byte[1]);
        }

        public void DoActionEvent()
        {
            Debug.Log("Doing stuff...");
        }

        public void CallDoStuffWithBool(bool syncedBool)
        {
            SyncProjectileDataType type = SyncProjectileDataType.Bool;
            // The layout is a type byte followed by 1 for true or 0 for false.
            var sendData = new byte[1 + 1];

            sendData[0] = (byte)type;
            sendData[1] = syncedBool ? (byte)1 : (byte)0;

            RequestAction(sendData);
        }

        public void DoStuffWithBool(bool syncedBool)
        {
            Debug.Log("Doing stuff BOOL..." + syncedBool);
        }

        public void CallDoStuffWithInt(int syncedInt)
        {
            SyncProjectileDataType type = SyncProjectileDataType.Int;
            // The size is 1 type byte plus 4 bytes for the int. The MemoryStream wraps the array,
            // so the writer fills sendData directly, and the array is still usable after the
            // writer is disposed.
            var sendData = new byte[5];
            MemoryStream stream = new MemoryStream(sendData);
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)type);
                writer.Write(syncedInt);
            }

            RequestAction(sendData);
        }

        public void DoStuffWithInt(int syncedInt)
        {
            Debug.Log("Doing stuff INT..." + syncedInt);
        }

        public void CallDoStuffWithFloat(float syncedFloat)
        {
            SyncProjectileDataType type = SyncProjectileDataType.Float;
            // The size is 1 type byte plus 4 bytes for the float.
            var sendData = new byte[5];
            MemoryStream stream = new MemoryStream(sendData);
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)type);
                writer.Write(syncedFloat);
            }

            RequestAction(sendData);
        }

        public void DoStuffWithFloat(float syncedFloat)
        {
            Debug.Log("Doing stuff FLOAT..." + syncedFloat);
        }

        public void CallDoStuffWithVector3(Vector3 syncedVector)
        {
            SyncProjectileDataType type = SyncProjectileDataType.Vector3;
            // The size is 1 type byte plus 3 floats of 4 bytes each, giving 13, written in x, y, z
            // order.
            var sendData = new byte[13];
            MemoryStream stream = new MemoryStream(sendData);
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)type);
                writer.Write(syncedVector.x);
                writer.Write(syncedVector.y);
                writer.Write(syncedVector.z);
            }

            RequestAction(sendData);
        }

        public void DoStuffWithVector3(Vector3 syncedVector)
        {
            Debug.Log("Doing stuff VECTOR3..." + syncedVector);
        }

        public void CallDoStuffWithTwoVector3(Vector3 syncedVector, Vector3 syncedVector2)
        {
            SyncProjectileDataType type = SyncProjectileDataType.Vector3Vector3;
            // The size is 1 type byte plus 6 floats of 4 bytes each, giving 25: the first vector's
            // x, y, z, then the second's.
            var sendData = new byte[25];
            MemoryStream stream = new MemoryStream(sendData);
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)type);
                writer.Write(syncedVector.x);
                writer.Write(syncedVector.y);
                writer.Write(syncedVector.z);
                writer.Write(syncedVector2.x);
                writer.Write(syncedVector2.y);
                writer.Write(syncedVector2.z);
            }

            RequestAction(sendData);
        }

        public void DoStuffWithTwoVector3(Vector3 syncedVector, Vector3 syncedVector2)
        {
            Debug.Log("Doing stuff VECTOR3 X 2..." + syncedVector + " : " + syncedVector2);
        }

        public void CallDoStuffWithRig(Rigidbody syncedRigidbody)
        {
            SyncProjectileDataType type = SyncProjectileDataType.RigidBody;
            // The buffer is sized for the type byte followed by the RigidBodyIndex Player and
            // Index values.
            var sendData = new byte[3];

            // A null rigidbody, or one without a RigidBodyIndex component, returns early and
            // nothing is sent.
            if (syncedRigidbody == null)
            {
                return;
            }

            RigidBodyIndex rigIndex = syncedRigidbody.GetComponent<RigidBodyIndex>();

            if (rigIndex == null)
            {
                Debug.LogError("Tyvärr Kalle, wigidbody har ingen RIgidBodyIndex");
                return;
            }

            MemoryStream stream = new MemoryStream(sendData);
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                //Type
                writer.Write((byte)type);
                writer.Write(rigIndex.Player);
                writer.Write(rigIndex.Index);
            }

            RequestAction(sendData);
        }

        public void DoStuffWithRig(Rigidbody syncedRigidbody)
        {
            Debug.Log("Doing stuff RIG..." + syncedRigidbody);
        }

        public void CallDoStuffWithRigAndVector3(Rigidbody syncedRigidbody, Vector3 syncedVector2)
        {
            SyncProjectileDataType type = SyncProjectileDataType.RigidBodyVector3;
            // The size is the 3 bytes of the rigidbody form plus 3 floats, giving 15.
            var sendData = new byte[3 + sizeof (float)*3];

            if (syncedRigidbody == null)
            {
                return;
            }

            RigidBodyIndex rigIndex = syncedRigidbody.GetComponent<RigidBodyIndex>();

            if (rigIndex == null)
            {
                Debug.LogError("Tyvärr Kalle, wigidbody har ingen RIgidBodyIndex");
                return;
            }

            MemoryStream stream = new MemoryStream(sendData);
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                //Type
                writer.Write((byte)type);
                writer.Write(rigIndex.Player);
                writer.Write(rigIndex.Index);
                writer.Write(syncedVector2.x);
                writer.Write(syncedVector2.y);
                writer.Write(syncedVector2.z);
            }

            RequestAction(sendData);
        }

        public void DoStuffWithRigAndVector3(Rigidbody syncedRigidbody, Vector3 syncedVector2)
        {
            Debug.Log("Doing stuff RIG VECTOR3..." + syncedRigidbody + " : " + syncedVector2);
        }
    }
}
