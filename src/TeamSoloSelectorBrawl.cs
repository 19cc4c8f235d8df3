/*
 * In Awake, hides both wall sets and then turns on the one that matches the match type. A
 * non-network match always gets the team walls. A network match reads its MatchMode from the
 * current room's custom properties.
 */
using TABGPhoton.Common;
using UnityEngine;

namespace Landfall.Network
{
    public class TeamSoloSelectorBrawl : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_TeamWalls = default;
        [SerializeField]
        private GameObject m_SoloWalls = default;

        private void Awake()
        {
            m_SoloWalls.SetActive(false);
            m_TeamWalls.SetActive(false);

            if (!PhotonServerConnector.IsNetworkMatch)
            {
                m_TeamWalls.SetActive(true);
                return;
            }


            MatchMode matchMode = MatchMode.SOLO;
            // The value stored under MATCHMODE_KEY is cast directly to MatchMode and replaces the
            // SOLO set just above.
            matchMode = (MatchMode) PhotonServerConnector.Client.CurrentRoom.CustomProperties[TABGKeys.MATCHMODE_KEY];
            switch (matchMode)
            {
                case MatchMode.SOLO:
                    m_SoloWalls.SetActive(true);
                    break;
                case MatchMode.SQUAD:
                    m_TeamWalls.SetActive(true);
                    break;
                // Any mode other than SOLO or SQUAD falls back to the solo walls.
                default:
                    m_SoloWalls.SetActive(true);
                    break;
            }
        }
    }
}
