using System;
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Run-time data kept by an AssetObject.
    /// </summary>
    public interface IAssetCache
    {
    }

    /// <summary>
    /// An asset with a run-time cache, made on first use and filled by CacheSetup.
    /// </summary>
    public class AssetObject<TCache> : ScriptableObject where TCache : IAssetCache
    {
        private TCache _cache;
        private bool cacheMade;

        public TCache cache
        {
            get
            {
                if (!cacheMade)
                {
                    // Kept before CacheSetup, so CacheSetup can read cache itself.
                    _cache = Activator.CreateInstance<TCache>();
                    cacheMade = true;
                    CacheSetup();
                }

                return _cache;
            }
        }

        protected virtual void CacheSetup()
        {
        }
    }
}
