/*
 * Holds the scene's list of loot id and prefab entries and exposes the last awoken database as
 * Instance, so lookups through Instance work only after Awake. Both lookups scan the list: with
 * duplicate ids the first entry wins, and GetDataEntry gives null for an unknown id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landfall.Network
{
    public class LootDatabase : MonoBehaviour
    {
        [Serializable]
        public class DataEntry
        {
            public int id;
            public GameObject prefab;
        }

        public static LootDatabase Instance { get; private set; }

        [SerializeField]
        private List<DataEntry> m_Entries = default;

        private void Awake()
        {
            Instance = this;
        }

        public bool HasDataEntry(int id)
        {
            return m_Entries.Exists(entry => entry.id == id);
        }

        public DataEntry GetDataEntry(int id)
        {
            return m_Entries.Find(entry => entry.id == id);
        }
    }
}
