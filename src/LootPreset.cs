/*
 * A serializable class with no members, holding no data.
 */
using System;

namespace Landfall.Network
{
    [Serializable]
    public class LootPreset
    {
    }
}
