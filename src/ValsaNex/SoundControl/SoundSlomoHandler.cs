using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Handles slo-mo pitch sound changes that needs to be attached to each slo-mo mixer
	/// </summary>
	public class SoundSlomoHandler : MonoBehaviour
	{
		/// <summary>
		/// Audio mixer attached to component
		/// </summary>
		public AudioMixer mixer;
		/// <summary>
		/// Pitch parameter in mixer to handle slo-mo changes
		/// </summary>
		public string gamePitchParameter;
		//Pitch in slo-mo mixer, used here instead of Time.timeScale
		//because using the mixer to do the fading is the best way to handle the slow-to-fast effect
		private float pitch;

		/// <summary>
		/// Awake - applies latest pitch update
		/// </summary>
		private void Awake()
		{
			//Update pitch
			UpdatePitch();
		}

		/// <summary>
		/// LateUpdate - updates timescale to pitch at a default value allowing for correct slow-mo
		/// fading - has to be done right before update ticks to stop pitch interference
		/// </summary>
		private void LateUpdate()
		{
			//Update pitch
			UpdatePitch();
		}

		/// <summary>
		/// Updates the mixer value with the Time.timeScale
		/// </summary>
		private void UpdatePitch()
		{
			// pitch starts at 0, so the first call writes to the mixer unless timeScale is 0.
			// After that, the mixer is only written when timeScale changes.
			if(pitch != Time.timeScale)
			{
				//Update pitch
				pitch = Time.timeScale;
				//Update mixer value
				mixer.SetFloat(gamePitchParameter, pitch);
			}
		}
	}
}
