using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.GameEffects
{
	/// <summary>
	/// Screenshake effect that handles knockback effects as well - handles a list of individual shakes that are all calculated
	/// simultaneously based on their current times
	/// </summary>
	public class ScreenShake : MonoBehaviour
	{
		/// <summary>
		/// Easy access to shake the screen - pass in strength (default shake used)
		/// </summary>
		/// <param name="strength">Strength of screenshake</param>
		public static void ShakeAll(float strength)
		{
			// A strength of zero or below is ignored.
			if(strength > 0)
			{
				for(int i = 0; i < screenShakers.Count; i++)
				{
					screenShakers[i].Shake(strength);
				}
			}
		}

		/// <summary>
		/// Easy access to shake the screen - pass in shake data
		/// </summary>
		/// <param name="shake"></param>
		public static void ShakeAll(ScreenShakeData shake)
		{
			if(shake != null)
			{
				for(int i = 0; i < screenShakers.Count; i++)
				{
					screenShakers[i].Shake(shake);
				}
			}
		}

		/// <summary>
		/// Easy access to knockback effect, normalizes the x and y and uses distance as a strength multiplier to apply
		/// It is not recommended to use KnockbackAll2DAngular with this method as it will conflict
		/// and potentially cause issues - use only one or the other.
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="strength">Strength multiplier, base value will directly effect how far the knockback goes</param>
		public static void KnockbackAll2DNormalized(float x, float y, float strength)
		{
			//Normalize the x/y so the magnitude is at 1
			Vector2 total = new Vector2(x, y).normalized;
			//Apply strength
			total *= strength;
			// A (0,0) direction normalizes to zero, so it gives no knockback. Example: (3,4) with
			// strength 2 gives (1.2,1.6).
			KnockbackAll(total.x, total.y);
		}

		/// <summary>
		/// Easy access to knockback effect in an angular direction
		/// It is not recommended to use KnockbackAll2DNormalized with this method as it will conflict
		/// and potentially cause issues - use only one or the other.
		/// </summary>
		/// <param name="strength">Force strength of knockback</param>
		/// <param name="angle">Direction of knockback</param>
		public static void KnockbackAll2DAngular(float strength, float angle)
		{
			//Mathf formulas require angle in radians - default is degrees
			float radians = angle * Mathf.Deg2Rad;
			//Use radians to determine XY direction to apply knockback
			KnockbackAll(Mathf.Cos(radians) * strength, Mathf.Sin(radians) * strength);
		}

		/// <summary>
		/// Easy access to knockback effect on all screenshakers - uses raw xyz values
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="z">Z</param>
		public static void KnockbackAll(float x, float y, float z = 0)
		{
			for(int i = 0; i < screenShakers.Count; i++)
			{
				// Knockback replaces the current offset rather than adding to it, so the last call
				// in a frame wins.
				screenShakers[i].Knockback(x, y, z);
			}
		}

		/// <summary>
		/// List of all active screenshakers
		/// </summary>
		protected static List<ScreenShake> screenShakers;

		/// <summary>
		/// List of screenshakes to shake the object
		/// </summary>
		public List<ScreenShakeData> shakes;
		/// <summary>
		/// Default shake for easy assign at one strength
		/// </summary>
		public ScreenShakeData defaultShake;

		/// <summary>
		/// When false, new knockback is ignored and an existing offset stops decaying, but it is
		/// still added to the position.
		/// </summary>
		public bool knockbackEnabled;
		/// <summary>
		/// Speed to move towards 0 (center of local point) while knockback is active
		/// </summary>
		public float knockBackRestoreMove;
		/// <summary>
		/// Speed to lerp towards 0 (center of local point) while knockback is active
		/// </summary>
		public float knockBackRestoreLerp;
		/// <summary>
		/// Amount of knockback over time
		/// </summary>
		protected Vector3 knockBackOffset;
				
		/// <summary>
		/// Awake - adds this to the screen shakers list
		/// </summary>
		private void Awake()
		{
			//If static list is null, it needs to be created
			if(screenShakers == null)
			{
				// The static list outlives scenes. Each instance removes itself in OnDestroy.
				screenShakers = new List<ScreenShake>();
			}
			//Add this instance to the static list
			screenShakers.Add(this);

			//Safety on start
			knockBackOffset = Vector3.zero;
		}

		/// <summary>
		/// On destroy, removes this from the list
		/// </summary>
		private void OnDestroy()
		{
			//Remove this instance from the static list on destroy
			screenShakers.Remove(this);
		}

		/// <summary>
		/// Screenshake - uses the default shake data and multiplies strength
		/// </summary>
		/// <param name="strength">Amount to shake</param>
		public ScreenShakeData Shake(float strength)
		{
			//Get shake from default data
			ScreenShakeData s = Shake(defaultShake);
			//If result is not null, copy strength
			if(s != null)
			{
				// Set after CopyShake so it overrides the default's strength. defaultShake itself
				// is left unchanged.
				s.strength = strength;
			}
			//return s
			return s;
		}

		/// <summary>
		/// Screenshake - uses shake data to add or modify a shake entry
		/// </summary>
		/// <param name="shake">Shake data to copy or create</param>
		public ScreenShakeData Shake(ScreenShakeData shake)
		{
			//Get a data entry from empty, or make a new one
			ScreenShakeData s = GetEmptyShakeData();
			//Copy properties
			s.CopyShake(shake);
			//return s
			return s;
		}

		/// <summary>
		/// Finds an empty ScreenShakeData in the shakes list or makes a new one
		/// </summary>
		/// <returns> Blank ScreenShakeData</returns>
		protected ScreenShakeData GetEmptyShakeData()
		{
			//Safety
			if(shakes == null)
			{
				// Created here when the serialized list was never assigned.
				shakes = new List<ScreenShakeData>();
			}
			//Search for replacement by checking life of shakedata - if life is 0 or below,
			//it is considered dead and replaceable
			for(int i = 0; i < shakes.Count; i++)
			{
				// A finished entry is reused in place. A reference returned earlier may later
				// describe a different shake.
				if(shakes[i].life <= 0)
				{
					return shakes[i];
				}
			}
			//If no replacement found, make a new one
			ScreenShakeData newD = new ScreenShakeData();
			//Add to list
			shakes.Add(newD);
			//Return result
			return newD;
		}

		/// <summary>
		/// Applies knockback to be offset in screenshake updater function
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="z">Z</param>
		public void Knockback(float x, float y, float z = 0)
		{
			//If knockback enabled, apply knockback offset
			if(knockbackEnabled)
			{
				// Each frame the offset is lerped, then moved a fixed step toward zero. Example:
				// 10 with lerp 5, move 1 and dt 0.02 becomes 9, then 8.98. The fixed step makes it
				// reach exactly zero.
				knockBackOffset = new Vector3(x, y, z);
			}
		}

		/// <summary>
		/// Update - called every frame to apply screen shake effects
		/// </summary>
		private void Update()
		{
			ScreenShakeUpdate();
		}

		/// <summary>
		/// Updates the screen shakes and knockback effects on the game object
		/// </summary>
		protected void ScreenShakeUpdate()
		{
			//Grab the local position of object
			Vector3 cameraPos = transform.localPosition;
			//Initialize new offset to 0
			Vector2 offset = Vector2.zero;
			//Loop through shakes
			for(int i = 0; i < shakes.Count; i++)
			{
				//Only apply shake if this screen shake is still valid
				if(shakes[i].life > 0)
				{
					//Update screenshake and get it's possible offset
					offset = offset + shakes[i].UpdateShake(Time.deltaTime);
				}
			}

			//Update knockback effect
			if(knockbackEnabled && knockBackOffset != Vector3.zero)
			{
				//Adjust the knockback offset at the lerp
				knockBackOffset = Vector3.Lerp(knockBackOffset, Vector3.zero, knockBackRestoreLerp * Time.deltaTime);
				//Adjust the knockback offset at the constant movement
				knockBackOffset = Vector3.MoveTowards(knockBackOffset, Vector3.zero, knockBackRestoreMove * Time.deltaTime);
			}

			//Translate the possible 2D vector into a 3D vector for final adjustment
			//IMPORTANT! Vector2 cast to Vector3 is an implicit cast
			Vector3 trans = offset;
			// The result is an absolute local position, not added to where the object started.
			// When idle, x and y sit at 0 and only z is kept.
			Vector3 translation = trans + knockBackOffset;
			//Set the translation z to the localposition value
			translation.z = cameraPos.z;

			//If the translation does not match the camera position
			if(cameraPos != translation)
			{
				//Apply the translation
				transform.localPosition = translation;
			}
		}
	}
}
