/*
 * Declares a contract for any effect that can be started, stopped and reset.
 */
using UnityEngine;

namespace DorsaNix
{
	public interface IEffect
	{
		void StartEffect();
		void StopEffect();
		void ResetEffect();
	}
}
