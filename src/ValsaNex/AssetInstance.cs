using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// An asset whose instance is a live GameObject carrying TBehaviour, made on first use and
    /// again after it was destroyed.
    /// </summary>
    public class AssetInstance<TAsset, TBehaviour> : ScriptableObject
        where TAsset : AssetInstance<TAsset, TBehaviour>
        where TBehaviour : BehaviourInstance<TBehaviour, TAsset>
    {
        private TBehaviour _instance;

        public TBehaviour instance
        {
            get
            {
                if (_instance == null)
                {
                    // Made inactive so asset is set before the behaviour's Awake runs.
                    GameObject go = new GameObject(name);
                    go.SetActive(false);
                    _instance = go.AddComponent<TBehaviour>();
                    _instance.asset = (TAsset)this;
                    go.SetActive(true);
                }

                return _instance;
            }
        }
    }

    /// <summary>
    /// The behaviour side of an AssetInstance, linked back to its asset.
    /// </summary>
    public class BehaviourInstance<TBehaviour, TAsset> : MonoBehaviour
        where TBehaviour : BehaviourInstance<TBehaviour, TAsset>
        where TAsset : AssetInstance<TAsset, TBehaviour>
    {
        public TAsset asset { get; internal set; }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
