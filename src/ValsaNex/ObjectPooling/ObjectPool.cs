/*
 * Asset created from the Create menu that holds settings for one object pool. These are the prefab
 * to copy, whether size is unlimited, the size limit, whether extra objects may go over it, and
 * how long idle extras live. It exposes them only through get-only properties, so other code reads
 * the values set in the inspector but cannot change them.
 */
using UnityEngine;

namespace ValsaNex.ObjectPooling
{
    [CreateAssetMenu(menuName = "ValsaNex/ObjectPool")]
    public class ObjectPool : AssetInstance<ObjectPool, ObjectPoolBehaviour>
    {
        [Tooltip("The prefab to instantiate for pool objects. Object must have PoolBehaviour script attached.")]
        [SerializeField] protected PoolBehaviour _poolPrefab;

        [Tooltip("Whether this object pool can keep infinite amount of objects in memory.")]
        [SerializeField] protected bool _noLimit;

        [Tooltip("The amount of objects this pool can keep in memory.")]
        [SerializeField] protected int _maxPoolSize = 100;

        [Tooltip("Whether to allow overflow of object limit. If set, objects created over the limit will be deleted from memory after some idle time.")]
        [SerializeField] protected bool _allowOverFlow = true;

        [Tooltip("Time in seconds before idle overflow objects are destroyed from memory.")]
        [SerializeField] protected float _overFlowTime = 5f;

        /// <summary>
        /// Each property returns its serialized field directly.
        /// </summary>
        public PoolBehaviour poolPrefab { get { return _poolPrefab; } }
        public bool noLimit { get { return _noLimit; } }
        public int maxPoolSize { get { return _maxPoolSize; } }
        public bool allowOverFlow { get { return _allowOverFlow; } }
        public float overFlowTime { get { return _overFlowTime; } }
    }
}
