using UnityEngine;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Serializable set for variation, used by Sound to handle volume and pitch variations
	/// </summary>
	[System.Serializable]
	public class SoundVariation
	{
		/// <summary>
		/// Whether to use variation or not
		/// </summary>
		public bool useVariation;
		/// <summary>
		/// Minimum variation
		/// </summary>
		public float minimum = 0.9f;
		/// <summary>
		/// Maximum variation
		/// </summary>
		public float maximum = 1.1f;
		/// <summary>
		/// Random value
		/// </summary>
		public float value
		{
			// Returns a new random value on every read, so read it once per play.
			get
			{
				//If using variation, give random variation
				if(useVariation)
				{
					// Float Range includes both ends. With the defaults this gives 0.9 to 1.1.
					return Random.Range(minimum, maximum);
				}
				//Otherwise return 1, meaning no variation
				return 1;
			}
		}
	}
}
