using UnityEngine;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Temporary script to demo a Sound that plays on a GameObject activated
	/// </summary>
	public class SoundOnEnable : MonoBehaviour
	{
		public Sound playSound;

		private void OnEnable()
		{
			// Plays on every activation, not just the first. playSound must be assigned.
			playSound.Play();
		}
	}
}
