namespace ValsaNex.ObjectPooling
{
	/// <summary>
	/// A pool attachment that is notified when its <see cref="PoolBehaviour"/> is created or returned to the pool.
	/// </summary>
	public interface IPoolAttachment
	{
		/// <summary>
		/// Each hook receives the PoolBehaviour whose creation or return triggered it.
		/// </summary>
		void ObjectCreated(PoolBehaviour poolObj);
		void ObjectReturned(PoolBehaviour poolObj);
	}
}
