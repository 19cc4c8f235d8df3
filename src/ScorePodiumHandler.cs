/*
 * Shows finishing players on podiums, which are this object's children. Awake caches the children
 * and hides them, and takes the PhotonServerHandler found in the scene. Populate pairs each player
 * in list order with the podium of the same index. It shows the podium, writes the upper-cased
 * name into the podium's TextMeshPro and spawns a networked copy of the player there. The handler
 * supplies the prefab, the local player's group and the enemy material.
 */
using System.Collections.Generic;
using TABGPhoton.Common;
using TMPro;
using UnityEngine;

namespace Landfall.Network
{
    public class ScorePodiumHandler : MonoBehaviour
    {

        private GameObject[] m_Podiums;
        private PhotonServerHandler m_ServerHandler;

        private void Awake()
        {
            //Find Server Handler
            m_ServerHandler = FindObjectOfType<PhotonServerHandler>();

            //Cache children and turn them all off
            int children = transform.childCount;
            m_Podiums = new GameObject[children];
            for (int i = 0; i < children; i++)
            {
                m_Podiums[i] = transform.GetChild(i).gameObject;
                m_Podiums[i].SetActive(false);
            }
        }

        /// <summary>
        /// Precondition: players.Count must not exceed the number of child podiums, because podium
        /// i is indexed directly.
        /// </summary>
        public void Populate(List<TABGPlayerClient> players)
        {
            var amount = players.Count;

            TABGPlayerClient player;
            for (int i = 0; i < amount; i++)
            {
                var podium = m_Podiums[i];
                player = players[i];

                // The podium is shown first: only active objects are searched for the TextMeshPro.
                podium.SetActive(true);
                podium.GetComponentInChildren<TextMeshPro>().text = player.PlayerName.ToUpper();

                // The returned object is not kept, so Populate keeps no reference to the spawned
                // players.
                SpawnPodiumPlayer(m_ServerHandler, players[i], podium.transform.position, podium.transform.rotation);
            }
        }

        /// <summary>
        /// Builds a podium figure with the podium's position and rotation. It marks it as an enemy
        /// when the group differs from the local player's, resets its gear to the player's GearData
        /// and, when possible, hands it the player's weapon.
        /// </summary>
        GameObject SpawnPodiumPlayer(PhotonServerHandler serverHandler, TABGPlayerClient player, Vector3 pos,
            Quaternion rot)
        {
            //Spawn network object
            GameObject net = Instantiate(serverHandler.PlayerObject, pos, rot);

            //Attach network data
            var syncData = net.FetchComponent<NetworkPlayer>();
            // The false argument is passed to GetControl together with the handler and player
            // data.
            syncData.GetControl(serverHandler, false, player);

            //Check if local player or other player and set materials
            if (player.GroupIndex != serverHandler.LocalPlayer.GroupIndex)
            {
                //Set enemy material
                net.GetComponent<PlayerMaterialSwapper>().SetMaterial(serverHandler.EnemyMaterial);
                net.GetComponent<Player>().isFriendly = false;
            }
            CharacterGearHandler gearhand = net.GetComponent<CharacterGearHandler>();
            if (gearhand == null)
            {
                Debug.LogError("No GearHandler can be found on player: " + player.PlayerName, net);
                // With no gear handler, the spawned object is left in the scene without gear or
                // weapon, and null is returned.
                return null;
            }

            gearhand.RemoveAllGear();
            gearhand.AttachGear(player.GearData);
            // A WeaponType of int.MaxValue means no weapon, and a type missing from the
            // LootDatabase is also skipped.
            if (player.WeaponType != int.MaxValue)
            {
                if (LootDatabase.Instance.HasDataEntry(player.WeaponType))
                {
                    var g = Instantiate(LootDatabase.Instance.GetDataEntry(player.WeaponType).prefab);
                    // The weapon prefab instance is given to the InteractionHandler as a Pickup,
                    // with 2 as the delay argument.
                    net.GetComponent<InteractionHandler>().NetworkPickUpWIthDelay(2, g.GetComponent<Pickup>());
                }
            }
            return net;
        }
    }
}
