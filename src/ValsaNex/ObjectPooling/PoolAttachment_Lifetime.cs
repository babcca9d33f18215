/*
 * Sends its pooled object back to the pool when a timer runs out. The timer starts when the object
 * is created, stops when it is returned, and advances by frame time every Update.
 */
using UnityEngine;

namespace ValsaNex.ObjectPooling
{
    public class PoolAttachment_Lifetime : MonoBehaviour, IPoolAttachment
    {
        public TimerValue lifeTime;

        public void ObjectCreated(PoolBehaviour poolObj)
        {
            lifeTime.Run(()=> { poolObj.ReturnToPool(); }, false);
        }

        public void ObjectReturned(PoolBehaviour poolObj)
        {
            lifeTime.Stop();
        }

        private void Update()
        {
            lifeTime.Update(Time.deltaTime);
        }
    }
}
