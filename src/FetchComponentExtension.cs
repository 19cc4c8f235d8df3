/*
 * Returns the object's component of type T, adding a new one when GetComponent finds none, so the
 * result is never missing.
 */
using UnityEngine;

namespace Landfall.Network
{
    public static class FetchComponentExtension
    {
        // The object's T, added when it has none.
        public static T FetchComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
