/*
 * Connects a Photon peer to a configured server and lets number keys 2 and 3 move the client
 * between interest groups. Start creates the peer with this component as its listener, so the
 * IPhotonPeerListener methods below receive its debug output, operation responses, status changes
 * and events, and mostly just log them. ChangeGroup keeps the current group in m_Groups, and
 * Update reads that field every frame. The player prefab is instantiated once when OnJoinedRoom
 * runs.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using TABGPhoton.Common;

namespace Landfall.Network
{
    public class NetworkTest : MonoBehaviour, IPhotonPeerListener
    {

        [SerializeField]
        private GameObject m_PlayerObject = default;

        private GameObject m_SpawnedPlayer;

        [SerializeField]
        private string m_ServerAddress = "localhost:5055";

        void Start ()
        {
            // The peer reports back through this object, so construction must come before Connect
            // and before any ChangeGroup call dereferences m_Peer.
            m_Peer = new PhotonPeer(this);
            // The second argument is the application name the server is asked to load.
            m_Peer.Connect(m_ServerAddress, "Game");
        }

        PhotonPeer m_Peer;

        /// <summary>
        /// Null until the first ChangeGroup call; after that it is a one-element array holding the
        /// current group.
        /// </summary>
        byte[] m_Groups;

        void Update()
        {

            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                ChangeGroup(2);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                ChangeGroup(3);
            }

            // Before any key press there is no group to log, so the per-frame log is skipped.
            if (m_Groups == null)
            {
                return;
            }
            Debug.Log("Group: " + m_Groups[0]);
        }

        void OnJoinedLobby()
        {

        }

        void OnPhotonRandomJoinFailed()
        {
            Debug.Log("No rooms: ");
        }

        void OnJoinedRoom()
        {
            Debug.Log("Joined room");

            SpawnPlayer();
        }

        /// <summary>
        /// Tells the server to drop the previous group and add the new one in a single operation.
        /// On the first call prev is null, so only AddToGroup is sent; pressing 2 then 3 sends
        /// Remove {2}, Add {3}.
        /// </summary>
        void ChangeGroup(byte group)
        {
            var prev = m_Groups;
            var now = new byte[] { group };

            // m_Groups is replaced before the request goes out, so the local value changes even if
            // the server rejects it.
            m_Groups = now;

            var eventData = new Dictionary<byte, object>();

            if (prev != null)
            {
                eventData[(byte)ParameterKey.RemoveFromGroup] = prev;
            }
            if (now != null)
            {
                eventData[(byte)ParameterKey.AddToGroup] = now;
            }

            // The final true asks Photon to send the operation reliably.
            m_Peer.OpCustom((byte)OperationCode.ChangeGroups, eventData, true);
        }

        void SpawnPlayer()
        {
            m_SpawnedPlayer = Instantiate(m_PlayerObject);
        }

        #region IPhotonPeerListener implementation

        public void DebugReturn(DebugLevel level, string message)
        {
            Debug.Log(level.ToString() + " : " + message);
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            Debug.Log("Op: " + (OperationCode)operationResponse.OperationCode);

            switch ((OperationCode)operationResponse.OperationCode)
            {
                // ClientInit responses are recognised but take no action; every response is
                // already logged above.
                case OperationCode.ClientInit:

                    break;
            }
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            Debug.Log("Status: " + statusCode.ToString());
        }

        public void OnEvent(EventData eventData)
        {
            switch ((EventCode)eventData.Code)
            {
                case EventCode.AppStats:
                    Debug.Log ("AppStats Event: ");
                    break;
                case EventCode.ErrorInfo:
                    Debug.Log ("ErrorInfo Event: ");
                    break;
                case EventCode.GameList:
                    Debug.Log("GameList Event: ");
                    break;
                case EventCode.GameListUpdate:
                    Debug.Log("GameListUpdate Event: ");
                    break;
                case EventCode.Join:
                    Debug.Log("Join Event: ");
                    break;
                default:
                    // Any code not listed is logged as a raw number.
                    Debug.Log("Unhanlded Event: " + eventData.Code);
                    break;
            }
        }

        #endregion
    }
}
