using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
	public static class SoundExtensionMethods
	{
		/// <summary>
		/// Sets a volume in an audio mixer (0-1 value gets turned into a decibel value)
		/// </summary>
		/// <param name="mixer"></param>
		/// <param name="parameter"></param>
		/// <param name="volume"></param>
		public static void SetVolumeParameter(this AudioMixer mixer, string parameter, float volume)
		{
			//A volume of 0 or below is set far under the audible range, closest to an actual mute feature
			float volumeDB = volume > 0 ? (20 * Mathf.Log10(volume)) : -200;
			// For example 1 gives 0 dB, 0.5 gives about -6 dB, and 0 or less gives -200 dB.
			mixer.SetFloat(parameter, volumeDB);
		}
	}
}
