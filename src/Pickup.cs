/*
 * Empty component; InteractionHandler takes objects carrying it as pickups.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class Pickup : MonoBehaviour
    {
    }
}
