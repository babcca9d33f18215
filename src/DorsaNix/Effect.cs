/*
 * Base contract for effects that can be started, stopped and reset, with playback flags.
 */
using UnityEngine;

namespace DorsaNix
{
	public abstract class Effect : MonoBehaviour, IEffect
	{
		public abstract void StartEffect();

		public abstract void StopEffect();

		public abstract void ResetEffect();

		public bool PlayOnEnable;

		public bool OneShot;
	}
}
