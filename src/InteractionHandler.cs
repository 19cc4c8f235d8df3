/*
 * Keeps one pending pickup and parents it under this object in the first Update at or after its
 * due engine time; a new request replaces any pickup still pending. Example: delay 2 at time 0
 * lands on the frame where Time.time reaches 2.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class InteractionHandler : MonoBehaviour
    {
        private Pickup m_PendingPickup;
        private float m_PickUpTime;

        // After delay seconds of engine time the character holds the pickup.
        public void NetworkPickUpWIthDelay(float delay, Pickup pickup)
        {
            m_PendingPickup = pickup;
            m_PickUpTime = Time.time + delay;
        }

        private void Update()
        {
            if (m_PendingPickup != null && Time.time >= m_PickUpTime)
            {
                m_PendingPickup.transform.SetParent(transform);
                m_PendingPickup = null;
            }
        }
    }
}
