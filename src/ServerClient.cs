/*
 * Holds serialized scene references for match setup: objects for battle royale, deathmatch, dev
 * test and bomb modes, the ring, the plane, special loot presets and single pickups for bomb, soul
 * and blessing. Only the soul and bomb pickups are exposed, as read-only properties, and the code
 * shown reads none of the other fields.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using ExitGames.Client.Photon;
using TABGPhoton.Common;
using Random = UnityEngine.Random;

namespace Landfall.Network
{
    public class ServerClient : MonoBehaviour
    {

        [SerializeField]
        private GameObject m_BattleRoyaleObject = default;
        [SerializeField]
        private GameObject m_DeathmatchObject = default;

        [SerializeField]
        private GameObject m_DevTestObject = default;

        [SerializeField]
        private GameObject m_BombObject = default;

        [SerializeField]
        private GameObject m_TheRing = default;
        [SerializeField]
        private GameObject m_Plane = default;

        [SerializeField]
        private LootPreset[] m_SpecialLoot = default;

        //Preset
        [SerializeField]
        private LootPreset m_BlessingLootPreset = default;
        [SerializeField]
        private LootPreset m_SpellDropLootPreset = default;

        [Header("Special Single Loot Items")]

        //bomb
        [SerializeField]
        private Pickup m_BombPreset = default;
        //Soul
        [SerializeField]
        private Pickup m_SoulPreset = default;
        //Blessing
        [SerializeField]
        private Pickup m_BlessingPreset = default;

        /// <summary>
        /// These expression-bodied properties return the assigned prefab references, and they are
        /// null if nothing was assigned.
        /// </summary>
        public Pickup SoulPickup => m_SoulPreset;
        public Pickup BombPickup => m_BombPreset;
    }
}
