using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.ObjectPooling
{
	/// <summary>
	/// Object pooling - should be attached to a prefab using the ObjectPoolPlugin editor script
	/// </summary>
	public class ObjectPoolBehaviour : BehaviourInstance<ObjectPoolBehaviour, ObjectPool>
	{
		/// <summary>
		/// Shared by every pool and created by the first one to wake, so all pools end up under a
		/// single "ObjectPools" object.
		/// </summary>
		protected static GameObject poolContainer;

		private List<PoolBehaviour> _pool;
		/// <summary>
		/// Created on first use, so calls that run before Awake still get a list.
		/// </summary>
		private List<PoolBehaviour> pool
		{
			get
			{
				if(_pool == null)
				{
					_pool = new List<PoolBehaviour>();
				}
				return _pool;
			}
		}
		/// <summary>
		/// Amount active in pool (instantiated)
		/// </summary>
		public int activeAmount
		{
			get;
			private set;
		}

		/// <summary>
		/// Counts both active and inactive instances, not just the ones in use.
		/// </summary>
		public int count => pool.Count;
		public PoolBehaviour this[int index] => pool[index];

		//Overflow
		//If pool allows overflow, keeps track of the count to revert it back down to the max overflow
		//after overflow time
		private float overFlowTimer;
		/// <summary>
		/// Highest activeAmount since the last tick. OverFlowTick only destroys inactive objects
		/// above this count.
		/// </summary>
		private int overFlowCount;

		protected override void Awake()
		{
			base.Awake();
			//ObjectPools all have the same parent
			if(poolContainer == null)
			{
				poolContainer = new GameObject("ObjectPools");
				//Discussion point: Do pools need to persist through scenes, or do they just clean themselves up
				DontDestroyOnLoad(poolContainer);
			}
			//Set parent
			transform.parent = poolContainer.transform;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			//Cleanup pool
			for(int i = 0; i < pool.Count; i++)
			{
				Destroy(pool[i]);
			}
		}

		private void Update()
		{
			OverFlowUpdate();
		}

		/// <summary>
		/// Pulls an object from the pool
		/// </summary>
		/// <typeparam name="T">Type inheriting from PoolBehaviour</typeparam>
		/// <param name="original">Original PoolBehaviour to copy properties from</param>
		/// <returns></returns>
		public T Pull<T>(PoolBehaviour original) where T : PoolBehaviour
		{
			// A null result from PullObject passes through the cast as null. A pooled object that
			// is not a T throws InvalidCastException.
			return (T)PullObject(original);
		}
		/// <summary>
		/// Pulls an object from the pool
		/// </summary>
		/// <param name="original">Original PoolBehaviour to copy properties from</param>
		/// <returns></returns>
		protected PoolBehaviour PullObject(PoolBehaviour original)
		{
			if(original == null)
			{
				Debug.LogWarning("Warning! Cannot create pool object without original. Use PoolBehaviour.Create(); instead!");
				return null;
			}
			//Get inactive from pool
			PoolBehaviour pull = GetInactive();
			//If none found, check to see pull size is less than max amount
			if(pull == null)
			{
				pull = CreateNewObject(original);
			}
			//Object success or found
			if(pull != null)
			{
				// Only counted when an object was actually found or created.
				activeAmount++;
				//Keep track of the highest active amount between overflow ticks
				overFlowCount = Mathf.Max(overFlowCount, activeAmount);
				pull.gameObject.SetActive(true);
				pull.gameObject.name = original.gameObject.name;
				pull.transform.localScale = original.transform.localScale;
				// Parented under this pool so that ReturnToPool's reparenting puts it back in the
				// same place.
				pull.transform.parent = transform;
				//Notify components using IPoolAttachment of pull event
				IPoolAttachment[] attachments = pull.gameObject.GetComponentsInChildren<IPoolAttachment>();
				for(int i = 0; i < attachments.Length; i++)
				{
					attachments[i].ObjectCreated(pull);
				}
			}
			//return result
			return pull;
		}

		/// <summary>
		/// Gets an inactive object in the pool
		/// </summary>
		/// <returns></returns>
		private PoolBehaviour GetInactive()
		{
			for(int i = 0; i < pool.Count; i++)
			{
				if(pool[i] != null)
				{
					if(!pool[i].gameObject.activeSelf)
					{
						return pool[i];
					}
				}
				else
				{
					// Destroyed entries compare equal to null in Unity and are dropped here. The
					// i-- stops the next entry from being skipped.
					pool.RemoveAt(i);
					i--;
				}
			}
			return null;
		}

		/// <summary>
		/// Creates a new object
		/// </summary>
		/// <param name="original">Original object to copy properties from</param>
		/// <returns></returns>
		private PoolBehaviour CreateNewObject(PoolBehaviour original)
		{
			//Check to make sure there is a prefab for new objects
			if(asset.poolPrefab == null)
			{
				Debug.LogWarning("Warning: " + gameObject.name + " has no pool prefab set! Cannot create objects!");
				return null;
			}
			//If object pool has no limit or no max size, or hasn't reached max size, go ahead and make a new instance
			if(asset.noLimit || asset.maxPoolSize <= 0 || pool.Count < asset.maxPoolSize || asset.allowOverFlow)
			{
				PoolBehaviour newInstance = Instantiate(asset.poolPrefab, Vector3.zero, Quaternion.identity);
				newInstance.name = asset.poolPrefab.name;
				//Add new instance to the pool
				pool.Add(newInstance);
				//If pool is past max size
				if(pool.Count > asset.maxPoolSize)
				{
					//Start the timer to overflow back down to the max size after a certain amount of time has passed
					overFlowTimer = asset.overFlowTime;
					// Example with max 5: the pool grows to 8 and overFlowCount becomes 8, so the
					// first tick removes nothing. It then lowers overFlowCount to max(5, active).
					// If active is 2, the next tick destroys up to 3 inactive objects.
					overFlowCount = pool.Count;
				}
				return newInstance;
			}
			//Otherwise returns null
			return null;
		}

		/// <summary>
		/// Returns a pool object to the pool
		/// </summary>
		/// <param name="poolObj">PoolBehaviour object that belongs to this pool</param>
		public void ReturnToPool(PoolBehaviour poolObj)
		{
			//Check to make sure object is in the pool before returning it back
			if(pool.Contains(poolObj) && poolObj.gameObject.activeSelf)
			{
				// The activeSelf check above means a second return of the same object does
				// nothing, so activeAmount is not decremented twice.
				poolObj.gameObject.SetActive(false);
				//Reset parent/inactive heirarchy
				poolObj.transform.parent = transform;

				//Notify components using IPoolAttachment of return event
				IPoolAttachment[] attachments = poolObj.gameObject.GetComponentsInChildren<IPoolAttachment>(true);
				for(int i = 0; i < attachments.Length; i++)
				{
					attachments[i].ObjectReturned(poolObj);
				}
				activeAmount--;
			}
		}

		/// <summary>
		/// Removes a destroyed pool object from the pool
		/// </summary>
		/// <param name="poolObj">PoolBehaviour object that belongs to this pool</param>
		public void ObjectDestroyed(PoolBehaviour poolObj)
		{
			//Check to make sure object is in the pool before removing it
			if(pool.Contains(poolObj))
			{
				pool.Remove(poolObj);
				activeAmount--;
			}
		}

		/// <summary>
		/// Update overflow timer
		/// </summary>
		private void OverFlowUpdate()
		{
			//If pool does not allow overflow or has no limit, ignore this update
			if(!asset.allowOverFlow || asset.noLimit)
			{
				return;
			}
			//Subtract from timer and possibly return pool to normal size
			if(overFlowTimer > 0)
			{
				overFlowTimer -= Time.deltaTime;

				if(overFlowTimer <= 0)
				{
					OverFlowTick();
				}
			}
		}

		/// <summary>
		/// Returns overflowed pool back to the max size, removing any unused objects from memory
		/// </summary>
		protected void OverFlowTick()
		{
			//Get amount of empty spaces that need to be removed
			int overFlow = pool.Count - overFlowCount;

			//If there is room to overflow
			if(overFlow > 0)
			{
				for(int i = 0; i < pool.Count; i++)
				{
					//Remove any empty spaces in the pool
					if(!pool[i].gameObject.activeSelf)
					{
						Destroy(pool[i].gameObject);
						pool.RemoveAt(i);
						overFlow--;
						i--;
						// Stops once enough have been removed; active objects are never destroyed
						// here.
						if(overFlow == 0)
						{
							break;
						}
					}
				}
			}

			//Make sure overFlowCount is set to the max pool size, only counting the active amount
			overFlowCount = Mathf.Max(asset.maxPoolSize, activeAmount);
			//Check to see if further overflow is needed
			if(pool.Count > asset.maxPoolSize)
			{
				// Keeps ticking until the pool is back at or below maxPoolSize.
				overFlowTimer = asset.overFlowTime;
			}
		}
	}
}
