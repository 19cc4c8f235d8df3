/*
 * A MonoBehaviour with no members or behaviour of its own.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class NetworkGun : MonoBehaviour
    {
    }
}
