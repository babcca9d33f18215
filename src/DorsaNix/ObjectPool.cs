using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Object pool is used to reuse gameobjects in complet ram saving and performance increase Kappa
/// </summary>
namespace DorsaNix
{
    /// <summary>
    /// pooledObjects[i] holds the inactive instances of objectPrefabs[i], and objects are matched
    /// to a pool by name only.
    /// </summary>
    public class ObjectPool : Singleton<ObjectPool>
    {
        //This part we must feed the script information
        public GameObject[] objectPrefabs;
        public List<GameObject>[] pooledObjects;
        /// <summary>
        /// Initial counts per prefab index. Prefabs past the end of this array use
        /// defaultBufferAmount. For example, 4 prefabs with {5, 2} buffer 5, 2, 3 and 3.
        /// </summary>
        public int[] amountToBuffer;
        public int defaultBufferAmount = 3;

        //These object are just used to tidy up our scene hierarchy
        public GameObject InactiveObjects,
                          ActiveObjects;
        
        private void Awake()
        {
            //Here we create our gameobject structure
            //First we find out much we have to pool
            //Then we create our first list of objects (if exists)
            pooledObjects = new List<GameObject> [objectPrefabs.Length];

            //Then create our list for our specific prefab
            //and instantiate the prefabs into "InactiveObject" for later use
            //After this is done we make sure the bool setter is called and object are renamed
            int i = 0;
            foreach (GameObject obj in objectPrefabs)
            {
                pooledObjects[i] = new List<GameObject>();

                int bufferAmount;

                if (i < amountToBuffer.Length)
                {
                    bufferAmount = amountToBuffer[i];
                }
                else
                {
                    bufferAmount = defaultBufferAmount;
                }

                for (int n = 0; n < bufferAmount; n++)
                {
                    GameObject newObj = Instantiate(obj);
                    // Giving the instance the prefab's name without "(Clone)" makes it match its
                    // prefab in PoolObject.
                    newObj.name = obj.name;
                    // PoolObject reparents under InactiveObjects, so that field must be assigned
                    // before Awake.
                    PoolObject(newObj);
                }

                i++;
            }
        }

        //Basically mainly created to be used from the spawner
        //It will check through our lists to see if we have the requested object by name
        //then "activate" and return it if we have and there is still spaces
        public GameObject GetObjectForType(string objectType, bool onlyPooled)
        {
            // The search is linear by name, and the first prefab with a matching name wins.
            // Prefabs with the same name therefore share the first pool.
            for (int i = 0; i < objectPrefabs.Length; i++)
            {
                GameObject prefab = objectPrefabs[i];
                if (prefab.name == objectType)
                {
                    
                        // Takes the front entry. RemoveAt(0) shifts the rest, so the cost grows
                        // with the pool size.
                        if (pooledObjects[i].Count > 0)
                        {
                            GameObject obj = pooledObjects[i][0];

                            pooledObjects[i].RemoveAt(0);

                            //New items are activated and placed in the prefabs tree
                            obj.transform.parent = ActiveObjects.transform;
                            // The object is reparented before activation, so OnEnable handlers
                            // such as Despawner's timer run with it already under ActiveObjects.
                            obj.SetActive(true);
                            return obj;
                        }
                        else if (!onlyPooled)
                        {
                            // This new instance is not renamed; its "(Clone)" name is still
                            // accepted by PoolObject. Under ActiveObjects, RepoolAll returns it.
                            GameObject newObj = Instantiate(objectPrefabs[i]);
                            newObj.transform.parent = ActiveObjects.transform;
                            return newObj;
                        }
                    // The search stops at the first name match even when its pool is empty. The
                    // method returns null when no name matches or when onlyPooled blocks a new
                    // instance.
                    break;
                }
            }
            return null;
        }

        public void PoolObject(GameObject obj)
        {
            for (int i = 0; i < objectPrefabs.Length; i++)
            {
                string prefabName = objectPrefabs[i].name;
                string cloneName = objectPrefabs[i].name + "(Clone)";
                // An object whose name matches neither form is skipped: it stays active and is not
                // listed.
                if (obj.name.Equals(prefabName) || obj.name.Equals(cloneName))
                {
                    obj.SetActive(false);

                    //Object are also placed in the inactiveprefabs tree;
                    obj.transform.parent = InactiveObjects.transform;

                    //Finally addddded to the list
                    pooledObjects[i].Add(obj);
                    break;
                }
            }
        }

        /// <summary>
        /// I Created this to be able to get a list of objects to repool
        /// In our arcadeshooter game so we could clear the screen from unused
        /// projectiles.
        /// This require that the objects to be repooled are people of the Activeobject
        /// tree
        /// </summary>
        public void RepoolAll()
        {
            // Nothing happens when ActiveObjects is unassigned or has no children.
            if (ActiveObjects != null)
            {
                int count = 0;
                // The children are copied first because PoolObject reparents each one, which
                // changes ActiveObjects' child list while it is being walked.
                GameObject[] objectsToRepool = new GameObject[ActiveObjects.transform.childCount];

                if (objectsToRepool.Length <= 0)
                {
                    return;
                }

                foreach(Transform tf in ActiveObjects.transform)
                {
                    objectsToRepool[count] = tf.gameObject;
                    count++;
                }

                for (int i = 0; i < objectsToRepool.Length; i++)
                {
                    // Children whose name matches no prefab stay under ActiveObjects.
                    PoolObject(objectsToRepool[i]);
                }

            }
        }
    }
}
