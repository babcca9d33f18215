using UnityEngine;

namespace ValsaNex.GameEffects
{
	/// <summary>
	/// Screen shake data class with a modified version of perlin noise - uses unity's sine wave for randomness
	/// but customized it to be more like perlin noise (based transitions instead of random) since the screen shake
	/// is live and timed.
	/// </summary>
	[System.Serializable]
	public class ScreenShakeData
	{
		/// <summary>
		/// Frequency of the sinus function in a second, default is 40
		/// </summary>
		public float frequency = 40;
		/// <summary>
		/// Strength to multiply sinus wave to increase final output magnitude, default is 16
		/// </summary>
		public float strength = 16;
		/// <summary>
		/// Strength to multiply sinus wave in the y axis by as a multiplier of strength
		/// </summary>
		public float strengthYMult = 1;
		/// <summary>
		/// Whether to have the noise be directional or not - useful for some situations, applies a rotation
		/// to the final vector
		/// </summary>
		public bool directional;
		/// <summary>
		/// If directional is false, then this is pointless. If directional is true, this is the direction of the noise
		/// wave in angular form where 0 is towards the right and rotates on both axes
		/// </summary>
		public float direction;
		/// <summary>
		/// Time of shake
		/// </summary>
		protected float time;
		/// <summary>
		/// Total shake length
		/// </summary>
		public float maxTime = 0.25f;
		/// <summary>
		/// Current X noise progress
		/// </summary>
		protected float progressX;
		/// <summary>
		/// Current Y noise progress
		/// </summary>
		protected float progressY;

		/// <summary>
		/// Life left in the percentage of the shake - 1 is full screen shake, 0 is none whatsoever and the shake can
		/// be removed
		/// </summary>
		public float life
		{
			// Example: maxTime 0.25 and time 0.1 give 0.6. The value goes negative after maxTime.
			// A maxTime of 0 or less always gives 1, so that shake never ends or gets reused.
			get
			{
				//Safety if maxtime is invalid
				return maxTime > 0 ? (1 - time / maxTime) : 1;
			}
		}

		/// <summary>
		/// Update the wobble - called each frame
		/// </summary>
		/// <param name="runTime">Time to subtract from lifetime (use Time.smoothDeltaTime or some other model)</param>
		public Vector2 UpdateShake(float runTime)
		{
			//Adjust life/time
			time += runTime;

			//Adjust progress on randomness via frequency
			//TL;DR - This is what generates the "noise" since it is repeated sinus waves
			progressX += frequency * runTime;
			// frequency is in radians per second, so 40 gives about 6.4 full swings a second. Both
			// phases advance together, keeping the gap set by CopyShake.
			progressY += frequency * runTime;

			//Create a vector and update its positions with (life * strength), which offers the 
			//smooth scaling over time
			Vector2 result = Vector2.zero;
			// The amplitude fades linearly with life. For example, strength 16 at life 0.5 swings
			// up to 8.
			result.x = Mathf.Sin(progressX) * life * strength;
			result.y = Mathf.Cos(progressY) * life * strength * strengthYMult;

			//If directional rotate it
			if(directional)
			{
				result = AngleExtensionMethods.RotateVector(result, direction);
			}

			return result;
		}

		/// <summary>
		/// Copies the values to resemble another ScreenShakeData
		/// </summary>
		/// <param name="original"></param>
		public void CopyShake(ScreenShakeData original)
		{
			// Resetting time gives a reused entry full life again.
			frequency = original.frequency;
			strength = original.strength;
			strengthYMult = original.strengthYMult;
			directional = original.directional;
			direction = original.direction;
			maxTime = original.maxTime;
			//Reset time
			time = 0;
			//Randomize progress
			progressX = Random.Range(0, 4.712389f);
			// Random start phases keep shakes started in the same frame from moving in lockstep.
			progressY = Random.Range(0, 4.712389f);
		}	
	}
}
