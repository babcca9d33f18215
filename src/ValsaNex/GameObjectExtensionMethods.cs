/*
 * Tests a GameObject's layer against a bitmask in which bit n stands for layer n.
 */
using UnityEngine;

namespace ValsaNex
{
    public static class GameObjectExtensionMethods
    {
        public static bool IsInLayerMask(this GameObject go, int layerMask)
        {
            return (layerMask & (1 << go.layer)) != 0;
        }
    }
}
