/*
 * While emit is set, creates DemoObj copies at this object's position, at a rate of emission
 * objects per second.
 */
using UnityEngine;

namespace ValsaNex.ObjectPooling
{
    public class DemoSpawner : MonoBehaviour
    {
        public DemoObj spawnObject;

        public bool emit;
        public float emission = 1f;

        private float spawnTimer;

        private void Update()
        {
            if (emit)
            {
                // The timer carries remainders between frames. E.g. timer 0.2, emission 3 and a
                // 0.5 s frame give -1.3, so the loop spawns twice and leaves 0.7.
                spawnTimer -= emission * Time.deltaTime;
                while (spawnTimer <= 0f)
                {
                    spawnTimer += 1f;
                    SpawnNewObject();
                }
            }
        }

        private void SpawnNewObject()
        {
            if(spawnObject != null)
            {
                // The created object is then placed at the spawner's position.
                DemoObj dObj = spawnObject.Create(transform.position);
                dObj.transform.position = transform.position;
            }
        }
    }
}
