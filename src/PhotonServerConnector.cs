using System.Collections;
using Photon.Realtime;
using TABGPhoton.Common;
using UnityEngine;

namespace Landfall.Network
{
    /// <summary>
    /// Joins or creates a room of its match mode. A scene without a connector is offline play.
    /// </summary>
    public class PhotonServerConnector : MonoBehaviour
    {
        public static bool IsNetworkMatch { get; private set; }
        public static LoadBalancingClient Client { get; private set; }

        [SerializeField]
        private MatchMode m_MatchMode = MatchMode.SOLO;

        private void Awake()
        {
            Client = new LoadBalancingClient();
            var roomProperties = new Hashtable();
            roomProperties[TABGKeys.MATCHMODE_KEY] = m_MatchMode;
            if (!Client.OpJoinRandomRoom(roomProperties))
            {
                SendToScene("OnPhotonRandomJoinFailed");
                Client.OpCreateRoom(roomProperties);
            }
            IsNetworkMatch = true;
            SendToScene("OnJoinedRoom");
        }

        private void OnDestroy()
        {
            // The match is left with the connector.
            IsNetworkMatch = false;
        }

        private static void SendToScene(string message)
        {
            foreach (var go in FindObjectsOfType<GameObject>())
            {
                go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
