/*
 * Instantiates the prefab of each loot id through LootDatabase.Instance, parents the copy under
 * this object and records it, so RemoveAllGear destroys exactly the gear this handler added. An id
 * missing from the database gives a null entry from GetDataEntry, and reading its prefab then
 * throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Landfall.Network
{
    /// <summary>
    /// Dresses a character in copies of the loot prefabs of its gear.
    /// </summary>
    public class CharacterGearHandler : MonoBehaviour
    {
        private readonly List<GameObject> m_Gear = new List<GameObject>();

        public void RemoveAllGear()
        {
            foreach (var gear in m_Gear)
            {
                Destroy(gear);
            }
            m_Gear.Clear();
        }

        public void AttachGear(int[] gearData)
        {
            foreach (var id in gearData)
            {
                var gear = Instantiate(LootDatabase.Instance.GetDataEntry(id).prefab);
                gear.transform.SetParent(transform);
                m_Gear.Add(gear);
            }
        }
    }
}
