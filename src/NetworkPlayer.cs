/*
 * Stores the server handler, control flag and player client passed to GetControl, each call
 * replacing the earlier values.
 */
using TABGPhoton.Common;
using UnityEngine;

namespace Landfall.Network
{
    public class NetworkPlayer : MonoBehaviour
    {
        private PhotonServerHandler m_ServerHandler;
        private bool m_HasControl;
        private TABGPlayerClient m_Player;

        public void GetControl(PhotonServerHandler serverHandler, bool control, TABGPlayerClient player)
        {
            m_ServerHandler = serverHandler;
            m_HasControl = control;
            m_Player = player;
        }
    }
}
