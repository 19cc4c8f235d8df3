// Stand-in for the Photon client library (ExitGames.Client.Photon, Photon.Realtime), with only the members the
// project calls, and GameServer: a plain in-process stand-in for the game server that it talks to.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte
    {
        INFO = 3
    }

    public enum StatusCode
    {
        Connect = 1024
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationResponse
    {
        public byte OperationCode;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    public class PhotonPeer
    {
        internal readonly IPhotonPeerListener m_Listener;

        public PhotonPeer(IPhotonPeerListener listener)
        {
            m_Listener = listener;
        }

        /// <summary>
        /// Connects and reports Connect to the listener at once, while the real PhotonPeer connects
        /// asynchronously and calls OnStatusChanged only from Service.
        /// </summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            GameServer.s_Peers.Add(this);
            m_Listener.OnStatusChanged(StatusCode.Connect);
            return true;
        }

        // Delivery is immediate.
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            if (!GameServer.s_Peers.Contains(this))
                return false;
            m_Listener.DebugReturn(DebugLevel.INFO, "OpCustom " + customOpCode + ": " + string.Join(", ", customOpParameters.Select(p =>
                p.Key + "=" + (p.Value is byte[] bytes ? "[" + string.Join(", ", bytes) + "]" : p.Value))));
            GameServer.Receive(this, customOpCode, customOpParameters);
            return true;
        }
    }

    // The game server: it answers each operation, and passes all but ChangeGroups on as an event of the same code
    // and parameters to every connected peer, the sender included.
    public static class GameServer
    {
        private const byte ChangeGroups = 248;
        internal static readonly List<PhotonPeer> s_Peers = new List<PhotonPeer>();
        internal static readonly List<global::Photon.Realtime.Room> s_Rooms = new List<global::Photon.Realtime.Room>();

        internal static void Receive(PhotonPeer sender, byte code, Dictionary<byte, object> parameters)
        {
            sender.m_Listener.OnOperationResponse(new OperationResponse { OperationCode = code });
            if (code == ChangeGroups)
                return;
            foreach (var peer in s_Peers.ToArray())
                peer.m_Listener.OnEvent(new EventData { Code = code, Parameters = parameters });
        }

        // Drops every connection and room, for the host side.
        public static void Reset()
        {
            s_Peers.Clear();
            s_Rooms.Clear();
        }
    }
}

namespace Photon.Realtime
{
    public class Room
    {
        public Hashtable CustomProperties { get; internal set; }
    }

    public class LoadBalancingClient
    {
        public Room CurrentRoom { get; private set; }

        /// <summary>
        /// True here means a matching room was found and joined; the real client only reports
        /// whether the request could be sent, with the outcome in later callbacks.
        /// </summary>
        public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties)
        {
            CurrentRoom = ExitGames.Client.Photon.GameServer.s_Rooms.Find(room => expectedCustomRoomProperties.Keys.Cast<object>()
                .All(key => Equals(room.CustomProperties[key], expectedCustomRoomProperties[key])));
            return CurrentRoom != null;
        }

        public bool OpCreateRoom(Hashtable customRoomProperties)
        {
            CurrentRoom = new Room { CustomProperties = customRoomProperties };
            ExitGames.Client.Photon.GameServer.s_Rooms.Add(CurrentRoom);
            return true;
        }
    }
}
