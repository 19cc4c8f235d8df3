/*
 * Component with one flag, isFriendly, which starts true.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class Player : MonoBehaviour
    {
        public bool isFriendly = true;
    }
}
