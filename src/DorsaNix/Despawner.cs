using UnityEngine;

namespace DorsaNix
{
    //This script are made to despawn unused objects
    public class Despawner : MonoBehaviour
    {
        //How many seconds before the object should despawn
        public float LifeTime;

        //Should the object be pooled or detroyed. Objectpooling is WAY faster
        public bool Pool;

        //When enabled invoke the Despawn method after LifeTime seconds
        private void OnEnable()
        {
            // This runs on every enable, so a pooled object gets a new scaled-time countdown each
            // time it comes out of the pool.
            Invoke("Despawn", LifeTime);
        }

        //A countdown left from an earlier use ends when the object is disabled
        private void OnDisable()
        {
            CancelInvoke("Despawn");
        }

        //Based on the Pool boolean decide if it should pool or destroy
        void Despawn()
        {
            if (Pool)
            {
                try
                {
                    // PoolObject files only objects named like a pool prefab or that name plus
                    // "(Clone)". Any other object stays active.
                    Singleton<ObjectPool>.Instance.PoolObject(gameObject);
                }
                catch (UnityException e)
                {
                    // Checked after the failure so the log can tell a missing pool apart from
                    // other errors.
                    if (Singleton<ObjectPool>.Instance == null)
                    {
                        Debug.LogError("Error trying to pool " + gameObject.name + " \nObjectpool instance is null! Make sure there is a objectpool instance in the scene.");
                    }

                    Debug.LogError("Error trying to pool " + gameObject.name + " \n" + e.ToString() );
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
