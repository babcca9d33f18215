/*
 * On Awake, makes this component the persistent singleton through StayAlive. On the instance that
 * survives, it clones each non-null prefab in initializeObjects, keeps the prefab's name, and
 * parents the clone under this object when parentToSelf is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Setup that creates and initializes the listed objects every time the game is initialized.
    /// </summary>
    public class SingletonSetup : ValsaNex.SingletonBehaviour<SingletonSetup>
    {
        public bool parentToSelf;
        public List<GameObject> initializeObjects;


        void Awake()
        {
            StayAlive();

            // StayAlive destroys a duplicate only at frame end, so the duplicate must skip cloning
            // here.
            if (this == instance)
            {
                for (int i = 0; i < initializeObjects.Count; i++)
                {
                    if (initializeObjects[i] != null)
                    {
                        GameObject obj = GameObject.Instantiate(initializeObjects[i]);
                        obj.name = initializeObjects[i].name;
                        
                        if (parentToSelf)
                        {
                            obj.transform.parent = transform;
                        }
                    }
                }
            }
        }
    }
}
