using UnityEngine;
using UnityEngine.UI;

namespace ValsaNex.ObjectPooling
{
	/// <summary>
	/// Object pooling - attaches to objects ran through an object pool
	/// </summary>
	public class PoolBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Must be set before Awake, because Awake reads pool.instance.
		/// </summary>
		public ObjectPool pool;
		protected ObjectPoolBehaviour poolBehaviour;

		public virtual void Copy(PoolBehaviour original) { }
		public virtual void OnCreated() { }

		/// <summary>
		/// Awake here as an example - easiest way to get the ObjectPoolBehaviour since it is a ScriptableObject,
		/// can't do standard event based notifications
		/// </summary>
		protected virtual void Awake()
		{
			// A null pool throws here.
			poolBehaviour = pool.instance;
		}

		protected virtual void OnDestroy()
		{
			// Lets the pool drop this entry so it is not handed out again.
			poolBehaviour.ObjectDestroyed(this);
		}

		/// <summary>
		/// Returns the object to the pool
		/// </summary>
		public void ReturnToPool()
		{
			// Does nothing unless this object belongs to that pool and is currently active.
			poolBehaviour.ReturnToPool(this);
		}
	}

	/// <summary>
	/// Object pooling - extension methods for PoolBehaviours for easy instantiating
	/// </summary>
	public static class PoolBehaviourExtensionMethods
	{
		/// <summary>
		/// Creates a pooled instance and resets its position
		/// </summary>
		/// <typeparam name="T">Type of T</typeparam>
		/// <param name="original"></param>
		public static T Create<T>(this T original) where T : PoolBehaviour
		{
			// Uses the world origin with no rotation.
			return Create(original, Vector3.zero, Quaternion.identity);
		}
		/// <summary>
		/// Creates a pooled instance at the defined position
		/// </summary>
		/// <param name="position">Position to set in world space</param>
		public static T Create<T>(this T original, Vector3 position) where T : PoolBehaviour
		{
			return Create(original, position, Quaternion.identity);
		}
		/// <summary>
		/// Creates a pooled instance at the defined position and rotation
		/// </summary>
		/// <param name="position">Position to set in world space</param>
		/// <param name="rotation">Rotation</param>
		public static T Create<T>(this T original, Vector3 position, Quaternion rotation) where T : PoolBehaviour
		{
			if(original.pool == null)
			{
				Debug.LogWarning("Warning! PoolBehaviour " + original.gameObject.name + " does not have a pool asset referenced.");
				return null;
			}
			// Pull has already notified IPoolAttachment components by this point. They see the
			// object before Copy and OnCreated run.
			T clone = original.pool.instance.Pull<T>(original);
			if(clone == null)
			{
				return null;
			}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			//Additional actions to perform when created - in this case, we need copy all the parameters from the original object
			clone.Copy(original);
			//Additional actions one time when created
			clone.OnCreated();
			//Return final object
			return clone;
		}
	}
}
