/*
 * Assigns the given material to each Renderer found on this object and its descendants.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class PlayerMaterialSwapper : MonoBehaviour
    {
        public void SetMaterial(Material material)
        {
            foreach (var playerRenderer in gameObject.GetComponentsInChildren<Renderer>())
            {
                playerRenderer.material = material;
            }
        }
    }
}
