/*
 * An empty MonoBehaviour used only as a marker component.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class ServerNetworkVehicle : MonoBehaviour
    {
    }
}
