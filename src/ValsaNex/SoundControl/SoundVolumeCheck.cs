using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Audio Mixer volume check script - checks and corrects mixer volumes of all exposed volume parameters
	/// set in the inspector whenever a new audio mixer enters awake
	/// </summary>
	public class SoundVolumeCheck : MonoBehaviour
	{
		/// <summary>
		/// Checks to see if checked, and if not, checks this check's mixer
		/// </summary>
		private bool checkedVolumes = false;
		public AudioMixer mixer;
		//List of volume parameters to check in the mixer
		public List<string> volumeParameters;

		/// <summary>
		/// Each SoundVolumeCheck checks its own mixer when it wakes.
		/// </summary>
		private void Awake()
		{
			//If not checked volumes, check now to make sure the volumes are correct
			if(!checkedVolumes)
			{
				// volumeParameters must be assigned in the inspector.
				for(int i = 0; i < volumeParameters.Count; i++)
				{
					string key = SoundManager.GetKey(mixer, volumeParameters[i]);
					SoundManager.GetVolumeByKey(mixer, key);
				}
				checkedVolumes = true;
			}
		}
	}
}
